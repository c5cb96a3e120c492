/*
 * Keeps the game's saved progress and settings in PlayerPrefs and shares them as a
 * CEPersistenceData event. At Start it writes defaults when no save exists, loads two separate
 * copies, fills missing dictionary keys, forces the default unlocks and then posts the working
 * copy. The data field is the copy the game edits, and savedData mirrors what was last written.
 * saveData compares the two field by field, so it writes only changed keys and calls
 * PlayerPrefs.Save only when something changed. A ResetGame event deletes every key and repeats
 * the startup sequence, carrying over the in-memory achievement unlock data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ControllerPersistence : ControllerBase
{

    /// <summary>
    /// Set to 1 once defaults have been written, and checkFirstTime reads it to decide whether to
    /// initialize. Each prefix constant below is joined with an enum value's name, so the best
    /// score for Mode002_ReactorMode is stored under "ModeScore/Mode002_ReactorMode".
    /// </summary>
    public const string PERSISTENCE_EXISTS = "PersistenceExists";
    public const string MODE_SCORE_PREFIX = "ModeScore/";
    public const string MODE_PLAY_COUNT_PREFIX = "ModePlayCount/";
    public const string MODE_PLAY_TIME_PREFIX = "ModePlayTime/";
    public const string MODE_UNLOCK_PREFIX = "ModeUnlocked/";
    public const string KILL_PREFIX = "Kills/";
    public const string DEATH_PREFIX = "Deaths/";
    public const string SPAWNS_PREFIX = "Spawns/";
    public const string POINTS_SPENT_TO_UNLOCK_MODES = "PointsSpentToUnlockModes";
    public const string FIRST_RUN = "FirstRun";
    public const string MUSIC_VOLUME = "MusicVolume";
    public const string SFX_VOLUME = "SfxVolume";
    public const string ACHIEVEMENT_PROGRESS_PREFIX = "AchievementProgress/";
    public const string VIBRATION = "Vibration";

    /// <summary>
    /// Working copy that other code changes and that is posted to listeners; saveData writes it
    /// out.
    /// </summary>
    public CEPersistenceData data;
    /// <summary>
    /// Separate instance holding the values last written to PlayerPrefs. saveData diffs data
    /// against it, and when it is null saveData writes every key.
    /// </summary>
    public CEPersistenceData savedData;

    protected override void Awake()
    {
        base.Awake();
    }

	protected override void Start ()
	{
	 	base.Start();
        startupInitialize();
        registerEventListeners();
	}

    private void registerEventListeners()
    {
        registerEventListener(typeof(CEAchievementUnlockData), achievementUnlockDataEventListener, true);
    }

    /// <summary>
    /// saveData never writes achievementUnlockData, so this value lives only in memory. It is
    /// reposted with the rest of data so listeners see it.
    /// </summary>
    private void achievementUnlockDataEventListener(ConvexEvent e)
    {
        data.achievementUnlockData = e as CEAchievementUnlockData;
        postEvent(data);
    }

    private void startupInitialize()
    {
        // Must run first: on a fresh install it writes the defaults to PlayerPrefs, so the loads
        // below read those values instead of falling back per key.
        checkFirstTime();
        // Loaded twice rather than copied so that data and savedData are distinct objects; editing
        // data must not change the baseline that saveData compares against.
        data = loadData();
        savedData = loadData();
        repairData(data);
        repairData(savedData);
        // Both copies get the same forced values, so saveData sees no change for these keys and
        // leaves the stored value alone until data changes them.
        enforceDefaultUnlockedModes(data);
        enforceDefaultUnlockedModes(savedData);
        postEvent(data);
    }

    private void enforceDefaultUnlockedModes(CEPersistenceData data)
    {
        // The parameter shadows the field, so each call changes only the copy passed in.
        data.unlockedModes[ModeType.Mode002_ReactorMode] = true;
        data.unlockedModes[ModeType.Mode009_Rambler] = true;
    }

	protected override void Update ()
	{
	 	base.Update();
	}

    private void checkFirstTime()
    {
        // With a fallback of 0, a missing flag counts as no save.
        bool exists = PlayerPrefs.GetInt(PERSISTENCE_EXISTS, 0) == 1;
        if (exists) return;
        log("No persistence. Initializing default.");
        data = initDefaultData();
        // A null baseline makes saveData treat every field as changed, so the full default set is
        // written.
        savedData = null;
        saveData();
        // Set only after saveData has written the defaults.
        PlayerPrefs.SetInt(PERSISTENCE_EXISTS, 1);
    }

    private CEPersistenceData initDefaultData()
    {
        // Builds the fresh-install values; the volumes 2 and 3 and the true flags match the
        // fallbacks loadData uses for missing keys.
        CEPersistenceData result = new CEPersistenceData();
        foreach(ModeType modeType in System.Enum.GetValues(typeof(ModeType)))
        {
            // None and Max are sentinels, not real entries, and are never stored.
            if (modeType == ModeType.None || modeType == ModeType.Max) continue;
            result.modeBestScores[modeType] = 0;
            result.unlockedModes[modeType] = false;
            result.modePlayCount[modeType] = 0;
            result.modePlayTime[modeType] = 0;
        }
        // Only this mode starts unlocked here; enforceDefaultUnlockedModes also unlocks
        // Mode009_Rambler after loading.
        result.unlockedModes[ModeType.Mode002_ReactorMode] = true;
        foreach(MechanicType mechanicType in System.Enum.GetValues(typeof(MechanicType)))
        {
            if (mechanicType == MechanicType.None || mechanicType == MechanicType.Max) continue;
            result.kills[mechanicType] = 0;
            result.deaths[mechanicType] = 0;
            result.spawns[mechanicType] = 0;
        }
        result.pointsSpentToUnlockModes = 0;
        result.firstRun = true;
        result.musicVolume = 2;
        result.sfxVolume = 3;

        result.vibration = true;
        foreach(AchievementType type in System.Enum.GetValues(typeof(AchievementType)))
        {
            if (type == AchievementType.None || type == AchievementType.Max) continue;
            result.achievementProgress[type] = 0;
        }
        return result;
    }

    private CEPersistenceData loadData()
    {
        // Every key is read with a fallback, so a missing key gives its default instead of an
        // error.
        CEPersistenceData result = new CEPersistenceData();
        foreach(ModeType modeType in System.Enum.GetValues(typeof(ModeType)))
        {
            if (modeType == ModeType.None || modeType == ModeType.Max) continue;
            result.modeBestScores[modeType] = PlayerPrefs.GetInt(MODE_SCORE_PREFIX + modeType, 0);
            // Booleans are stored as ints, and any nonzero value reads as true.
            result.unlockedModes[modeType] = PlayerPrefs.GetInt(MODE_UNLOCK_PREFIX + modeType, 0) != 0;
            result.modePlayCount[modeType] = PlayerPrefs.GetInt(MODE_PLAY_COUNT_PREFIX + modeType, 0);
            // Play time is the only per-mode value stored as a float.
            result.modePlayTime[modeType] = PlayerPrefs.GetFloat(MODE_PLAY_TIME_PREFIX + modeType, 0);
        }

        foreach(MechanicType mechanicType in System.Enum.GetValues(typeof(MechanicType)))
        {
            if (mechanicType == MechanicType.None || mechanicType == MechanicType.Max) continue;
            result.kills[mechanicType] = PlayerPrefs.GetInt(KILL_PREFIX + mechanicType, 0);
            result.deaths[mechanicType] = PlayerPrefs.GetInt(DEATH_PREFIX + mechanicType, 0);
            result.spawns[mechanicType] = PlayerPrefs.GetInt(SPAWNS_PREFIX + mechanicType, 0);
        }
        result.pointsSpentToUnlockModes = PlayerPrefs.GetInt(POINTS_SPENT_TO_UNLOCK_MODES, 0);
        result.firstRun = PlayerPrefs.GetInt(FIRST_RUN, 1) != 0;
        result.musicVolume = PlayerPrefs.GetInt(MUSIC_VOLUME, 2);
        result.sfxVolume = PlayerPrefs.GetInt(SFX_VOLUME, 3);
        result.vibration = PlayerPrefs.GetInt(VIBRATION, 1) != 0;
        foreach(AchievementType type in System.Enum.GetValues(typeof(AchievementType)))
        {
            if (type == AchievementType.None || type == AchievementType.Max) continue;
            result.achievementProgress[type] = PlayerPrefs.GetInt(ACHIEVEMENT_PROGRESS_PREFIX + type, 0);
        }

        return result;
    }

    /// <summary>
    /// Assumes K is an enum whose first and last values are the None and Max sentinels, since
    /// index 0 and the final index are skipped. Example: with values None, A, B, Max, only A and
    /// B are filled.
    /// </summary>
    private void repairDictionary<K, V>(Dictionary<K, V> d, V defaultValue)
    {
        List<K> keys = System.Enum.GetValues(typeof(K)).Cast<K>().ToList();
        for(int i = 1; i < keys.Count - 1; ++i)
        {
            K key = keys[i];
            // Existing entries are kept; only absent keys get defaultValue.
            if (!d.ContainsKey(key)) d[key] = defaultValue;
        }
    }

    private void repairData(CEPersistenceData data)
    {
        // Guarantees an entry for each non-sentinel key. saveData reads every one through the
        // dictionary indexer, which throws KeyNotFoundException when a key is missing.
        repairDictionary(data.modeBestScores, 0);
        repairDictionary(data.unlockedModes, false);
        repairDictionary(data.modePlayCount, 0);
        repairDictionary(data.modePlayTime, 0f);
        repairDictionary(data.kills, 0);
        repairDictionary(data.deaths, 0);
        repairDictionary(data.spawns, 0);
        repairDictionary(data.achievementProgress, 0);
    }

    private void saveData()
    {
        // There is nothing to write until defaults or a load have produced data.
        if (data == null) return;

        // Becomes true when any key is written, so PlayerPrefs.Save is called once at the end
        // rather than once per key.
        bool shouldSave = false;
        foreach(ModeType modeType in System.Enum.GetValues(typeof(ModeType)))
        {
            if (modeType == ModeType.None || modeType == ModeType.Max) continue;
            // Every field follows the same pattern: write when the baseline is missing or differs,
            // then copy the value into savedData so the next call sees no change. Example: if only
            // sfxVolume went from 3 to 1, only the SfxVolume key is set and Save runs once.
            if (savedData == null || savedData.modeBestScores[modeType] != data.modeBestScores[modeType])
            {
                log("Setting mode score: " + modeType + " = " + data.modeBestScores[modeType]);
                PlayerPrefs.SetInt(MODE_SCORE_PREFIX + modeType, data.modeBestScores[modeType]);
                if (savedData != null) savedData.modeBestScores[modeType] = data.modeBestScores[modeType];
                shouldSave = true;
            }
            if (savedData == null || savedData.unlockedModes[modeType] != data.unlockedModes[modeType])
            {
                log("Setting mode unlock value: " + modeType + " = " + data.unlockedModes[modeType]);
                PlayerPrefs.SetInt(MODE_UNLOCK_PREFIX + modeType, data.unlockedModes[modeType] ? 1 : 0);
                if (savedData != null) savedData.unlockedModes[modeType] = data.unlockedModes[modeType];
                shouldSave = true;
            }
            if (savedData == null || savedData.modePlayCount[modeType] != data.modePlayCount[modeType])
            {
                log("Setting mode play count: " + modeType + " = " + data.modePlayCount[modeType]);
                PlayerPrefs.SetInt(MODE_PLAY_COUNT_PREFIX + modeType, data.modePlayCount[modeType]);
                if (savedData != null) savedData.modePlayCount[modeType] = data.modePlayCount[modeType];
                shouldSave = true;
            }
            // Play times are compared as exact floats, so any change to the value triggers a
            // write.
            if (savedData == null || savedData.modePlayTime[modeType] != data.modePlayTime[modeType])
            {
                log("Setting mode play time: " + modeType + " = " + data.modePlayTime[modeType]);
                PlayerPrefs.SetFloat(MODE_PLAY_TIME_PREFIX + modeType, data.modePlayTime[modeType]);
                if (savedData != null) savedData.modePlayTime[modeType] = data.modePlayTime[modeType];
                shouldSave = true;
            }
        }

        foreach(MechanicType mechanicType in System.Enum.GetValues(typeof(MechanicType)))
        {
            if (mechanicType == MechanicType.None || mechanicType == MechanicType.Max) continue;
            if (savedData == null || savedData.kills[mechanicType] != data.kills[mechanicType])
            {
                log("Setting kills count for: " + mechanicType + " = " + data.kills[mechanicType]);
                PlayerPrefs.SetInt(KILL_PREFIX + mechanicType, data.kills[mechanicType]);
                if (savedData != null) savedData.kills[mechanicType] = data.kills[mechanicType];
                shouldSave = true;
            }
            if (savedData == null || savedData.deaths[mechanicType] != data.deaths[mechanicType])
            {
                log("Setting deaths count for: " + mechanicType + " = " + data.deaths[mechanicType]);
                PlayerPrefs.SetInt(DEATH_PREFIX + mechanicType, data.deaths[mechanicType]);
                if (savedData != null) savedData.deaths[mechanicType] = data.deaths[mechanicType];
                shouldSave = true;
            }
            if (savedData == null || savedData.spawns[mechanicType] != data.spawns[mechanicType])
            {
                log("Setting mechanic spawns: " + mechanicType + " = " + data.spawns[mechanicType]);
                PlayerPrefs.SetInt(SPAWNS_PREFIX + mechanicType, data.spawns[mechanicType]);
                if (savedData != null) savedData.spawns[mechanicType] = data.spawns[mechanicType];
                shouldSave = true;
            }
        }
        if (savedData == null || savedData.pointsSpentToUnlockModes != data.pointsSpentToUnlockModes)
        {
            log("Setting Points Spent To Unlock Modes to: " + data.pointsSpentToUnlockModes);
            PlayerPrefs.SetInt(POINTS_SPENT_TO_UNLOCK_MODES, data.pointsSpentToUnlockModes);
            if (savedData != null) savedData.pointsSpentToUnlockModes = data.pointsSpentToUnlockModes;
            shouldSave = true;
        }

        if (savedData == null || savedData.firstRun != data.firstRun)
        {
            log("Setting First Run to: " + data.firstRun);
            PlayerPrefs.SetInt(FIRST_RUN, data.firstRun? 1 : 0);
            if (savedData != null) savedData.firstRun = data.firstRun;
            shouldSave = true;
        }

        if (savedData == null || savedData.musicVolume != data.musicVolume)
        {
            log("Setting Music Volume to: " + data.musicVolume);
            PlayerPrefs.SetInt(MUSIC_VOLUME, data.musicVolume);
            if (savedData != null) savedData.musicVolume = data.musicVolume;
            shouldSave = true;
        }

        if (savedData == null || savedData.sfxVolume != data.sfxVolume)
        {
            log("Setting Sfx Volume to: " + data.sfxVolume);
            PlayerPrefs.SetInt(SFX_VOLUME, data.sfxVolume);
            if (savedData != null) savedData.sfxVolume = data.sfxVolume;
            shouldSave = true;
        }


        if (savedData == null || savedData.vibration != data.vibration)
        {
            log("Setting Vibration to: " + data.vibration);
            PlayerPrefs.SetInt(VIBRATION, data.vibration ? 1 : 0);
            if (savedData != null) savedData.vibration = data.vibration;
            shouldSave = true;
        }
        foreach(AchievementType type in System.Enum.GetValues(typeof(AchievementType)))
        {
            if (type == AchievementType.None || type == AchievementType.Max) continue;
            if (savedData == null || savedData.achievementProgress[type] != data.achievementProgress[type])
            {
                PlayerPrefs.SetInt(ACHIEVEMENT_PROGRESS_PREFIX + type, data.achievementProgress[type]);
                if (savedData != null) savedData.achievementProgress[type] = data.achievementProgress[type];
                shouldSave = true;
            }
        }

        // With no differences nothing is flushed, so repeated calls to saveData cost only the
        // comparisons.
        if (shouldSave)
        {
            log ("Saving persistence");
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Every change the base class reports is written out at once through the diff in saveData.
    /// </summary>
    protected override void onPersistenceDataChanged()
    {
        base.onPersistenceDataChanged();
        saveData();
    }

    protected override void onEventListenerRegistration(System.Type type, Messenger.EventListener eventListener)
    {
        base.onEventListenerRegistration(type, eventListener);
        // A listener that registers for persistence data is handed the current working copy at
        // once instead of waiting for the next post.
        if (type == typeof(CEPersistenceData))
        {
            eventListener(data);
        }
    }

    private void resetGame()
    {
        // This also removes PERSISTENCE_EXISTS, so the startupInitialize call below takes the
        // fresh-install path and writes the defaults again.
        PlayerPrefs.DeleteAll();
        log("Cleared persistence");
        // Kept aside because startupInitialize replaces data with newly loaded instances that do
        // not carry it.
        CEAchievementUnlockData achievementUnlockData = data.achievementUnlockData;
        startupInitialize();
        data.achievementUnlockData = achievementUnlockData;
        // Only data changes here. savedData still holds the freshly written true, so the next
        // saveData writes FirstRun as 0.
        data.firstRun = false;
        postEvent(data);
    }

    protected override void onGameEvent(CEGameEvent e)
    {
        base.onGameEvent(e);
        if (e.type == CEGameEvent.Type.ResetGame)
        {
            resetGame();
        }
    }
}
