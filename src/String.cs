/*
 * Sweeps a string once around the origin. It is aimed outward from the origin at prespawn, then
 * rotated at rotationSpeed degrees per second until it has turned 360 degrees. After that it fades
 * out, scales up and shortens its trail while dying. The trail is turned off between lives and
 * given back its original length on Alive. The ball children are shown on every prespawn and
 * hidden when the player kills the string.
 */
using UnityEngine;

public class String : Spawnable
{
	float degreesAlive;
	float _stringAlpha;
	
	public float rotationSpeed = 1;
	public float maxDyingScale = 1.1f;
		
	//-------------------------------------------------------
	public override MechanicType type
	{
		get
		{
			return MechanicType.String;
		}
	}
	
	/// <summary>
	/// The setter writes only the alpha channel of the material colour.
	/// </summary>
	float meshAlpha
	{
		get
		{
			return _stringAlpha;
		}
		set
		{
			_stringAlpha = value;
			
			Color color = renderer.material.color;
			
			color.a = value;
			
			renderer.material.color = color;
		}
	}
	
	//-------------------------------------------------------
	ParticleSystem stringParticle;
	TrailRenderer trailRenderer;
	float initialTrailTime;
	
	StringBall [] balls;
	
	//-------------------------------------------------------
	protected override void Awake ()
	{
		// Children are gathered before base.Awake, so the references already exist when the base
		// class begins its own setup.
		stringParticle = GetComponentInChildren<ParticleSystem>();
		if (stringParticle == null)
		{
			Debug.LogError("Particle system not found in string");
			Debug.Break();
		}
		
		balls = GetComponentsInChildren<StringBall>();
		if (balls == null)
		{
			Debug.LogError("Failed to find balls");
		}
		
		trailRenderer = GetComponentInChildren<TrailRenderer>();
		// The trail length set on the component is remembered so it can be restored on each Alive.
		initialTrailTime = trailRenderer.time;
		
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
		
		// Zero time plus a disabled renderer stops a trail from streaking across the screen while
		// the string is being placed.
		trailRenderer.time = 0;
		trailRenderer.enabled = false;
	}
	
	//-------------------------------------------------------
	protected override void Update ()
	{
		base.Update();
	}
	
	//-------------------------------------------------------
	protected override void enterPrespawn()
	{
		base.enterPrespawn();
		
		ballsEnabled = true;
		
		foreach (Collider2D collider in GetComponentsInChildren<Collider2D>())
		{
			collider.enabled = true;
		}
		
		stringParticle.gameObject.SetActive(true);
			
		transform.localScale = Vector3.one;
		
		meshAlpha = 1;
		
		degreesAlive = 0;
		
		Vector3 euler = transform.eulerAngles;
		// Points the string outward from the origin. A position of (0, 5) gives 90 degrees.
		euler.z = Mathf.Atan2(transform.position.y, transform.position.x) * Mathf.Rad2Deg;
		transform.eulerAngles = euler;
		
		trailRenderer.time = 0;
		trailRenderer.enabled = false;
	}
	
	protected override void enterAlive()
	{
		base.enterAlive();
		
		trailRenderer.enabled = true;
		trailRenderer.time = initialTrailTime;
	}
	
	protected override void updateAlive()
	{
		base.updateAlive();

		float deltaDegrees = rotationSpeed * Time.deltaTime;	
		degreesAlive += deltaDegrees;
		
		// The sweep ends after a full turn. At the default speed of 1 degree per second this takes
		// 360 seconds.
		if (degreesAlive >= 360)
		{
			spawnState = SpawnState.Dying;
		}
		
		Vector3 euler = transform.eulerAngles;
		euler.z += deltaDegrees;
		transform.eulerAngles = euler;
	
	}
	
	//-------------------------------------------------------
	protected override void enterDying()
	{
		base.enterDying();
		
		
		foreach (Collider2D collider in GetComponentsInChildren<Collider2D>())
		{
			collider.enabled = false;
		}
		
		// The particle object is hidden only on a kill. A string that finishes its turn keeps its
		// particles while it fades.
		if (killed)
		{
			stringParticle.gameObject.SetActive(false);
		}
	}
	
	protected override void updateDying()
	{
		base.updateDying();
		
		meshAlpha = 1.0f - spawnStateCompletionRatio;
		// The string grows from 1 to maxDyingScale as it fades.
		float scale = Mathf.Lerp(1, maxDyingScale, spawnStateCompletionRatio);
		transform.localScale = new Vector3(scale, scale, 1);
		
		// The trail shortens in step with the fade and reaches zero at the end of dying.
		trailRenderer.time = (1 - spawnStateCompletionRatio) * initialTrailTime;
	}
	
	//-------------------------------------------------------
	protected override void enterDead()
	{
		base.enterDead();
		
		trailRenderer.time = 0;
		trailRenderer.enabled = false;
		
		meshAlpha = 0;
	}
	
	//-------------------------------------------------------
	
	bool ballsEnabled
	{
		// Write-only. It shows or hides every cached ball object.
		set
		{
			foreach (StringBall ball in balls)
			{
				ball.gameObject.SetActive(value);
			}
		}
	}
	
	//-------------------------------------------------------
	protected override void onKilledByPlayer()
	{
		base.onKilledByPlayer();
		
		// Hides the balls once the player kills the string. They come back on the next prespawn.
		ballsEnabled = false;
	}
}
