using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Runs one play of a mode: owns score, lives, time and double-score state in data, posts data
/// after each change, and adds its kill, death, spawn and play records to persistence only on game
/// over.
/// </summary>
public class ModeController : ControllerBase
{
    #region DATA

    // Any constant values set at run time
    private int nextScoreToGiveFreeLife;

    // Any persistent data that changes together with the persistence block it lives in
    public CEModeData data = new CEModeData();

    // Any persistence bookkeeping values, which get submitted to the persistence data block on GameOver
    private bool firstUpdate = true;
    /// <summary>
    /// Keyed by every MechanicType except None and Max, each set to 0 in initializeBookKeeping, so
    /// the indexers below can increment without adding keys.
    /// </summary>
    private Dictionary<MechanicType, int> killRecord = new Dictionary<MechanicType, int>();
    private Dictionary<MechanicType, int> deathRecord = new Dictionary<MechanicType, int>();
    private Dictionary<MechanicType, int> spawnRecord = new Dictionary<MechanicType, int>();
    private int modePlayCountRecord;
    private float modePlayTimeRecord;
    /// <summary>
    /// Whole seconds of displayTime already paid out by updateRewardPerSecond.
    /// </summary>
    private int secondsRewarded;

    #endregion

    #region Awake

    protected override void Awake()
    {
        base.Awake();
        
        registerEventListeners();    
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // Initialize very very first update instances
        initializeBookKeeping();

        // None and Max are sentinels with no matching scene, so only real background types are
        // loaded by name.
        if (data.backgroundType == BackgroundType.None || data.backgroundType == BackgroundType.Max)
        {
            // Do nothing
        }
        else
        {
            // additively load in a new scene
            Application.LoadLevelAdditive(data.backgroundType.ToString());
        }

        // Not all modes will use this. Kind of a bug in how it was intended where no need for time
        // but then took care of this
        data.displayTime = data.duration;

        // Post data
        postEvent(data);
    }

    // Register all the CEs this mode is supposed to listen to here
    void registerEventListeners()
    {
        // The trailing false is passed the same way for both listeners.
        registerEventListener(typeof(CEScore), scoreEventListener, false);
        registerEventListener(typeof(CETutorial), tutorialEventListener, false);
    }

    private void tutorialEventListener(ConvexEvent e)
    {
        CETutorial tutorialEvent = e as CETutorial;

        switch (tutorialEvent.type)
        {
            case CETutorial.Type.TutorialEnd:
                onTutorialEnd();
                break;
            default:
                break;
        }
    }

    void onTutorialEnd()
    {
        exitTutorial();
    }

    protected override void onTutorialSkipClicked()
    {
        base.onTutorialSkipClicked();

        exitTutorial();
    }

    void exitTutorial()
    {
        popGameState(1f, true);
        unloadScenes();
    }

    /// <summary>
    /// Adds the points to the banked score and, while double score runs, the same points again to
    /// the pending double-score pot, which is only banked when the bonus ends without a death.
    /// </summary>
    private void scoreEventListener(ConvexEvent e)
    {
        CEScore scoreEvent = e as CEScore;

        // Erm, that's all this is? Going to assume for now that score is launching this CE
        data.score += scoreEvent.points;
        // Checks against the score before the doubled pot is added, so free lives come from banked
        // score only.
        checkGiveFreeLifeForScore();
        if (data.doubleScoreEnabled)
        {
            data.doubleScore += scoreEvent.points;
        }
        
        // Update score related data
        postEvent(data);
    }

    #endregion

    #region Update

    // Do any first frame things in here
    private void onFirstUpdate()
    {
        // If set on Awake or Start, will be before character is spawned and thus before game
        // start was set, so do it on the first frame
        data.startTime = Time.time;

        postEvent(new CEGameEvent(CEGameEvent.Type.ModeStart));

        increaseModePlayCount();

        // If starting life count is 0 then it's an endless run
        if (data.lifeCount == 0)
        {
            data.displayLives = false;
        }
        else
        {
            data.displayLives = true;
        }

        // If mode is a timed mode, dont display lives
        if (data.timeMode == CEModeData.TimeMode.CountDown || data.timeMode == CEModeData.TimeMode.CountUp)
        {
            data.displayLives = false;
        }
    }

	protected override void Update () 
    {
        base.Update();

        // Start runs before the character spawns, so the mode start time and ModeStart event wait
        // for the first frame.
        if (firstUpdate)
        {
            firstUpdate = false;
            onFirstUpdate();
        }

        increaseModePlayTime(Time.deltaTime);

        // Runs before the clock moves this frame, so it pays for seconds displayed up to the
        // previous frame.
        updateRewardPerSecond();
        updateDoubleScore();
        
        switch (data.timeMode) 
        {
            case CEModeData.TimeMode.CountDown:
    
                // Returning here stops TimeOver from posting again on every frame once the clock
                // is at zero.
                if (data.displayTime <= 0) 
                {
                    // If its already 0. If not, will keep posting over and over...
                    return;
                }
    
                data.displayTime -= Time.deltaTime;
                // Yes this is intentionally in two spots
                if (data.displayTime <= 0) 
                {
                    // Clamps any overshoot so the clock never shows a negative value and the guard
                    // above stays true.
                    data.displayTime = 0;             // An intentional act of corruption for the right reasons
                    
                    // Notify of time out. Not used since time out does the same thing as game over at the moment
                    postEvent(new CEGameEvent(CEGameEvent.Type.TimeOver));
                }
                break;
            case CEModeData.TimeMode.CountUp:
    
                data.displayTime += Time.deltaTime;
                break;
        }
    }
       
    /// <summary>
    /// Pays rewardPerSecond for each whole second crossed in displayTime, e.g. 4.9 to 6.1 with
    /// reward 10 adds 20. On a count-down the difference is negative, so score goes down as time
    /// runs out.
    /// </summary>
    private void updateRewardPerSecond()
    {
        int newSeconds = (int)data.displayTime;
        int secondsElapsedSinceLastReward = newSeconds - secondsRewarded;

        // The less the player is doing the better, so is more proportional to how cushy things are
        int rewardThisFrame = secondsElapsedSinceLastReward * data.rewardPerSecond;

        // Adds and posts
        addScore(rewardThisFrame);
    
        // Update books
        secondsRewarded = newSeconds;
    }

    /// <summary>
    /// Counts the bonus down only while it is running, and ends it once when it reaches zero.
    /// </summary>
    private void updateDoubleScore()
    {
        if (data.doubleScoreSecondsRemaining <= 0)
        {
            return;
        }
        data.doubleScoreSecondsRemaining -= Time.deltaTime;
        if (data.doubleScoreSecondsRemaining <= 0)
        {
            // Clamped to zero so the early return holds and onDoubleScoreEnd fires only once.
            data.doubleScoreSecondsRemaining = 0;   // Cheap way to make score manager stay on since looks cooler...

            onDoubleScoreEnd();
        }
    }

    #endregion

    #region Gameplay Precursor

    /*
        Override this to do mode-specific entry things, like starting a tween animation
        or starting a music piece. It will fire once per mode entry...

        AND...it won't get called until the tween is done, so use for
        gameplay start things, NOT state-transition start things
    */
    protected override void onModeStart()
    {
        base.onModeStart();

        // Handle free lives on score backend
        nextScoreToGiveFreeLife = modeData.increaseLivesByScore;
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Casts the mode enum value straight to a leaderboard value, so the two enums must share
    /// numbers; undefined values map to None.
    /// </summary>
    public static LeaderboardType toLeaderboardType(ModeType modeType)
    {
        if (modeType == ModeType.None)
        {
            return LeaderboardType.None;
        }
        else if (modeType == ModeType.Max)
        {
            return LeaderboardType.Max;

            /* Why we need this:           ...we can make mode types up to 255, but only 10 of them
             * can be a leaderboard and leaderboard ids are seen as strings all over UI/cloud ecosystem
             * 
             * ModeType.Max happens when something else in the environment is being used for a
             * leaderboard, as in PurityIsGood
             */
        }

        LeaderboardType type = (LeaderboardType)modeType;

        if (!Enum.IsDefined(typeof(LeaderboardType), type))
        {
            return LeaderboardType.None;
        }

        return type;
    }

    void reportToLeaderboards(int score)
    {
        LeaderboardType mapToType = toLeaderboardType(data.type);
        
        // None and Max have no leaderboard, so for those modes nothing is reported, not even the
        // total or KD ratio.
        if (mapToType != LeaderboardType.None && mapToType != LeaderboardType.Max)
        {
            postEvent(new CELeaderboard(mapToType, score));
            postEvent(new CELeaderboard(LeaderboardType.Total, persistenceData.totalScore));
            if (persistenceData.isKDRatioUnlocked)
            {
                postEvent(new CELeaderboard(LeaderboardType.KDRatio, persistenceData.kdRatioPercent));

            }
        }
    }
    #endregion

    #region Character Events

    protected override void onCyclosCollected(GameObject gameObject, MechanicType mechanicType)
    {
        base.onCyclosCollected(gameObject, mechanicType);

        switch (mechanicType)
        {
            case MechanicType.Clock:

                onCollectedClock(gameObject);

                break;
            case MechanicType.Life:

                onCollectedLife(gameObject);

                break;
            case MechanicType.DoublePoints:

                onCollectedDoublePoints(gameObject);

                break;
            default:
                break;
        }
    }
    #region Spawnable Collect Handling
    
    void onCollectedClock(GameObject c)
    {
        // Clocks add time only in count-down modes; elsewhere collecting one does nothing.
        if (data.timeMode == CEModeData.TimeMode.CountDown)
        {
            // Can only do this for count-down modes and onward is only inside mode.
            Clock clock = c.GetComponent<Clock>();
            // Can take a clock that already hit zero back above zero, after TimeOver was posted.
            data.displayTime += clock.secondsToAdd;
        }
    }

    void onCollectedLife(GameObject c)
    {
        data.lifeCount++;

        // Update data
        postEvent(data);
    }

    void onCollectedDoublePoints(GameObject c)
    {
        DoublePoints doublePoints = c.GetComponent<DoublePoints>();
        if (doublePoints != null)
        {
            // Start runs only when no bonus is active, so stacked pickups extend one bonus rather
            // than restarting it.
            if (data.doubleScoreSecondsRemaining <= 0)
            {
                // First time only
                onDoubleScoreStart();
            }

            // Durations stack: two 10 second pickups leave 20 seconds, while doubleScoreDuration
            // keeps only the latest pickup's length.
            data.doubleScoreSecondsRemaining += doublePoints.duration;
            data.doubleScoreDuration = doublePoints.duration;

            // Update data
            postEvent(data);
        }
    }

    void onDoubleScoreStart()
    {
        data.doubleScoreEnabled = true;

        // Update data
        postEvent(data);
    }

    /// <summary>
    /// Banks the doubled pot unless a death failed it, then resets the pot, the seconds left and the
    /// failed flag for the next bonus.
    /// </summary>
    void onDoubleScoreEnd()
    {
        data.doubleScoreEnabled = false;
        if (!data.doubleScoreFailed)
        {
            data.score += data.doubleScore;
        }
        // Runs even if nothing was banked; at most one free life is given per check.
        checkGiveFreeLifeForScore();

        data.doubleScore = 0;
        data.doubleScoreSecondsRemaining = 0;
        data.doubleScoreFailed = false;

        // Update data
        postEvent(data);
    }
    #endregion
    #endregion

    #region Death handling
    // Only in Update
    protected override void onCyclosJustDied(GameObject responsibleObject, MechanicType responsibleMechanicType)
    {
        base.onCyclosJustDied(responsibleObject, responsibleMechanicType);

        recordDeathByMechanic(responsibleMechanicType);

        // On last chance, the character will go into game over in 2 secs. If not, then
        // the character will collapse in 2 secs and come back out to start again
        if (data.lifeCount == 0 || ((data.timeMode == CEModeData.TimeMode.CountDown) && (data.displayTime <= 0)))
        {
            postEvent(new CEGameEvent(CEGameEvent.Type.GameWillBeOverAfterCyclosCollapses));
        }
        else
        {
            // If time is up, Time mover will stop time for us, so no worries of the clock 
            // going down

            postEvent(new CEGameEvent(CEGameEvent.Type.ClearAllMechanics));     // If it was Time Over will get this first.. as you should, since it doesnt compound itself.
        }

        // Emit any death-events appropriate for the mode
        if (data.doubleScoreEnabled)
        {
            // Edge case where time ran out right when you got killed
            if ((data.timeMode == CEModeData.TimeMode.CountDown) && (data.displayTime <= 0))
            {
                data.doubleScoreFailed = false;
            }
            else
            {
                data.doubleScoreFailed = true;
            }

            // So score display cleans itself up
            postEvent(data);

            // A death always ends a running bonus at once, whether or not it is paid.
            onDoubleScoreEnd();
        }
    }

    // This will only fire when death event is handled, which can be pushed back some time to let combo effects clear up
    protected override void onCyclosDied()
    {
        // If this is not the last time, decrement counter and let character revive itself,
        // since after a second. Hence...

        if (data.lifeCount > 0)
        {
            data.lifeCount--;

            // So score display knows to update, in cases where it goes to 0 (otherwise no event would be sent to it!)
            postEvent(data);
            
        }
        else if (data.lifeCount == 0)
        {
            postEvent(new CEGameEvent(CEGameEvent.Type.GameOver));
            return;
        }

        // Or, if somehow are in a timed mode and the time still ran out, like if it ran out while they were dying
        if ((data.timeMode == CEModeData.TimeMode.CountDown) && (data.displayTime <= 0))
        {
            postEvent(new CEGameEvent(CEGameEvent.Type.GameOver));
        }
    }
    #endregion

    #region Game Over
    protected override void onGameOver()
    {
        base.onGameOver();

        // Saves before reporting so the totalScore sent to leaderboards already holds this run.
        submitPersistenceChanges(false);

        reportToLeaderboards(data.score);

        postEvent(new CEGameEvent(CEGameEvent.Type.GameSessionOver));

    }
    #endregion

    #region Mechanics Event Handling
    private void checkGiveFreeLifeForScore()
    {
        if (data.increaseLivesByScore <= 0)
        {
            return;
        }
        // Gives one life per check; thresholds rise by increaseLivesByScoreDelta, e.g. 1000 then
        // 1500 with delta 500.
        if (data.score >= nextScoreToGiveFreeLife)
        {
            giveFreeLife();

            data.increaseLivesByScore += data.increaseLivesByScoreDelta;
            nextScoreToGiveFreeLife = data.increaseLivesByScore;
        }
    }

    // Score-Based Free Life Call
    private void giveFreeLife()
    {
        playSoundFX(SoundFXType.CollectLife);
        data.lifeCount++;

        // Update data
        postEvent(data);
    }

    #endregion

    #region Game Entry
    /// <summary>
    /// A late subscriber to CEModeData gets the current data at once, not only on the next change.
    /// </summary>
    protected override void onEventListenerRegistration(Type type, Messenger.EventListener eventListener)
    {
        base.onEventListenerRegistration(type, eventListener);

        // When a new listener listens to modeData, give it the Mode's startingScore
        if (type == typeof(CEModeData))
        {
            eventListener(data);
        }
    }
    #endregion

    #region Pause
    protected override void onInGamePauseClicked()
    {
        base.onInGamePauseClicked();
        pushGameState(GameState.Pause, 0.5f, false);
    }

    protected override void onEnterPause()
    {
        base.onEnterPause();

        // Pausing freezes Time.deltaTime, so clocks, double score and play time all stop.
        Time.timeScale = 0;
    }

    protected override void onStateTransitionEnd()
    {
        base.onStateTransitionEnd();
    }

    protected override void onLeavePause()
    {
        base.onLeavePause();

        Time.timeScale = 1;
    }

    // Hard restarts the mode, good for resetting counters and the like
    protected override void onOptionsRestartClicked()
    {
        base.onOptionsRestartClicked();

        StartCoroutine(reload());
    }

    /// <summary>
    /// Reloads the scene named by the mode type, which resets all state held here.
    /// </summary>
    IEnumerator reload()
    {
        yield return Application.LoadLevelAsync(data.type.ToString());
    }

    protected override void onJustQuitted()
    {
        base.onJustQuitted();

        // Restores time scale because quitting can come from pause, where it was set to 0.
        Time.timeScale = 1;

        // On quit only persistenceData is posted; best score and records are not added.
        submitPersistenceChanges(true);         // In that you already paid the cost of going thru the mode, II recommend an equivalent save

        unloadScenes();
    }
    #endregion

    #region Bookkeeping
    // Grabbed onBirth and onKilled QA events for Spawnables
    protected override void onSpawnableBirth(Spawnable s)
    {
        base.onSpawnableBirth(s);

        recordMechanicBirth(s.type);
    }

    protected override void onSpawnableKilled(Spawnable s)
    {
        base.onSpawnableKilled(s);

        recordMechanicKill(s.type);
    }

    protected override void onCyclosBorn()
    {
        base.onCyclosBorn();

        startMusic(MusicType.Music002_Game);
    }

    void initializeBookKeeping()
    {
        // Init all maps to 0
        foreach (MechanicType t in Enum.GetValues(typeof(MechanicType)))
        {
            if (t == MechanicType.None || t == MechanicType.Max)
            {
                continue;
            }
            killRecord[t] = 0;
            deathRecord[t] = 0;
            spawnRecord[t] = 0;
        }

        // Non-mechanic-specific records
        modePlayCountRecord = 0;            // Doesnt count as a spawn
        modePlayTimeRecord = 0;
    }

    void recordMechanicKill(MechanicType t)
    {
        // Uses the key directly, so None or Max here would throw, unlike the guarded deaths and
        // births.
        killRecord[t]++;
    }

    void recordDeathByMechanic(MechanicType t)
    {
        if (t == MechanicType.None || t == MechanicType.Max)
        {
            return;     // How does this happen? Umm, not sure... its okay, throw it away
        }
        log("Killed by: " + t);

        deathRecord[t]++;
    }

    void recordMechanicBirth(MechanicType t)
    {
        if (t == MechanicType.None || t == MechanicType.Max)
        {
            return;     // How does this happen? Umm, not sure... its okay, throw it away
        }

        spawnRecord[t]++;
    }

    void increaseModePlayCount()
    {
        modePlayCountRecord++;
    }
 
    void increaseModePlayTime(float dt)
    {
        modePlayTimeRecord += dt;
    }

    void submitPersistenceChanges(bool quit)
    {
        if (persistenceData == null)
        {
            loge("Persistence data is null on GameOver");
            return;
        }

        // Old totals and best are kept before overwriting so the results screen can show the
        // change.
        if (!quit && data.score > persistenceData.modeBestScores[data.type])
        {
            data.achievedNewScore = true;
            data.oldTotalScore = persistenceData.totalScore;
            data.oldBestScore = persistenceData.modeBestScores[data.type];
            persistenceData.modeBestScores[data.type] = data.score;
        }

        if (!quit)      // Bookkeeping needs to go carefully in the bucket all the time so curves work
        {
            // Submit persistence data for unlocking and results
            foreach (MechanicType t in Enum.GetValues(typeof(MechanicType)))
            {
                if (t == MechanicType.None || t == MechanicType.Max)
                {
                    continue;
                }

                persistenceData.kills[t] += killRecord[t];
                persistenceData.deaths[t] += deathRecord[t];
                persistenceData.spawns[t] += spawnRecord[t];
            }

            persistenceData.modePlayCount[data.type] += modePlayCountRecord;
            persistenceData.modePlayTime[data.type] += modePlayTimeRecord;
        }

        if (persistenceData != null)
        {
            postEvent(persistenceData);
        }
    }
    #endregion

    #region Platform
    protected override void onPlatformEscape()
    {
        base.onPlatformEscape();

        // Escape pauses during play and exits during the tutorial; in other states it does
        // nothing.
        if (gameState.currentState == GameState.Mode)
        {
            pushGameState(GameState.Pause, 0.5f, false);
        }
        else if (gameState.currentState == GameState.Tutorial)
        {
            exitTutorial();
        }
    }
    #endregion
}
