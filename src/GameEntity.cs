/*
 * Base behaviour for game objects that listen for broadcast events and post their own. Awake
 * registers one listener per event type; each listener caches the latest event object (bounds,
 * awareness, mode, persistence, unlock and IAP data) in a field, and some then call a virtual hook
 * that subclasses override. Game events are sent on through onGameEvent to a separate empty
 * virtual method per type. The helpers below read those cached fields and fall back to defaults
 * until the matching event has arrived. Effects, sounds, score and achievements are sent by
 * posting new events rather than by calling other objects.
 */
using UnityEngine;

public class GameEntity : MessageBehaviour
{
    public static bool LOG_ENABLED = true;

    private static int lastVibrationFrame = -100;

    protected Cyclos cyclos;
    protected CELevelBounds levelBounds;
    protected CECameraBounds cameraBounds;
    protected CEAwareness awareness;
    protected CEModeData modeData;
    protected CEPersistenceData persistenceData;
	protected CEModeUnlockData modeUnlockData;
	protected CEAchievementUnlockData achievementUnlockData;
    protected CEIAPData IAPData;

	/// <summary>
	/// Scales the stored setting into 0..1 by dividing by three and clamping, so a stored 2 gives
	/// about 0.67 and a stored 6 gives 1. Before persistence data arrives it reports silence.
	/// </summary>
	protected float sfxVolume
	{
		get
		{
			if(persistenceData == null)
				return 0.0f;
			return Mathf.Clamp01(persistenceData.sfxVolume / 3.0f);
		}
	}

	/// <summary>
	/// Unlike sfxVolume, this passes the stored value through unscaled and unclamped.
	/// </summary>
	protected float musicVolume
	{
		get
		{
			if (persistenceData == null)
				return 0.0f;
			return persistenceData.musicVolume;
		}
	}

    protected override void Awake()
    {
        base.Awake();
        
        registerEventListeners();
    }

    /// <summary>
    /// Caps the frame time at 0.05 s, so a 0.1 s hitch advances movement by only 0.05 s, while any
    /// frame under 0.05 s is returned as it is.
    /// </summary>
    protected float gatedDeltaTime
    {
        get
        {
            // Prevent crazy FPS dropouts
            float f = Time.deltaTime;
            
            // A frame lasting 50ms corresponds to a 20 fps
            if (f < 0.05f)
                return f;
            else
                return 0.05f;
        }
    }
    
    /// <summary>
    /// Each cached field below stays null until its event type has been posted at least once, which
    /// is why the helpers check for null first.
    /// </summary>
    private void registerEventListeners()
    {
        registerEventListener(typeof(CECyclos), cyclosEventListener, false);
        registerEventListener(typeof(CEGameEvent), gameEventListener, false);
        registerEventListener(typeof(CECameraBounds), cameraBoundsEventListener, false);
        registerEventListener(typeof(CELevelBounds), levelBoundsEventListener, true);
        registerEventListener(typeof(CEAwareness), awarenessEventListener, false);
        registerEventListener(typeof(CEModeData), modeDataEventListener, true);
        registerEventListener(typeof(CEPersistenceData), persistenceDataEventListener, true);
        registerEventListener(typeof(CEModeUnlockData), modeUnlockDataEventListener, true);
		registerEventListener(typeof(CEAchievementUnlockData), achievementUnlockDataEventListener, true);
		registerEventListener(typeof(CEAchievementProgress), achievementProgressEventListener, false);
        registerEventListener(typeof(CEIAPData), IAPDataEventListener, false);
    }
    
    protected override void Start()
    {
        base.Start();
    }
    
    /// <summary>
    /// Asks whatever handles CEMechanic to create the object. The responses are read right after
    /// postEvent returns, so a handler must answer while the event is being posted. Anything other
    /// than exactly one response gives null, and that response is cast to CRMechanic.
    /// </summary>
    protected GameObject spawnMechanic(MechanicType t, Vector3 spawnPos)
    {
        CEMechanic m = new CEMechanic(t, spawnPos);
        
        postEvent(m);
        
        if(m.Responses == null)
            return null;
        if(m.Responses.Count != 1)
            return null;
        
        CRMechanic response = (CRMechanic)m.Responses[0];
        
        return response.mechanic;
    }
    
    protected Vector3 getOffBoundsSpawnPosition()
    {
        // Before levelBounds arrives there is no range, so the origin is given.
        if(levelBounds == null)
            return Vector3.zero;
        if(!levelBounds.valid)
        {
            Debug.LogError(levelBounds.error);
            return Vector3.zero;
        }
        
        // A vector of length range along x, turned by a random angle about z, lands on a circle of
        // that radius around the origin; with range 10 and an angle of 90 degrees the result is
        // (0, 10, 0).
        Vector3 p = new Vector3(levelBounds.range, 0.0f, 0.0f);
        
        Quaternion q = Quaternion.Euler(0.0f, 0.0f, UnityEngine.Random.Range(0.0f, 360.0f));
        
        p = q * p;
        
        return p;
    }
    
    /// <summary>
    /// Returns false and leaves ret at zero if the bounds are missing or invalid, or if awareness
    /// cannot supply an off-bounds point.
    /// </summary>
    protected bool getOffBoundsSpawnPositionNoCorners(float padding, out Vector3 ret)
    {
        ret = Vector3.zero;
        
        if(levelBounds == null)
            return false;
        
        if(!levelBounds.valid)
            return false;
        
        if(!getRandomPositionOffBounds(out ret))
            return false;
        
        // Clamps the coordinate along the edge nearest the point so it cannot sit diagonally off a
        // corner. With bounds -10..10 on both axes and padding 1, the point (14, 20) lies mostly
        // vertical, so x is clamped to 9, giving (9, 20). The point (12, 3) has y clamped to
        // -9..9, which leaves 3 unchanged.
        if(Mathf.Abs(ret.y) > Mathf.Abs(ret.x))
            ret.x = Mathf.Clamp(ret.x, levelBounds.min.x + padding, levelBounds.max.x - padding);
        else
            ret.y = Mathf.Clamp(ret.y, levelBounds.min.y + padding, levelBounds.max.y - padding);

        return true;
    }
    
    #region Event Listeners
    
    private void cyclosEventListener(ConvexEvent e)
    {
        CECyclos cyclosEvent = e as CECyclos;
        
        this.cyclos = cyclosEvent.cyclosComponent;
    }
    
    /// <summary>
    /// Sends each game event type to its own empty hook and ignores types not listed. A subclass
    /// that overrides this method instead of the hooks skips all of this dispatch unless it calls
    /// the base version.
    /// </summary>
    protected virtual void onGameEvent(CEGameEvent e)
    {
        switch(e.type)
        {
            case CEGameEvent.Type.Reset:
                onGameReset();
            break;
            
            case CEGameEvent.Type.ModeStart:
                onModeStart();
            break;
            
            case CEGameEvent.Type.TimeOver:
                onTimeOver();
            break;
            
            case CEGameEvent.Type.GameWillBeOverAfterCyclosCollapses:
                onGameWillBeOverAfterCyclosCollapses();
            break;
            
            case CEGameEvent.Type.GameOver:
                onGameOver();
            break;
            
            case CEGameEvent.Type.CyclosCollected:
                onCyclosCollected(e.referenceObject, e.mechanicType);
            break;
            
            case CEGameEvent.Type.CyclosDied:
                onCyclosDied();
            break;
            
            case CEGameEvent.Type.ClearAllMechanics:
                onClearAllMechanics();
            break;
            
            case CEGameEvent.Type.CyclosJustDied:
                onCyclosJustDied(e.referenceObject, e.mechanicType);
            break;
            
            case CEGameEvent.Type.ReplayPressed:
                onReplayPressed();
            break;
            
            case CEGameEvent.Type.ReturnToMenuPressed:
                onReturnToMenuPressed();
            break;
            
            case CEGameEvent.Type.GameSessionOver:
                onGameSessionOver();
            break;
            
            case CEGameEvent.Type.BetaStarted:
                onBetaStarted();
            break;
            
            case CEGameEvent.Type.CyclosBorn:
                onCyclosBorn();
            break;
            
            case CEGameEvent.Type.CyclosSpawn:
                onCyclosSpawn();
            break;
            
            case CEGameEvent.Type.ReactorExploded:
                onReactorExploded();
            break;
            
            case CEGameEvent.Type.WillQuitNow:
                onWillQuitNow();
            break;
            
            case CEGameEvent.Type.JustQuitted:
                onJustQuitted();
            break;
            
            case CEGameEvent.Type.SocialSuccessfullLogin:
                onSocialSuccessfullLogin();
            break;
            
            case CEGameEvent.Type.SocialFailedLogin:
                onSocialFailedLogin();
            break;
            
            case CEGameEvent.Type.SpawnableDied:
                onSpawnableDied(e.referenceObject);
            break;
            
            case CEGameEvent.Type.CycledEnemy:
                onCycledEnemy(e.referenceObject);
            break;
        }
    }
    
    private void gameEventListener(ConvexEvent e)
    {
        this.onGameEvent((CEGameEvent)e);
    }
    
    private void cameraBoundsEventListener(ConvexEvent e)
    {
        cameraBounds = (CECameraBounds)e;
    }
    
    /// <summary>
    /// The field is stored before onBoundsChanged runs so that the hook, and any spawn helper it
    /// calls, sees the new bounds.
    /// </summary>
    private void levelBoundsEventListener(ConvexEvent e)
    {
        levelBounds = (CELevelBounds)e;
        
        onBoundsChanged();
    }
	
	private void awarenessEventListener(ConvexEvent e)
	{
		awareness = (CEAwareness)e;
	}
    
    private void modeDataEventListener(ConvexEvent e)
    {
        // The hook runs even when the cast yields null, so overrides must allow modeData to be
        // null.
        modeData = e as CEModeData;
        
        onModeDataChanged();
    }
    
    private void persistenceDataEventListener(ConvexEvent e)
    {
        persistenceData = e as CEPersistenceData;
        
        // Unlike mode data, the hook is skipped when the cast yields null.
        if(persistenceData != null)
        {
            onPersistenceDataChanged();
        }
    }
    
    private void modeUnlockDataEventListener(ConvexEvent e)
    {
        modeUnlockData = e as CEModeUnlockData;
    }
    
    private void achievementUnlockDataEventListener(ConvexEvent e)
    {
    	achievementUnlockData = e as CEAchievementUnlockData;
    }
    
    /// <summary>
    /// Sorts progress into ranges. Negative values are ignored, 0 reveals, 1 to 99 report progress,
    /// and 100 or more unlock. The three achievement posting methods below send 0, the given value
    /// and 100 to match these ranges.
    /// </summary>
    private void achievementProgressEventListener(ConvexEvent e)
    {
    	CEAchievementProgress progressEvent = e as CEAchievementProgress;
    	
    	if(progressEvent.progress < 0)
    	{
    		return;
    	}
    	
    	if(progressEvent.progress == 0)
    	{
    		onAchievementRevealed(progressEvent.achievementType);
    	}
    	else if(progressEvent.progress < 100)
    	{
    		onAchievementProgress(progressEvent.achievementType, progressEvent.progress);
    	}
    	else
    	{
    		onAchievementUnlocked(progressEvent.achievementType);
    	}
    }
	
    private void IAPDataEventListener(ConvexEvent e)
    {
        IAPData = e as CEIAPData;
        onIAPDataChanged();
    }
    
    protected virtual void onIAPDataChanged()
    {
        
    }
    
    /// <summary>
    /// Stays false until IAP data arrives.
    /// </summary>
    protected bool isFullVersionUnlocked
    {
        get
        {
            if(IAPData == null)
                return false;
            
            return IAPData.fullVersionUnlocked;
        }
    }
	
	protected virtual void onBoundsChanged() { }
	
	protected bool getRandomPositionOnScreen(out Vector3 p)
	{
		p = Vector3.zero;
		
		if(awareness == null)
			return false;
		
		return awareness.getRandomPositionOnScreen(out p);
	}
    
    /// <summary>
    /// Chooses between an on-screen and an off-screen point using RandomSelector.select(50.0f).
    /// Either branch returns false with a zero point when awareness data is missing.
    /// </summary>
    protected bool getRandomPositionOnBounds(out Vector3 p)
    {
        if(RandomSelector.select(50.0f))
        {
            return getRandomPositionOnScreen(out p);
        }
        else
        {
            return getRandomPositionOffScreen(out p);
        }
    }
	
	protected bool getRandomRow(out Vector3 p)
	{
		p = Vector3.zero;
		
		if(awareness == null)
			return false;
		
		return awareness.getRandomRow(out p);
	}
    
    protected bool getRandomColumn(out Vector3 p)
    {
        p = Vector3.zero;
        
        if(awareness == null)
            return false;
        
        return awareness.getRandomColumn(out p);
    }
    
    protected bool getRandomRowOrColumn(out Vector3 p)
    {
        if(RandomSelector.select(50.0f))
        {
            return getRandomRow(out p);
        }
        else
        {
            return getRandomColumn(out p);
        }
    }
	
	protected bool getRandomPositionOffScreen(out Vector3 p)
	{
		p = Vector3.zero;
		
		if(awareness == null)
			return false;
		
		return awareness.getRandomPositionOffScreen(out p);
	}
	
	/// <summary>
	/// Used by getOffBoundsSpawnPositionNoCorners as its source point before clamping.
	/// </summary>
	protected bool getRandomPositionOffBounds(out Vector3 p)
	{
		p = Vector3.zero;
		
		if(awareness == null)
			return false;
		
		return awareness.getRandomPositionOffBounds(out p);
	}
	
	/// <summary>
	/// A random point on one of the four edges of the level bounds.
	/// </summary>
	protected bool getRandomPositionBoundary(out Vector3 p)
	{
		p = Vector3.zero;
		
		if(levelBounds == null || !levelBounds.valid)
			return false;
		
		// First picks any point inside the rectangle, then moves one coordinate onto an edge. With
		// x in -10..10 and y in -5..5, a pick of (3, -2) snapped to max x becomes (10, -2).
		p.x = UnityEngine.Random.Range(levelBounds.min.x, levelBounds.max.x);
		p.y = UnityEngine.Random.Range(levelBounds.min.y, levelBounds.max.y);
		
		if(RandomSelector.select(50.0f))
			p.x = RandomSelector.select(50.0f) ? levelBounds.min.x : levelBounds.max.x;
		else
			p.y = RandomSelector.select(50.0f) ? levelBounds.min.y : levelBounds.max.y;
		
		return true;
	}
    
    protected virtual void onModeDataChanged() { }
    protected virtual void onPersistenceDataChanged() { }
    protected virtual void onGameReset() { }
    protected virtual void onModeStart() { }
    protected virtual void onTimeOver() { }
    protected virtual void onGameWillBeOverAfterCyclosCollapses() { }
    protected virtual void onGameOver() { }
    protected virtual void onCyclosCollected(GameObject gameObject, MechanicType mechanicType) { }
    protected virtual void onCyclosDied() { }
    protected virtual void onClearAllMechanics() { }
    protected virtual void onCyclosJustDied(GameObject responsibleObject, MechanicType responsibleMechanicType) { }
    protected virtual void onReplayPressed() { }
    protected virtual void onReturnToMenuPressed() { }
    protected virtual void onGameSessionOver() { }
    protected virtual void onBetaStarted() { }
    protected virtual void onCyclosBorn() { }
    protected virtual void onCyclosSpawn() { }
    protected virtual void onReactorExploded() { }
    protected virtual void onWillQuitNow() { }
    protected virtual void onJustQuitted() { }
    protected virtual void onSocialSuccessfullLogin() { }
    protected virtual void onSocialFailedLogin() { }
    protected virtual void onSpawnableDied(GameObject go) {}
    protected virtual void onCycledEnemy(GameObject go) {}
    
    #endregion
    #region Utilities
    
    protected static bool runningSlow
    {
        get
        {
            // A zero or negative smoothed delta counts as slow, which also avoids dividing by
            // zero. A delta of 0.03 s gives about 33 fps and counts as slow, while 0.02 s gives 50
            // fps and does not.
            if(Time.smoothDeltaTime<=0.0f)
                return true;
            
            float fps = 1.0f/Time.smoothDeltaTime;
            
            if(fps < 40)
                return true;
            
            return false;
        }
    }

    /// <summary>
    /// The overloads without a position use this object's current position, and those without an
    /// argument pass an empty string. The overload taking a right vector uses a different
    /// CESpecialFX constructor that takes no argument.
    /// </summary>
    protected void playSpecialFX(SpecialFXType type)
    {
        postEvent(new CESpecialFX(transform.position, type, string.Empty));
    }

    protected void playSpecialFX(SpecialFXType type, Vector3 position)
    {
        postEvent(new CESpecialFX(position, type, string.Empty));
    }
    
    // Used for rotation
    protected void playSpecialFX(SpecialFXType type, Vector3 position, Vector3 right)
    {
        postEvent(new CESpecialFX(position, right, type));
    }

    protected void playSpecialFX(SpecialFXType type, Vector3 position, string argument)
    {
        postEvent(new CESpecialFX(position, type, argument));
    }

    protected void playSpecialFX(SpecialFXType type, string argument)
    {
        postEvent(new CESpecialFX(transform.position, type, argument));
    }
    
	protected void playSoundFX(SoundFXType type)
	{
		postEvent(new CESoundFX(type, transform.position));
	}
	
	protected void playRandomSoundFX(SoundFXType[] sounds)
	{
		if(sounds == null)
			return;
		if(sounds.Length==0)
			return;
		
		// The integer form of Random.Range excludes its upper bound, so the index always falls in
		// 0..Length-1.
		playSoundFX(sounds[UnityEngine.Random.Range(0, sounds.Length)]);
	}
    
    protected void addScore(int points)
    {
        postEvent(new CEScore(points));
    }

    /// <summary>
    /// None and Max, and every mode before persistence data arrives, count as unlocked.
    /// </summary>
    protected bool isModeUnlocked(ModeType t)
    {
        // Missing persistence data reports every mode as unlocked, so menus built before it
        // arrives show nothing locked.
        if(persistenceData == null)
            return true;
        
        if(t == ModeType.None||t == ModeType.Max)
        {
            return true;
        }

        return persistenceData.unlockedModes[t];
    }
    
    protected bool isModeUnlockable(ModeType t)
    {
        if(persistenceData == null)
            return true;
        if(modeUnlockData == null)
            return true;
        
        // A mode can be bought once the lifetime score covers its price plus the points already
        // spent. With a total of 500, 200 spent and a price of 250, the threshold is 450, so this
        // returns true.
        return (persistenceData.totalScore >= modeUnlockData.modePrices[t] + persistenceData.pointsSpentToUnlockModes);
    }
    
    protected bool isModeAccessible(ModeType t)
    {
        // Missing unlock or IAP data reports the mode as accessible. Otherwise, a mode is
        // accessible if it is free or if the full version is unlocked.
        if(modeUnlockData == null)
            return true;
        if(IAPData == null)
            return true;
        
        return modeUnlockData.isModeFreeVersion(t) || IAPData.fullVersionUnlocked;
    }
    
    /// <summary>
    /// Gives the same threshold that isModeUnlockable tests (450 in its example), or 0 when either
    /// data object is missing.
    /// </summary>
    protected int nextScoreToUnlockMode(ModeType t)
    {
        if(modeUnlockData == null)
            return 0;
        if(persistenceData == null)
            return 0;
        
        return persistenceData.pointsSpentToUnlockModes + modeUnlockData.modePrices[t];
    }
    
	protected void revealAchievement(AchievementType t)
	{
		postEvent(new CEAchievement(t, true, 0));
	}
	
	protected void setAchievementProgress(AchievementType t, int progress)
	{
		postEvent(new CEAchievement(t, true, progress));
	}
	
	protected void unlockAchievement(AchievementType t)
	{
		postEvent(new CEAchievement(t, true, 100));
	}
    
    protected virtual void onAchievementRevealed(AchievementType t) { }
    protected virtual void onAchievementProgress(AchievementType t, int progress) { }
    protected virtual void onAchievementUnlocked(AchievementType t) { }
    
    /// <summary>
    /// The frame stamp is static, so all entities together vibrate at most once every five frames.
    /// The starting value of -100 lets the first call through. The stamp is updated even when the
    /// vibration setting is off.
    /// </summary>
    protected void vibrate()
    {
        if(Time.frameCount - lastVibrationFrame < 5)
            return;
        
        lastVibrationFrame = Time.frameCount;
        
        if(persistenceData == null || persistenceData.vibration)
            Handheld.Vibrate();
    }

    /// <summary>
    /// The public static LOG_ENABLED flag turns off all three log helpers for every entity at once.
    /// </summary>
    protected void log(string s)
    {
        if (!LOG_ENABLED)
            return;

        Debug.Log(s);
    }
    
    protected void loge(string s)
    {
        if (!LOG_ENABLED)
            return;
        
        Debug.LogError(s);
    }
    
    protected void logw(string s)
    {
        if (!LOG_ENABLED)
            return;
        
        Debug.LogWarning(s);
    }
    #endregion
}
