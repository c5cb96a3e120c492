/*
 * Drives a reactor through its spawn states: it grows, glows and speeds up its spin while its
 * score value, sound pitch and size rise over its alive time. A shockwave trigger sends it to
 * PreDying, where the glow climbs to full. On Dying it either plays a death effect when killed or
 * posts an explosion event and a game event. Glow, audio and rotation are set per state and then
 * applied every frame in Update.
 */
using UnityEngine;

public class Reactor : Spawnable
{
	public int scorePointsAtBirth = 50;
	public float occupyRadius = 0.5f;
	public float reactorWeaponExplosiveMagnitude = 100.0f;
	public float reactorWeaponExplosionDuration = 3.0f;
	public int scoreQuantization = 10;
	public SoundFXType [] explosionSound;
	public float fadeInDuration;
	public float startPitch = 1.0f;
	public float endPitch = 3.0f;
	public float minGlowFrequency = 10.0f;
	public float maxGlowFrequency = 200.0f;
	public float minRotationSpeed;
	public float maxRotationSpeed = 300.0f;
	AudioSource audioSource;
	float spawnSize = 0.25f;
	float rotationSpeed;
	
	//-------------------------------------------------------
	public override MechanicType type
	{
		get
		{
			return MechanicType.Reactor;
		}
	}
	
	//-------------------------------------------------------
	const float SHOCKWAVE_RADIUS = 6.552f;
	int _currentScorePoints;
	public override int currentScorePoints
	{
		get
		{
			return _currentScorePoints;
		}
	}
	
	//-------------------------------------------------------
	protected override void OnEnable()
	{
		base.OnEnable();
		// Zeroed on enable so a reused reactor does not appear at its old size before
		// enterPrespawn runs.
		scale = 0;
	}
	
	protected override void Start ()
	{
		base.Start();
		
		audioSource = GetComponentInChildren<AudioSource>();
		
		if (audioSource == null)
		{
			Debug.LogError("Failed to find audio source");
		}
		
		scale = 0;
	}
	
	float glowAmount;
	/// <summary>
	/// The local glowAmount shadows the field. The field keeps the last pulse value so
	/// updatePreDying can blend from it toward 1.
	/// </summary>
	protected override void Update ()
	{
		// The fifth power keeps the pulse slow for most of the lifetime and sharpens it at the
		// end. For example, a ratio of 0.5 gives 10 + 190 × 0.03125 ≈ 15.9.
		float glowFrequency = Mathf.Lerp(minGlowFrequency, maxGlowFrequency, Mathf.Pow(totalCompletionRatio, 5.0f));
		float glowAmount = (Mathf.Cos(totalCompletionRatio * glowFrequency) * 0.5f) + 0.5f;
		this.glowAmount = glowAmount;
		renderer.material.SetFloat("_GlowAmount", glowAmount);
		base.Update();
		
		// Marks four points around the reactor, each occupyRadius away, instead of only its
		// centre.
		occupyAwareness(transform.position + Vector3.up * occupyRadius, 1);
		occupyAwareness(transform.position - Vector3.up * occupyRadius, 1);
		occupyAwareness(transform.position + Vector3.right * occupyRadius, 1);
		occupyAwareness(transform.position - Vector3.right * occupyRadius, 1);
		
		transform.rotation *= Quaternion.Euler(0,0, rotationSpeed * Time.deltaTime);
	}
	
	//-------------------------------------------------------
	protected override void enterPrespawn()
	{
		base.enterPrespawn();
		
		_currentScorePoints = scorePointsAtBirth;
		
		rotationSpeed = minRotationSpeed;
		
		// Collider and scale are cleared here and restored in enterAlive, so the reactor cannot be
		// hit while it is appearing.
		playSpecialFX(SpecialFXType.PreSpawn);
		
		glowAmount = 0;
		renderer.material.SetFloat("_GlowAmount", glowAmount);
		
		collider2D.enabled = false;
		scale = 0;
	}
	
	protected override void updatePrespawn()
	{
		base.updatePrespawn();
		
		// Grows from 0 to spawnSize as the prespawn state completes.
		scale = spawnSize * spawnStateCompletionRatio;
	}
	
	protected override void enterSpawn()
	{
		base.enterSpawn();
		
		scale = spawnSize;
	}
	
	protected override void updateSpawn()
	{
		base.updateSpawn();
	}
	
	//-------------------------------------------------------
	protected override void enterAlive()
	{
		base.enterAlive();
		
		collider2D.enabled = true;
		
		scale = spawnSize;
		
		// Volume starts at zero and is faded in by updateAlive over fadeInDuration.
		audioSource.volume = 0.0f;
		
		audioSource.pitch = startPitch;
		audioSource.Play();
	}
	
	protected override void updateAlive()
	{
		base.updateAlive();
		
		// The +0.5 rounds the interpolated value to the nearest integer. With birth 50 and
		// scorePoints 200, a ratio of 0.25 gives 50 + 150 × 0.125 = 68.75, which becomes 69.
		_currentScorePoints = (int)(Mathf.Lerp(scorePointsAtBirth, scorePoints, Mathf.Pow(spawnStateCompletionRatio, 1.5f)) + 0.5f);
		
		// Integer division truncates to a multiple of scoreQuantization: 69 / 10 × 10 = 60.
		_currentScorePoints = _currentScorePoints / scoreQuantization * scoreQuantization;
		
		// Keeps at least one quantum of points, so a value that rounds down to 0 still pays
		// scoreQuantization.
		_currentScorePoints = Mathf.Max(_currentScorePoints, scoreQuantization);
		
		float fadeInRatio = Mathf.SmoothStep(0,1, Mathf.Clamp01(timeInCurrentState / fadeInDuration));
	
		audioSource.volume = sfxVolume * fadeInRatio;
		// The fourth power holds the pitch near startPitch until late in the alive time and then
		// ramps it toward endPitch.
		audioSource.pitch = Mathf.Lerp(startPitch, endPitch, Mathf.Pow(spawnStateCompletionRatio, 4.0f));
		
		// Mutes the hum when the game is paused or nearly paused, overriding the fade-in volume
		// for that frame.
		if (Time.timeScale < 0.1f)
		{
			audioSource.volume = 0.0f;
		}
		
		// Continues growth from spawnSize up to 1 across the alive state.
		scale = spawnSize + (1 - spawnSize) * spawnStateCompletionRatio;
		
		rotationSpeed = Mathf.Lerp(minRotationSpeed, maxRotationSpeed, Mathf.Pow(spawnStateCompletionRatio, 2.0f));
	}
	
	protected override void leaveAlive()
	{
		base.leaveAlive();
	
		collider2D.enabled = false;
		
		// Keeps the spin at its maximum after leaving Alive, since updateAlive no longer drives
		// it.
		rotationSpeed = maxRotationSpeed;
	}
	
	//-------------------------------------------------------
	protected override void updatePreDying()
	{
		base.updatePreDying();
		
		// Blends from the last pulse value toward full glow as PreDying completes.
		glowAmount = Mathf.Lerp(glowAmount, 1, spawnStateCompletionRatio);
		renderer.material.SetFloat("_GlowAmount", glowAmount);
	}
	
	//-------------------------------------------------------
	protected override void enterDying()
	{
		base.enterDying();
		
		audioSource.Stop();
		
		renderer.material.SetFloat("_GlowAmount", 1);
		
		// Killed reactors only play the death effect. Unkilled ones explode unless fakeDeath is
		// set, in which case neither happens.
		if (killed)
		{
			playSpecialFX(SpecialFXType.ReactorDeath);
		}
		else if (! fakeDeath)
		{
			doExplode();
		}
	}

	void doExplode()
	{
		// The explosion event carries position, magnitude, duration and start time, so its
		// receivers can work out its effect over time.
		CEExplosion explosion = new CEExplosion();
		explosion.position = transform.position;
		explosion.magnitude = reactorWeaponExplosiveMagnitude;
		explosion.duration = reactorWeaponExplosionDuration;
		explosion.startTime = Time.time;
		postEvent(explosion);
		
		// Posted after the explosion so listeners learn that a reactor exploded on its own.
		postEvent(new CEGameEvent(CEGameEvent.Type.ReactorExploded, gameObject));
		
		playSpecialFX(SpecialFXType.Explosion);
		
		playRandomSoundFX(explosionSound);
	}

	protected override void updateDying()
	{
		base.updateDying();
		
		scale = 0.0f;
	}
	
	//-------------------------------------------------------
	protected override void enterDead()
	{
		base.enterDead();
	}
	
	//-------------------------------------------------------
	protected override void onKilled()
	{
		// Shows the current points as text in the collection effect.
		if (_currentScorePoints > 0)
		{
			playSpecialFX(SpecialFXType.PointsCollected, "" + _currentScorePoints);
		}
	}
	
	//-------------------------------------------------------
	void OnTriggerEnter2D(Collider2D other)
	{
		// Only a live, active reactor reacts to a shockwave. Hits during spawn or dying are
		// ignored, so the death sequence does not restart.
		if (other.GetComponent<Shockwave>() != null)
		{
			if (gameObject.activeSelf == false) {return;}			
			if (spawnState != SpawnState.Alive) {return;}
			
			spawnState = SpawnState.PreDying;
		}
	}
}
