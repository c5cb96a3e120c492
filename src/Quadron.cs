/*
 * Runs a spawnable hazard that, once spawned, repeats a Warning, Fry and Inactive cycle a set
 * number of times and then switches its spawn state to Dying. The inherited spawn hooks (prespawn,
 * spawn, alive, dying) fade the body in and out and turn the child QuadronLaser and
 * QuadronLaserEye components off and on, while updateAlive drives the inner cycle each frame.
 * Assigning the state property runs the old phase's leave handler and the new phase's enter
 * handler, and copies the new value to every laser; the eyes read it back from a laser. During Fry
 * the laser colliders are enabled and two child audio sources play, placed relative to cyclos.
 */
using UnityEngine;

public class Quadron : Spawnable 
{
	public enum State
	{
		None,
		Inactive,
		Warning,
		Fry,
		Max
	}

	/// <summary>
	/// Change only through the state property, so the enter and leave handlers and the laser
	/// broadcast all run.
	/// </summary>
	private State _state;
	/// <summary>
	/// Start expects exactly two child sources; indices 0 and 1 are used directly in enterFry,
	/// leaveFry and enterDying.
	/// </summary>
	private AudioSource[] audiosources;

	private QuadronLaser[] lasers;
	private QuadronLaserEye[] laserEyes;

	/// <summary>
	/// Set when updateFry muted the sources for a near-zero timeScale, so their volumes are
	/// restored once, when time resumes.
	/// </summary>
	private bool stoppedAudioSourcesForPause;
	
	/// <summary>
	/// Becomes true on the first Fry after each prespawn.
	/// </summary>
	public bool hasAttacked { get; private set; }
	
	public override MechanicType type { get { return MechanicType.Quadron; } }

	// configurable params
	public SoundFXType[] warningSound;
	public SoundFXType[] fryStartSound;
	public int attackCount = 3;
	public float warningDuration = 4.0f;
	public float fryDuration = 4.0f;
	public float inactiveDuration = 4.0f;
	public float warningGlowAmount = 0.5f;
	public float inactiveGlowAmount = 0.0f;
	public float fryGlowAmount = 1.0f;
	public float maxRotationSpeed = 50.0f;
	public float voidRotationSpeed = 5.0f;

	[HideInInspector]
	public int attacksRemaining;
	
	[HideInInspector]
	public bool overrideSettings = false;
	
	[HideInInspector]
	public int overrideAttackCount;
	
	[HideInInspector]
	public float overrideInactiveDuration;
	
	[HideInInspector]
	public float overrideWarningDuration;
	
	[HideInInspector]
	public float overrideFryDuration;

	/// <summary>
	/// Each effective property returns the override value while overrideSettings is true, and
	/// otherwise the inspector value.
	/// </summary>
	private int effectiveAttackCount
	{
		get
		{
			if(overrideSettings == true)
			{
				return overrideAttackCount;
			}
			else
			{
				return attackCount; 
			}
		}
	}

	private float effectiveInactiveDuration
	{
		get
		{
			if(overrideSettings == true)
			{
				return overrideInactiveDuration;
			}
			else
			{
				return inactiveDuration; 
			}
		}
	}

	private float effectiveWarningDuration
	{
		get
		{
			if(overrideSettings == true)
			{
				return overrideWarningDuration;
			}
			else
			{
				return warningDuration; 
			}
		}
	}

	private float effectiveFryDuration
	{
		get
		{
			if(overrideSettings == true)
			{
				return overrideFryDuration;
			}
			else
			{
				return fryDuration; 
			}
		}
	}
	
	private float glowAmount
	{
		get 
		{
			return renderer.material.GetFloat("_GlowAmount");
		}
		
		set
		{
			renderer.material.SetFloat("_GlowAmount", value);
		}
	}
	
	private State state
	{
		get { return _state; }
		// Handlers run only on a real change, but _state and the lasers are updated every time, so
		// assigning the current value just re-broadcasts it. The leave handler for the old phase
		// runs before the enter handler for the new one, and both run before _state is updated.
		set
		{
			if(_state != value)
			{
				leaveState(_state);
				enterState(value);
			}
			_state = value;
			
			// send the message to all lasers
			foreach(QuadronLaser laser in lasers)
			{
				laser.state = value;
			}
		}
	}

	private float inactiveSecondsRemaining;
	private float warningSecondsRemaining;
	private float frySecondsRemaining;
	
	
	/// <summary>
	/// Write-only switch for every laser's 2D collider; only enterFry turns them on.
	/// </summary>
	private bool laserCollisions
	{
		set
		{
			foreach(QuadronLaser laser in lasers)
			{
				laser.collider2D.enabled = value;
			}
		}
	}

	protected override void OnEnable()
	{
		// Lasers and eyes are collected here because the state setter and the spawn hooks iterate
		// these arrays, and OnEnable runs before Start.
		lasers = GetComponentsInChildren<QuadronLaser>();
		if(lasers == null || lasers.Length == 0)
		{
			Debug.LogError("Failed to find lasers!");
			Debug.Break();
		}

		laserEyes = GetComponentsInChildren<QuadronLaserEye>();
		if(laserEyes == null || laserEyes.Length == 0)
		{
			Debug.LogError("Failed to find laser eyes!");
			Debug.Break();
		}

		base.OnEnable();
		// The body stays invisible until updateSpawn fades it in.
		myAlpha = 0.0f;
		
		foreach(QuadronLaser laser in lasers)
		{
			laser.disableEverything();
		}

		foreach(QuadronLaserEye eye in laserEyes)
		{
			eye.disableEverything();
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	
	protected override void Start()
	{
		base.Start();
		
		audiosources = GetComponentsInChildren<AudioSource>();
		if(audiosources == null || audiosources.Length != 2)
		{
			Debug.LogError("No 2 audio sources found");
		}
		
		// _state already defaults to None, so no handler runs; this only pushes None to the
		// lasers.
		state = State.None;
		laserCollisions = false;
	}
	
	protected override void Update()
	{
		base.Update();

		// we exist for the purpose of occupying awareness
		occupyAwareness(this.transform.position, 1.0f);
		
	}
	
	protected override void enterPrespawn()
	{
		base.enterPrespawn();
		// Per-spawn flags and overrides are reset on every prespawn.
		stoppedAudioSourcesForPause = false;

		hasAttacked = false;
		
		transform.eulerAngles = Vector3.zero;

		overrideSettings = false;

		playSpecialFX(SpecialFXType.QuadronPreSpawn);

		glowAmount = 0.0f;
		
		// The body collider stays off until leaveSpawn.
		GetComponent<CircleCollider2D>().enabled = false;
		
		myAlpha = 0.0f;
		
		foreach(QuadronLaser laser in lasers)
		{
			laser.disableEverything();
		}

		foreach(QuadronLaserEye eye in laserEyes)
		{
			eye.disableEverything();
		}
	}

	protected override void enterSpawn()
	{
		base.enterSpawn();
		
		state = State.None;
		attacksRemaining = effectiveAttackCount;
		myAlpha = 0.0f;
	}

	protected override void updateSpawn()
	{
		base.updateSpawn();
		
		// Alpha follows spawn progress, from 0 at the start to 1 at the end.
		myAlpha = spawnStateCompletionRatio;
	}

	protected override void leaveSpawn()
	{
		base.leaveSpawn();
		
		foreach(QuadronLaser laser in lasers)
		{
			laser.enableEverything();
		}

		foreach(QuadronLaserEye eye in laserEyes)
		{
			eye.enableEverything();
		}
		
		myAlpha = 1.0f;
		GetComponent<CircleCollider2D>().enabled = true;
		
		// Switching to Warning begins the attack cycle.
		state = State.Warning;
	}

	protected override void updateAlive()
	{
		base.updateAlive();
		
		// None and Max have no handlers, so nothing happens in those states.
		updateState(state);
	}

	protected override void leaveAlive()
	{
		base.leaveAlive();

		// Leaving a phase here runs its leave handler; for example, if this cuts a Fry short,
		// leaveFry stops the audio and posts QuadronFryEnd.
		state = State.None;
	}
	
	protected override void enterDying()
	{
		base.enterDying();
		
		audiosources[0].Stop();
		audiosources[1].Stop();
		
		// killed chooses between the death effect and the departure effect.
		if(killed)
		{
			playSpecialFX(SpecialFXType.QuadronDied);
		}
		else
		{
			playSpecialFX(SpecialFXType.QuadronLeft);
		}
	}
	
	protected override void updateDying()
	{
		base.updateDying();
		
		// Fades from 1 to 0 over the dying phase.
		alpha = 1.0f - spawnStateCompletionRatio;
	}

	protected override void leaveDying()
	{
		base.leaveDying();
		
		alpha = 0.0f;
	}

	void enterState(State s)
	{
		switch(s)
		{
			case State.Inactive:
			enterInactive();
			break;
			
			case State.Warning:
			enterWarning();
			break;
			
			case State.Fry:
			enterFry();
			break;
		}
	}
	
	void updateState(State s)
	{
		switch(s)
		{
			case State.Inactive:
			updateInactive();
			break;
			
			case State.Warning:
			updateWarning();
			break;
			
			case State.Fry:
			updateFry();
			break;
		}
	}
	
	void leaveState(State s)
	{
		switch(s)
		{
			case State.Inactive:
			leaveInactive();
			break;
			
			case State.Warning:
			leaveWarning();
			break;
			
			case State.Fry:
			leaveFry();
			break;
		}
	}
	
	void enterInactive()
	{
		inactiveSecondsRemaining = effectiveInactiveDuration;
		
		laserCollisions = false;
		glowAmount = inactiveGlowAmount;
	}
	
	void updateInactive()
	{
		inactiveSecondsRemaining -= Time.deltaTime;
		
		if(inactiveSecondsRemaining <= 0.0f)
		{
			// Example with attackCount 3: Warning, Fry, Inactive, then 2; the same again, then 1;
			// once more, then 0 and dying. That gives three fries, or 36 seconds with the default
			// 4-second phases.
			--attacksRemaining;
			if(attacksRemaining <= 0)
			{
				spawnState = Spawnable.SpawnState.Dying;
				state = State.None;
			}
			else
			{
				state = State.Warning;
			}
		}
		// Slow spin about z at voidRotationSpeed degrees per second, 5 by default.
		float speed = voidRotationSpeed;
		Vector3 rotation = transform.eulerAngles;
		rotation.z+= (Time.smoothDeltaTime * speed);
		transform.eulerAngles = rotation;
	}

	void leaveInactive()
	{

	}
	
	void enterWarning()
	{
		// If the spawn state is already Dying or Dead, the sound, timer and glow are skipped, but
		// the setter still records Warning and sends it to the lasers.
		if(spawnState == Spawnable.SpawnState.Dying || spawnState == Spawnable.SpawnState.Dead)
		{
			// this is a hack... but for some reason if we are dying here, we re-enter warning state and restart the sound
			// which is undesired
			return;
		}
		
		playRandomSoundFX(warningSound);		
		
		warningSecondsRemaining = effectiveWarningDuration;
		
		// Lasers show a warning glow without colliding.
		laserCollisions = false;
		glowAmount = warningGlowAmount;
	}
	
	void updateWarning()
	{
		warningSecondsRemaining -= Time.deltaTime;
		
		if(warningSecondsRemaining <= 0.0f)
		{
			state = State.Fry;
		}
		float speed = voidRotationSpeed;
		Vector3 rotation = transform.eulerAngles;
		rotation.z+= (Time.deltaTime * speed);
		transform.eulerAngles = rotation;
	}

	void leaveWarning()
	{
		
	}
	
	void enterFry()
	{
		hasAttacked = true;
		frySecondsRemaining = effectiveFryDuration;
		
		laserCollisions = true;
		glowAmount = fryGlowAmount;
		
		playRandomSoundFX(fryStartSound);
		
		// The sources are positioned and their volumes set before Play, so playback starts in
		// place and at the right level.
		updateAudioSourcePositions();
		updateAudioVolumes();
		audiosources[0].Play();
		audiosources[1].Play();
		
		// Paired with QuadronFryEnd, which leaveFry posts.
		postEvent(new CEGameEvent(CEGameEvent.Type.QuadronFryBegin));
	}

	private void updateAudioVolumes()
	{
		// Guards against being called before Start has filled audiosources.
		if(audiosources == null)
		{
			return;
		}
		audiosources[0].volume = sfxVolume;
		audiosources[1].volume = sfxVolume;
	}

	protected override void onPersistenceDataChanged()
	{
		base.onPersistenceDataChanged();
		
		updateAudioVolumes();
	}

	private void updateAudioSourcePositions()
	{
		if(cyclos == null)
		{
			// we don't know where cyclos is, so just zero out the positions
			audiosources[0].transform.position = audiosources[1].transform.position =this.transform.position;
			return;
		}
		
		// Source 0 keeps only cyclos's local x and source 1 only its local y; for example, cyclos
		// at local (3, 4, 0) puts them at (3, 0, 0) and (0, 4, 0).
		Vector3 cyclosInParentLocal = this.transform.InverseTransformPoint(cyclos.transform.position);
		
		Vector3 localPos = cyclosInParentLocal;
		localPos.y = 0.0f;
		audiosources[0].transform.localPosition = localPos;

		localPos = cyclosInParentLocal;
		localPos.x = 0.0f;
		audiosources[1].transform.localPosition = localPos;
	}
	
	void updateFry()
	{
		frySecondsRemaining -= Time.deltaTime;
		if(frySecondsRemaining <= 0.0f)
		{
			// The rest of this frame still runs after the switch; because frySecondsRemaining is
			// now at or below zero, fryLerp clamps to 0 and the spin drops back to
			// voidRotationSpeed.
			state = State.Inactive;
		}

		updateAudioSourcePositions();
		
		// handle the case where the game is paused and audio should not play at all
		if(Time.timeScale < 0.1f && audiosources != null)
		{
			// The sources are muted rather than stopped, so playback continues silently while time
			// is nearly frozen.
			audiosources[0].volume = 0.0f;
			audiosources[1].volume = 0.0f;
			stoppedAudioSourcesForPause = true;
		}
		else if(stoppedAudioSourcesForPause == true)
		{
			stoppedAudioSourcesForPause = false;
			updateAudioVolumes();
		}

		// to get the "soft void" visual, we must increase the rotation speed during fry
		float fryLerp = Mathf.Clamp(frySecondsRemaining/effectiveFryDuration, 0.0f, 1.0f);
		// fryLerp runs from 1 down to 0, so the sine bump peaks mid-fry; with a 4-second fry and 2
		// seconds left, zSpeed is 5 + 1 × 50 = 55 degrees per second, and 5 at either end.
		float zSpeed = voidRotationSpeed + Mathf.Sin(Mathf.PI * fryLerp) * maxRotationSpeed;
		
		
		Vector3 rotation = transform.eulerAngles;
		rotation.z += (Time.deltaTime * zSpeed);
		transform.eulerAngles= rotation;
	}
	
	void leaveFry()
	{
		// Collisions, both audio loops and the fry event all end together whenever Fry is left,
		// including from leaveAlive.
		laserCollisions = false;
		audiosources[0].Stop();
		audiosources[1].Stop();
		
		postEvent(new CEGameEvent(CEGameEvent.Type.QuadronFryEnd));
	}
}
