/*
 * Moves a spike in a straight line toward a target while it spins and pulses its glow. The target
 * is the origin, the cyclos centre, or an override target. It dies once it has entered the level
 * bounds and then leaves them. Cluster members copy the leader's velocity so they travel together.
 */
using UnityEngine;

public class SpikeMechanic : Spawnable
{
	float _glowAmount;
	/// <summary>
	/// The setter writes each value straight to the material's _GlowAmount.
	/// </summary>
	float glowAmount
	{
		get
		{
			return _glowAmount;
		}
		set
		{
			_glowAmount = value;
			renderer.material.SetFloat("_GlowAmount", _glowAmount);
		}
	}
	
	public float minimumVelocity = 1;
	public float maximumVelocity = 1;
	protected Vector3 velocity;

	public float minimumRotationSpeed = 1;
	public float maximumRotationSpeed = 1;
	float rotationSpeed;
	
	public float glowSpeed = 1;
	
	bool hasEntered = false;
	
	//-------------------------------------------------------
	public override MechanicType type
	{
		get
		{
			return MechanicType.Spike;
		}
	}

	//-------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update ()
	{
		base.Update();
	}
	
	//-------------------------------------------------------
	protected override void enterPrespawn()
	{
		base.enterPrespawn();

		alpha = 1.0f;
		collider2D.enabled = true;
		
		// Velocity is rolled on every prespawn, so reused spikes pick a new speed and aim.
		randomizeVelocity();
		
		rotationSpeed = UnityEngine.Random.Range(minimumRotationSpeed, maximumRotationSpeed);
		
		rigidbody2D.velocity = velocity;
		
		hasEntered = false;
	}
	
	/// <summary>
	/// Builds a 2D velocity toward the chosen target with a random speed. A leader uses the
	/// midpoint speed, so min 1 and max 3 give 2.
	/// </summary>
	void randomizeVelocity(bool leader = false)
	{
		float velMag = UnityEngine.Random.Range(minimumVelocity, maximumVelocity);
		
		if (leader)
		{velMag = 0.5f * (minimumVelocity + maximumVelocity);}
		
		Vector3 targetPosition = Vector3.zero;
		
		if (cyclos != null)
		{
			targetPosition = cyclos.cyclosCenter;
		}
		
		// An override target takes priority over the cyclos centre.
		if (overrideTarget)
		{
			targetPosition = overridenTarget;
		}
		
		velocity = targetPosition - transform.position;
		// Z is zeroed before normalizing, so the direction stays in the XY plane.
		velocity.z = 0;
		velocity.Normalize();
		velocity *= velMag;
	}
	
	protected override void updateAlive()
	{
		base.updateAlive();
		
		occupyAwareness(transform.position, 2);
		
		Vector3 euler = transform.eulerAngles;
		euler.z += Time.smoothDeltaTime * rotationSpeed;
		transform.eulerAngles = euler;
		
		// hasEntered latches once the spike is inside the bounds. This lets spikes that spawn
		// outside fly in without being killed on the first frame.
		if (! hasEntered)
		{
			if (levelBounds != null)
			{
				if (levelBounds.contains(transform.position))
				{
					hasEntered = true;
				}
			}
		}
		
		if (hasEntered)
		{
			if (! levelBounds.contains(transform.position))
			{
				spawnState = SpawnState.Dying;
			}
		}
		
		// The clamp cuts off the negative half of the sine, so the spike glows for half of each
		// period and is dark for the other half.
		glowAmount = Mathf.Clamp( Mathf.Sin(Time.time * glowSpeed), 0, 1);
		
	}
	
	protected override void enterDying()
	{
		base.enterDying();
		
		collider2D.enabled = false;
		
		// The death effect plays only for real kills, not when the spike leaves the bounds or
		// fakes its death.
		if (killed && ! fakeDeath)
		{
			playSpecialFX(SpecialFXType.SpikeDied);
		}
		
		alpha = 0.0f;
	}
	
	protected override void createCluster(Mechanic leader)
	{
		base.createCluster(leader);
		
		SpikeMechanic spikeLeader = leader as SpikeMechanic;
		
		// The leader rolls its own velocity. Every other member copies the leader's velocity, so
		// the cluster moves in formation.
		if (spikeLeader == this)
		{
			randomizeVelocity(true);
		}
		else
		{
			velocity = spikeLeader.velocity;
		}

		rigidbody2D.velocity = velocity;
	}
	
	/// <summary>
	/// Re-aims toward the newly overridden target and applies the result at once.
	/// </summary>
	protected override void onOverrideTarget()
	{
		base.onOverrideTarget();
		
		randomizeVelocity();
		rigidbody2D.velocity = velocity;
	}
}
