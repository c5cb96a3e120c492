/*
 * Runs a rotating hazard, made of a body and child Spike colliders, through its spawn states. It
 * appears with a particle effect, scales up on an eased curve, and only arms its colliders once
 * alive. Touching the Cyclos disables them and kills it. On a real death it reports the player
 * kill and sets off a blast with sound, an effect and a DetonatorBlast event, then grows while
 * fading out.
 */
using UnityEngine;

public class Detonator : Spawnable
{
	public SoundFXType[] blastSound;
	public float rotationSpeed = 1.0f;
	public float scaleSpeed = 1.0f;
	
	private ParticleSystem detonatorParticle;
	
	private Spike[] spikes;
	
	#region Overrided Properties
	public override MechanicType type {
		get {
			return MechanicType.Detonator;
		}
	}	
	#endregion
	
	#region Overrided Methods
	protected override void Awake() {
		base.Awake();
	}
	
	protected override void Start() {
		base.Start();
	}
	
	protected override void Update() {
		base.Update();
		// Reserves awareness at the body with 3 and at each spike with 2 every frame. spikes stays
		// null until the first prespawn, which is the case the error log reports.
		occupyAwareness(transform.position, 3);
		if(spikes != null) {
			foreach(Spike s in spikes) {
				occupyAwareness(s.transform.position, 2);
			}
		} else {
			Debug.LogError("NULL");
		}
		Vector3 eulerAngles = transform.eulerAngles;
		// rotationSpeed is in degrees per second around z.
		eulerAngles.z += rotationSpeed * Time.smoothDeltaTime;
		transform.eulerAngles = eulerAngles;
	}
	#endregion
	
	#region Overrided Methods - SpawnState
	protected override void enterPrespawn() {
		base.enterPrespawn();
		
		if (detonatorParticle == null)
			detonatorParticle = GetComponent<ParticleSystem>();
		
		// Cached on the first prespawn and reused afterwards.
		if (spikes == null)
			spikes = GetComponentsInChildren<Spike>();
		
		// Body and spikes stay harmless until enterAlive.
		collider2D.enabled = false;
		
		foreach (Spike spike in spikes)
			spike.collider2D.enabled = false;
		
		detonatorParticle.Play();
		scale = 0.0f;
		playSpecialFX(SpecialFXType.DetonatorPrespawn);
		alpha = 1.0f;
	}
	
	protected override void enterSpawn() {
		base.enterSpawn();
		scale = 0.0f;
	}
	
	protected override void updateSpawn() {
		base.updateSpawn();
		// Eases out: at half the spawn time the scale is sin(0.25π), about 0.71.
		scale = Mathf.Sin(spawnStateCompletionRatio * Mathf.PI * 0.5f);
	}
	
	protected override void leaveSpawn() {
		base.leaveSpawn();
		scale = 1.0f;
	}
	
	protected override void enterAlive() {
		base.enterAlive();
		
		collider2D.enabled = true;
		
		foreach (Spike spike in spikes)
			spike.collider2D.enabled = true;
	}
	
	protected override void enterDying() {
		base.enterDying();
		
		// A fake death skips the player kill and the blast, but still disables colliders and
		// particles.
		if (!fakeDeath) {
			onKilledByPlayer();
			doBlast();
		}
		
		collider2D.enabled = false;
		
		foreach (Spike spike in spikes)
			spike.collider2D.enabled = false;
		
		detonatorParticle.Clear();
		detonatorParticle.Stop();
	}
	
	void doBlast()
	{
		playRandomSoundFX(blastSound);
		playSpecialFX(SpecialFXType.Blast);
		postEvent(new CEGameEvent(CEGameEvent.Type.DetonatorBlast));
	}
	
	protected override void updateDying() {
		base.updateDying();
		scale += scaleSpeed * Time.smoothDeltaTime;
		// Scale keeps growing at scaleSpeed per second from 1, while alpha falls to 0 by the end
		// of the dying period.
		alpha = 1.0f - Mathf.Sin(spawnStateCompletionRatio * Mathf.PI * 0.5f);
	}
	#endregion
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Cyclos") {
			// Colliders are turned off before kill so no further contacts register from this
			// detonator.
			collider2D.enabled = false;
		
			foreach (Spike spike in spikes)
				spike.collider2D.enabled = false;
			
			kill();
		}
	}

	#region Message Callback Methods
	protected override void onKilled()
	{
		base.onKilled();
	}
	
	protected override void onFakeDeath()
	{
		playSpecialFX(SpecialFXType.DetonatorPrespawn);
	}
	#endregion
}
