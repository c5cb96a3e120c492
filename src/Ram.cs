using UnityEngine;

/// <summary>
/// Enemy that turns toward the player, rushes forward, and repeats until enough close passes are
/// counted, then rushes off the level and dies.
/// </summary>
public class Ram : Spawnable
{
	private enum State
	{
		None,
		Search,
		Rush,
		Disappear,
		Max
	}

	// configurable params
	public float doubleRushProbabilityPercent = 10.0f;
	public float closeEncounterDistance = 5.0f;
	public int closeEncounterCount = 3;
	public float targetAngleDelta = 5.0f;
	public float tailRotationSpeed = 250.0f;
	public float baseTailRotationSpeed = 25.0f;
	public float rushDuration = 1.0f;
	public float rushVelocity = 10.0f;
	public float rotationSpeed = 1.0f;
	public SoundFXType[] attackSound;

	private float tailRotation;
	private State _state;
	private GameObject thrustEffect;
	private ParticleSystem[] thrustEffectParticle;
	private MeshRenderer[] meshRenderers;
	private int closeEncountersRemaining;
	private Transform tail;
	
	public override MechanicType type 
	{
		get 
		{
			return MechanicType.Ram;
		}
	}
	
	private State state
	{ 
		get 
		{ 
			return _state; 
		}
		
		// Only enterState is invoked; there are no leave handlers, and setting the same state
		// again does nothing.
		set
		{
			if(value != _state)
			{
				enterState(value);
				_state = value;
			}
		}
	}
	
	private float rushSecondsRemaining;
	private bool immediateRush;
	private float closestApproachThisRush;


	private float effectiveRushVelocity
	{
		get
		{
			if(cameraBounds == null)
			{
				return rushVelocity;
			}
			else if(!cameraBounds.contains(transform.position, 0.05f))
			{
				return rushVelocity * 0.5f;
			}
			else
			{
				return rushVelocity;
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		state = State.Search;
		rigidbody2D.velocity = Vector3.zero;
		tailRotation = 0.0f;
		stopAndResetParticle();
	}
	
	protected override void Awake()
	{
		base.Awake();
	}


	protected override void Start()
	{
		base.Start();
		
		tail = transform.Find("RamTail");
		if(tail == null)
		{
			Debug.LogError("Failed to find ram tail");
			Debug.Break();
		}
		
		thrustEffectParticle = GetComponentsInChildren<ParticleSystem>(true);
		if(thrustEffectParticle == null || thrustEffectParticle.Length == 0)
		{
			Debug.LogError("Could not find thrust particle system in Ram");
			Debug.Break();
		}
		
		meshRenderers = GetComponentsInChildren<MeshRenderer>(true);
		if(meshRenderers == null || meshRenderers.Length == 0)
		{
			Debug.LogError("Could not find mesh renderers in Ram");
			Debug.Break();
		}
		stopParticle();
	}

	protected override void Update()
	{
		base.Update();
		
		if(spawnState != SpawnState.Alive)
		{
			return;
		}

		switch(state)
		{
			case State.Search:
			updateSearch();
			break;

			case State.Rush:
			updateRush();
			break;

			case State.Disappear:
			updateDisappear();
			break;
		}
		
		// tail thrust just indicates velocity, so do the math to get the magnitude of the velocity
		tailRotation += (baseTailRotationSpeed + tailRotationSpeed * rigidbody2D.velocity.magnitude) * Time.deltaTime;
		tail.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, -tailRotation, 0.0f));
	}
	
	protected override void FixedUpdate()
	{
		if(spawnState == SpawnState.Alive)
		{
			switch(state)
			{
				case State.Search:
				fixedUpdateSearch();
				break;
				
				case State.Rush:
				fixedUpdateRush();
				break;
				
				case State.Disappear:
				fixedUpdateDisappear();
				break;
			}
		}
		base.FixedUpdate();
		
	}

	void enterSearch()
	{
		closestApproachThisRush = float.MaxValue;
		// Decides once per search whether the next rush may start while still moving, rather than
		// waiting until it has slowed to a stop.
		immediateRush = RandomSelector.select(doubleRushProbabilityPercent);
	}

	void updateSearch()
	{
		
		if(cyclos == null)
		{
			return;
		}
		
		float distance = Vector2.Distance(cyclos.transform.position, this.transform.position);
		closestApproachThisRush = Mathf.Min(closestApproachThisRush, distance);

		
		Vector3 d = cyclos.transform.position - this.transform.position;
		// The -90 offsets make both angles measured from the up axis, matching the Euler z
		// rotation applied below.
		float theta1 = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg - 90.0f;

		// calc the diff between our angle and the target
		float theta0 = Mathf.Atan2(transform.up.y, transform.up.x) * Mathf.Rad2Deg - 90.0f;
		float diff = Mathf.Abs(Mathf.DeltaAngle(theta0, theta1));

		if(diff <= targetAngleDelta)
		{
			//check if this should be a double-rush, in which case we don't call switchToRushState until we have no more velocity
			if(immediateRush || rigidbody2D.velocity.magnitude < 0.01f)
			{
				goFromSearchToRush();
				return;
			}
		}

		// turn toward the target (even if we recently switched back from an attack)
		float maxDegreesDelta = rotationSpeed * Time.deltaTime;
		float newTheta0 = Mathf.MoveTowardsAngle(theta0, theta1, maxDegreesDelta);
		Quaternion targetOrientation = Quaternion.Euler(0.0f, 0.0f, newTheta0);
		transform.rotation = targetOrientation;
	}
	
	void goFromSearchToRush()
	{
		// our velocity was dampened during search, so we need to set it for the run
		state = State.Rush;

		rushSecondsRemaining = rushDuration;
		startParticle();
	}
	
	void fixedUpdateSearch()
	{
		// if we are not actively rushing, decelerate to a halt
		Vector3 velocity = rigidbody2D.velocity;
		// Lerp factor fixedDeltaTime*2 removes about 4% of the velocity per 0.02 s step, so the
		// ram slows smoothly rather than stopping at once.
		velocity = Vector3.Lerp(velocity, Vector3.zero, Time.fixedDeltaTime*2.0f);
		rigidbody2D.velocity = velocity;
	}
	


	void enterRush()
	{
		playRandomSoundFX(attackSound);
	}
	
	void updateRush()
	{
		// wait for the attack velocity to take us outside the screen then kill the rush
		// don't turn around and come back into play - that doesn't make sense
		if(closeEncountersRemaining <= 0 && levelBounds != null)
		{
			if(transform.position.x < levelBounds.min.x || 
				transform.position.y < levelBounds.min.y || 
				transform.position.x > levelBounds.max.x || 
				transform.position.y > levelBounds.max.y)
			{
				spawnState = SpawnState.Dead;
			}
		}
	}
	
	void fixedUpdateRush()
	{
		//just run forward for a bit
		rushSecondsRemaining -= Time.fixedDeltaTime;
		
		// either rush until the count is up, or rush off until we are outside the screen, whichever comes *last* 
		if(rushSecondsRemaining <= 0.0f && closeEncountersRemaining > 0)
		{
			// if we are supposed to be doing multiple rams, keep track how far away we have gotten, and count down
			if(closestApproachThisRush <= closeEncounterDistance)
			{
				--closeEncountersRemaining;
			}
			
			state = State.Search;
			return;
		}
		

		if(cyclos != null)
		{
			// Velocity is set only when a player exists; otherwise the ram keeps whatever velocity
			// it had.
			rigidbody2D.velocity = transform.up * effectiveRushVelocity;
			
			
			float distance = Vector2.Distance(cyclos.transform.position, this.transform.position);
			closestApproachThisRush = Mathf.Min(closestApproachThisRush, distance);
		}
	}

	void updateDisappear()
	{

	}
	
	void fixedUpdateDisappear()
	{
		
	}

	void startParticle()
	{
		if(thrustEffectParticle == null)
		{
			return;
		}
		foreach(ParticleSystem p in thrustEffectParticle)
		{
			p.Stop();
			// Stop then Play restarts the effect from the beginning for each rush.
			p.Play();
			p.enableEmission = true;
		}
	}
	
	void stopParticle()
	{
		if(thrustEffectParticle == null)
		{
			return;
		}
		foreach(ParticleSystem p in thrustEffectParticle)
		{
			p.enableEmission = false;
		}
	}
	
	void stopAndResetParticle()
	{
		if(thrustEffectParticle == null)
		{
			return;
		}
		foreach(ParticleSystem p in thrustEffectParticle)
		{
			p.Stop();
			p.Clear();
		}
	}
	
	protected override void enterPrespawn()
	{
		base.enterPrespawn();

		state = Ram.State.Search;
		
		closeEncountersRemaining = closeEncounterCount;
		
		enableMeshRenderers(true);
		collider2D.enabled = true;
	}

	protected override void enterSpawn()
	{
		base.enterSpawn();
		
		if(cyclos != null)
		{
			Vector3 dest = (cyclos.transform.position - transform.position);
			dest.z = 0f;
			dest.Normalize();
			// Points the ram at the player at spawn so its first search starts already roughly
			// aimed.
			transform.rotation = Quaternion.FromToRotation(transform.up, dest) * transform.rotation;
		}
	}

	protected override void enterDying()
	{
		base.enterDying();

		if(!fakeDeath)
		{
			playSpecialFX(SpecialFXType.RamDeath);
		}
		enableMeshRenderers(false);
		collider2D.enabled = false;
		stopParticle();
	}
	
	
	void enableMeshRenderers(bool enable)
	{
		if(meshRenderers == null)
		{
			return;
		}
		foreach(MeshRenderer r in meshRenderers)
		{
			r.enabled = enable;
		}
	}
		
	public void OnCollisionEnter2D(Collision2D collision)
	{
		// handle colliding with an enemy - reflect off them
		Collider2D collider = collision.collider; 
		if(collider.tag == "Enemy")
		{
			// Bumping an enemy during Search starts a rush at once, whatever the current facing.
			if(state == State.Search)
			{
				goFromSearchToRush();
			}
			
			Rigidbody2D otherBody = collider.rigidbody2D;
			if(otherBody != null && !otherBody.isKinematic)
			{
				//get normalized vector pointing from the enemy to us
				Vector3 reflectDir = rigidbody2D.velocity;
				Vector3 normal = transform.position - collider.transform.position;
				normal.z = 0.0f;
				normal = Vector3.Normalize(normal);
				reflectDir = Vector3.Reflect(reflectDir, normal);
				rigidbody2D.velocity = reflectDir;
			}
		} 
	}
	
	void enterState(State state)
	{   
		switch(state)
		{
			case State.Search:
			enterSearch();
			break;

			case State.Rush:
			enterRush();
			break;
		}
	}

	protected override bool hasLeftBounds()
	{
		if(levelBounds == null || !levelBounds.valid)
		{
			return false;
		}
		
		
		// test whether or not we are in the bounds (-5.0f was chosen by QA as a workable "hysteresis" value)
		if(!levelBounds.contains(transform.position, -5.0f))
		{
			return true;
		}

		return false;
	}	
}
