/*
 * Moves a spawned object through Prespawn, Spawn, Alive, PreDying, Dying and Dead, each timed by
 * its own duration field, calling virtual enter, update and leave hooks for subclasses. A request
 * to change state only sets a pending state, which the next state-machine update turns into a
 * transition, so kill, doFakeDeath, bounds checks and game events take effect one call later.
 * State hooks post spawn, death and retire events through the messenger, and explosion events
 * caught by a listener push the Rigidbody2D every FixedUpdate until they end.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A spawnable is a mechanic touched sprite that comes into the game, possibly collides with the player, explodes or changes.
/// </summary>
public class Spawnable : Mechanic
{
	public float prespawnDuration;
	public float spawnDuration = 1;
	/// <summary>
	/// A negative duration leaves timeUntilNextState below zero, which turns the countdown off, so
	/// with -1 the Alive state lasts until something sets spawnState.
	/// </summary>
	public float aliveDuration = -1;
	public float preDyingDuration = -1;
	public float dyingDuration = 1;
	public float deadDuration = 1;
	public SoundFXType[] preSpawnSoundFX;
	public SoundFXType[] deathSoundFX;
	public bool killed;
	public bool fakeDeath;
	public int scorePoints = 10;
	public bool enableExplosiveForces;
	public float explosiveMagnitude = 1;
	private List<CEExplosion> explosions = new List<CEExplosion>();
	public virtual MechanicType type { get { return MechanicType.None; } }
	/// <summary>
	/// Set only when Alive ends through its own timer; cleared on entering Prespawn.
	/// </summary>
	protected bool naturalDeath;
	public virtual int currentScorePoints {get {return scorePoints;}}
	private bool restartNextUpdate;
	public bool canBeHitByBlast { get; protected set; }

	protected float completeLifeDuration
	{
		get 
		{ 
			return prespawnDuration + spawnDuration + aliveDuration 
				+ preDyingDuration + dyingDuration + deadDuration; 
		}
	}

	protected float lifeStartedTime;
	protected float totalCompletionRatio
	{
		get
		{
			// Fraction of the whole life elapsed since lifeStartedTime, which enterPrespawn and a
			// restart set, clamped to 0..1.
			return Mathf.Clamp(((Time.time-lifeStartedTime) / completeLifeDuration), 0, 1);
		}
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
		clusterLeader = null;
		killed = false;
		fakeDeath = false;
		_currentState = SpawnState.None;
		_nextState = SpawnState.Prespawn;
		lastEnterStateTime = Time.time;
		// On a fresh object firstStateMachineUpdate is still true, so this call only clears it and
		// Prespawn is entered on the next Update; when the object is enabled again later, this
		// call enters Prespawn at once.
		updateStateMachine();
	}

	public enum SpawnState
	{
		None,
		Prespawn,
		Spawn,
		Alive,
		PreDying,
		Dying,
		Dead,
		Max
	}

	private SpawnState _currentState = SpawnState.None;
	/// <summary>
	/// Reading gives the current state, but writing only sets the pending one, which the next
	/// updateStateMachine applies.
	/// </summary>
	public SpawnState spawnState { 
		get { return _currentState;}
		protected set { _nextState = value; }
	}

	protected bool stableState (SpawnState s)
	{
		return _currentState == s && _nextState == s;
	}

	protected bool isAlive {
		get {
			// A pending Dying or Dead already counts as not alive, so a second kill in the same
			// frame is ignored.
			if( _currentState == SpawnState.Dying || _currentState == SpawnState.Dead ) return false;
			if( _nextState    == SpawnState.Dying || _nextState    == SpawnState.Dead ) return false;
			return true;
		}
	}

	protected bool enableSprites {
		set { 
			SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
			if( sprites == null ) return;
			foreach (SpriteRenderer r in sprites) r.enabled = value; 
		}
	}
	
	protected bool enableMeshes {
		set { 
			MeshRenderer[] meshes = GetComponentsInChildren<MeshRenderer>();
			if( meshes == null ) return;
			foreach (MeshRenderer r in meshes) r.enabled = value; 
		}
	}
	
	protected float currentStateDuration = 1.0f;
	
	protected override void Start ()
	{
		base.Start ();
		
		canBeHitByBlast = true;
		
		registerEventListeners();
	}

	private void registerEventListeners()
	{
		registerEventListener(typeof(CEExplosion), explosionEventListener);
	}
	
	private void explosionEventListener(ConvexEvent e)
	{
		CEExplosion explosionEvent = (CEExplosion)e;
		if(enableExplosiveForces)
			explosions.Add (explosionEvent);
	}

	protected override void Update ()
	{
		if(restartNextUpdate)
		{
			// Repeats the OnEnable reset, but forcing the current state to None means the previous
			// state's leave hook never runs, and resetting firstStateMachineUpdate makes the call
			// below skip, so Prespawn is entered on the following Update.
			restartNextUpdate = false;
			killed = false;
			fakeDeath = false;
			lifeStartedTime = Time.time;
			firstStateMachineUpdate = true;
			_currentState = SpawnState.None;
			_nextState = SpawnState.Prespawn;
			lastEnterStateTime = Time.time;
		}
		updateStateMachine();
		base.Update ();
	}

	protected virtual void FixedUpdate()
	{
		updateExplosions();
	}

	protected void updateExplosions()
	{
		// Ended explosions are gathered first and removed in a second loop, because removing from
		// explosions inside its own foreach would throw.
		explosionsToRemove.Clear();
		foreach(CEExplosion explosion in explosions)
			if(explosion.hasEnded)
				explosionsToRemove.Add(explosion);
		foreach(CEExplosion explosion in explosionsToRemove)
			explosions.Remove(explosion);
		
		foreach(CEExplosion explosion in explosions)
		{
			updateExplosion(explosion);
		}
	}

	private void updateExplosion(CEExplosion e)
	{
		rigidbody2D.AddForce(e.getForce(transform.position) * explosiveMagnitude);
	}

	private bool firstStateMachineUpdate = true;
	//Update the current state, check whether we transition
	private void updateStateMachine()
	{
		//We by-pass stateTransitions on this very first update
		if(firstStateMachineUpdate) 
		{
			firstStateMachineUpdate = false;
			return;
		}
		
		//We do a first transition checkup before actually update the state.
		//This is necessary so we can do some kind of actions on the states which
		//last for no time at all, like the "alive" state which lasts "0" time.
		//(the alive state is infinite but it can be forced to end by an exterior action or event)
		if(_nextState != _currentState)
		{
			// The old state's leave hook runs before the new state's enter hook, and only then
			// does the new state become current.
			stateTransition();
			_currentState = _nextState;
		}
		else if(timeUntilNextState >= 0.0f)
		{
			// When less time remains than this frame lasts, the countdown is turned off and the
			// next state is queued for the following update. Example: 0.03 s left with deltaTime
			// 0.016 becomes 0.014, and on the next frame 0.014 < 0.016 queues the advance. A
			// duration of 0 advances on the first update in that state.
			if(timeUntilNextState < Time.deltaTime)
			{
				timeUntilNextState = -1.0f;
				advanceState();
			}
			else
			{
				timeUntilNextState -= Time.deltaTime;
			}
		}
		
		updateState(_currentState);
	}

	private SpawnState _nextState = SpawnState.Prespawn;
	private float timeUntilNextState = -1.0f;
	//Jump to the next state in the middle of the current state
	private void advanceState()
	{
		if(_currentState == SpawnState.Alive)
			naturalDeath = true;
		
		// Steps to the next enum value; after Dead the pending state becomes None, so leaveDead
		// posts Retire and the object then stays in None with no hooks and no timer.
		int s = (int)_currentState + 1;
		if(s < (int)SpawnState.Max)
			_nextState = (SpawnState)s;
		else
			_nextState = SpawnState.None; //no more states to go to
	}
	

	private void stateTransition()
	{
		leaveState(_currentState);
		enterState(_nextState);
	}

	private void enterState(SpawnState s)
	{
		lastEnterStateTime = Time.time;

		switch (s)
		{
		case SpawnState.Prespawn:
			enterPrespawn();
			break;
		case SpawnState.Spawn:
			enterSpawn();
			break;
		case SpawnState.Alive:
			enterAlive();
			break;
		case SpawnState.PreDying:
			enterPreDying();
			break;
		case SpawnState.Dying:
			enterDying();
			break;
		case SpawnState.Dead:
			enterDead();
			break;
		}
	}
	
	private void leaveState(SpawnState s)
	{
		switch (s)
		{
		case SpawnState.Prespawn:
			leavePrespawn();
			break;
		case SpawnState.Spawn:
			leaveSpawn();
			break;
		case SpawnState.Alive:
			leaveAlive();
			break;
		case SpawnState.PreDying:
			leavePreDying();
			break;
		case SpawnState.Dying:
			leaveDying();
			break;
		case SpawnState.Dead:
			leaveDead();
			break;
		}
	}
	
	private void updateState(SpawnState s)
	{
		switch (s)
		{
		case SpawnState.Prespawn:
			updatePrespawn();
			break;
		case SpawnState.Spawn:
			updateSpawn();
			break;
		case SpawnState.Alive:
			updateAlive();
			break;
		case SpawnState.PreDying:
			updatePreDying();
			break;
		case SpawnState.Dying:
			updateDying();
			break;
		case SpawnState.Dead:
			updateDead();
			break;
		}
	}

	private float lastEnterStateTime;
	protected float timeInCurrentState
	{
		get { return Time.time - lastEnterStateTime; }
	}
	protected float spawnStateCompletionRatio
	{
		get
		{
			// States with zero or negative duration report 0; otherwise 0.25 s into a 1 s state
			// gives 0.25.
			if(currentStateDuration <= 0) return 0;
			return Mathf.Clamp(timeInCurrentState / currentStateDuration, 0, 1);
		}
	}

	protected virtual void enterPrespawn ()
	{
		naturalDeath = false;
        playRandomSoundFX(preSpawnSoundFX);
		
		wasSpawnedInBounds = false;
		
		currentStateDuration = timeUntilNextState = prespawnDuration;
		lifeStartedTime = Time.time;
		postEvent (new CESpawnable (CESpawnable.Type.AddToScene, this));
		postEvent (new CESpawnable (CESpawnable.Type.Birth, this));
	}
	
	protected virtual void updatePrespawn ()
	{
	}

	protected virtual void leavePrespawn ()
	{
	}

	protected virtual void enterSpawn ()
	{
		// With valid bounds, remembers whether the object appeared inside them; with invalid
		// bounds the flag stays false, so the radius test applies later.
		if (levelBounds != null && levelBounds.valid)
		{
			wasSpawnedInBounds = levelBounds.contains(transform.position, 0.0f);
		}
		else if (levelBounds == null)
		{
			Debug.LogError ("NULL");
		}
        currentStateDuration = timeUntilNextState = spawnDuration;
    }
	
	protected virtual void updateSpawn ()
	{
	}

	protected virtual void leaveSpawn ()
	{
	}

	protected virtual void enterAlive ()
	{
        currentStateDuration = timeUntilNextState = aliveDuration;
    }

    protected virtual void updateAlive()
    {
        // Leaving bounds requests Dying without setting killed, so onKilled does not run and
        // nothing is scored.
        if (hasLeftBounds()) spawnState = SpawnState.Dying;
    }
	
	private bool wasSpawnedInBounds;
	
	protected virtual bool hasLeftBounds()
	{
		// Objects that appeared inside valid bounds die when they leave the bounds; all others die
		// when farther than LOST_SPAWNABLE_RADIUS from the world origin, e.g. at (20, 15), whose
		// distance of 25 exceeds 24.
		if (wasSpawnedInBounds) 
		{ 
			if(levelBounds != null && levelBounds.valid)
				if(!levelBounds.contains(transform.position, 0.0f)) return true;
		} 
		else if (transform.position.magnitude > LOST_SPAWNABLE_RADIUS) 
			return true;
		return false;
	}

	protected virtual void leaveAlive ()
	{
	}
	
	protected virtual void enterPreDying ()
	{
		currentStateDuration = timeUntilNextState = preDyingDuration;
	}
	
	protected virtual void updatePreDying ()
	{
	}

	protected virtual void leavePreDying ()
	{
	}
	
	protected virtual void enterDying ()
	{
		// Death is always posted; killed and fakeDeath are checked separately, so both hooks can
		// run if both flags were set.
		currentStateDuration = timeUntilNextState = dyingDuration;
		postEvent(new CESpawnable(CESpawnable.Type.Death, this));
		if(killed) onKilled();
		if(fakeDeath) onFakeDeath();
	}
	
	protected virtual void updateDying ()
	{
	}

	protected virtual void leaveDying ()
	{
	}
	
	protected virtual void enterDead ()
	{
		currentStateDuration = timeUntilNextState = deadDuration;
		postEvent(new CEGameEvent(CEGameEvent.Type.SpawnableDied, gameObject));
	}
	
	protected virtual void updateDead ()
	{
	}
	
	protected virtual void leaveDead ()
	{
		postEvent (new CESpawnable(CESpawnable.Type.Retire, this));
	}

	public void kill()
	{
		if(!isAlive) return;
		killed = true;
		spawnState = SpawnState.Dying;
	}

	public void doFakeDeath()
	{
		// fakeDeath is set even when already dying; it only matters if enterDying has not yet run.
		if(isAlive) spawnState = SpawnState.Dying;
		fakeDeath = true;
	}
	
	private const float LOST_SPAWNABLE_RADIUS = 24.0f;

// DEFAULT EVENT RESPONSES (override for extra functionality)
	protected override void onGameEvent (CEGameEvent e)
	{
		base.onGameEvent (e);
		if( e.type == CEGameEvent.Type.CycledEnemy || e.type == CEGameEvent.Type.KilledEnemyByHead) 
		{
			// IsChildOf is also true for this transform itself, and the isAlive check stops a
			// second hit from scoring twice.
			if(e.referenceObject.transform.IsChildOf(transform) && isAlive) 
			{
				// Cycling posts an extra KilledSpawnableByCycling event; both kinds then score
				// through onKilledByPlayer before kill.
				if(e.type == CEGameEvent.Type.CycledEnemy)
				{
					postEvent(new CEGameEvent(CEGameEvent.Type.KilledSpawnableByCycling, gameObject));
				}
				onKilledByPlayer();
				kill();
			}
		}
	}

	/// <summary>
	/// Like the player path, only a live spawnable is hit, so a second blast scores nothing.
	/// </summary>
	public virtual void hitByBlast()
	{
		if(!isAlive) return;
		onKilledByBlast();
		kill();
	}

	private List<CEExplosion> explosionsToRemove = new List<CEExplosion>();

	protected void restartSpawnable()
	{
		// Only sets a flag; the reset runs at the start of the next Update.
		restartNextUpdate = true;
	}
	
	protected override void onCyclosJustDied (GameObject responsibleObject, MechanicType responsibleMechanicType)
	{
		base.onCyclosJustDied (responsibleObject, responsibleMechanicType);
	}
	
	protected override void onClearAllMechanics ()
	{
		base.onClearAllMechanics ();
		// Clearing all mechanics ends a live spawnable through Dying without scoring, and
		// enterDying then calls onFakeDeath.
		doFakeDeath();
	}
	
	protected virtual void onKilledByPlayer ()
	{
		postEvent(new CESpawnable(CESpawnable.Type.Killed, this));
		addScore (currentScorePoints);
        playRandomSoundFX(deathSoundFX);
	}

	protected virtual void onKilledByBlast ()
	{
		postEvent(new CESpawnable(CESpawnable.Type.Killed,this));
		addScore (currentScorePoints);
		playRandomSoundFX(deathSoundFX);
	}

	protected virtual void onKilled ()
	{
		// Whether points are shown depends on scorePoints, but the text shown comes from
		// currentScorePoints.
		if(scorePoints > 0)
			playSpecialFX(SpecialFXType.PointsCollected, ""+currentScorePoints);
	}
	
	protected virtual void onFakeDeath ()
	{
		playSpecialFX(SpecialFXType.QuadronLeft);
	}
}
