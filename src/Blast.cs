/*
 * Plays an expanding shock wave that, each time the object is enabled, grows from minScale to
 * maxScale over explosionDuration and fades its child EffectRotator disks out after fadeOutDelay.
 * While it grows, its trigger collider is on, so spawnables touching it and any alive Spiral
 * within its scaled radius get hitByBlast and a BlastedSpawnable event. After explosionDuration
 * the collider is switched off and both kinds of hit stop.
 */
using UnityEngine;

public class Blast : GameEntity
{
	public float explosionDuration = 0.5f;
	public float minScale = 1.0f;
	public float maxScale = 3.0f;
	public float fadeOutDuration = 0.5f;
	public float fadeOutDelay;
	
	public float secondsAlive;
	
	private EffectRotator[] disks;
	
	/// <summary>
	/// Write-only: pushes the same alpha to every cached disk, and does nothing before OnEnable has
	/// filled the cache.
	/// </summary>
	private float alpha
	{
		set
		{
			if (disks == null)
				return;
			foreach (EffectRotator disk in disks)
			{
				disk.alpha = value;	
			}
		}
	}

	private int spiralLayer;
	
	#region Overrided Methods
	protected override void OnEnable() {
		base.OnEnable();
		
		if (disks == null)
			disks = GetComponentsInChildren<EffectRotator>();
		
		enterExplosion();
	}
	
	protected override void Awake() {
		base.Awake();
	}
	
	protected override void Start() {
		base.Start();
		
		// Stores a bit mask rather than a layer index, because Physics2D.OverlapCircle filters by
		// mask.
		spiralLayer = 1<<LayerMask.NameToLayer("Spiral");
	}
	
	void Update () {
		// Smoothed frame time drives both growth and fade, so the two stay in step.
		secondsAlive += Time.smoothDeltaTime;
		updateExplosion();
		updateFadeOut();
		
		if (collider2D.enabled)
			checkForSpiral();
	}
	#endregion
	
	/// <summary>
	/// Checks if there is a spiral near the blast and kills it
	/// </summary>
	private void checkForSpiral()
	{
		// The circle collider's radius is in local units, so it is multiplied by the x scale to
		// match the blast's current world size. Only one overlapping collider is returned.
		Collider2D col = Physics2D.OverlapCircle(transform.position, GetComponent<CircleCollider2D>().radius*transform.localScale.x, spiralLayer);
		
		// Spiral colliders sit on a child, so the Spiral component is looked up on the parent.
		if(col != null && col.transform.parent != null) {
			Spiral sp =  col.transform.parent.GetComponent<Spiral>();
			
			if(sp != null && sp.spawnState == Spawnable.SpawnState.Alive) {
				postEvent(new CEGameEvent(CEGameEvent.Type.BlastedSpawnable, sp.gameObject));
				sp.hitByBlast();
			}
		}
	}
	
	/// <summary>
	/// Handles entering a blast explosion. 
	/// </summary>
	void enterExplosion()
	{
		collider2D.enabled = true;
		secondsAlive = 0.0f;
		// This scale only holds until the first Update, which sets it to at least minScale.
		transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
		alpha = 1.0f;
	}
	
	/// <summary>
	/// Updates an explosion.
	/// </summary>
	void updateExplosion()
	{
		// With explosionDuration 0.5 and 0.25 seconds alive, the ratio is 0.5, sin(0.25π) is about
		// 0.71, and the scale is Lerp(1, 3, 0.71), about 2.41. The sine makes growth fastest at
		// the start.
		float explosionCompletionRatio = Mathf.Clamp(secondsAlive/explosionDuration, 0.0f, 1.0f);
		float currentScale = Mathf.Sin(explosionCompletionRatio * Mathf.PI * 0.5f);
		currentScale = Mathf.Lerp(minScale, maxScale, currentScale);
		transform.localScale = new Vector3(currentScale, currentScale, 1.0f);
		
		if (secondsAlive >= explosionDuration)
			leaveExplosion();
	}
	
	/// <summary>
	/// Handles leaving a blast explosion.
	/// </summary>
	void leaveExplosion()
	{
		collider2D.enabled = false;
	}
	
	/// <summary>
	/// Updates the blast's fade out sequence.
	/// </summary>
	void updateFadeOut()
	{
		// With the default values the fade starts at once: at 0.25 seconds alpha is 1 - 0.25/0.5 =
		// 0.5, and it reaches 0 when growth ends.
		float fadeOutRatio = Mathf.Clamp((secondsAlive - fadeOutDelay)/fadeOutDuration, 0.0f, 1.0f);
		alpha = 1.0f - fadeOutRatio;
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		Spawnable spawnable = other.GetComponent<Spawnable>();
		
		// A spawnable is accepted on the touched object itself or on its direct parent; anything
		// else is ignored.
		if (spawnable == null) {
			if (other.transform.parent == null) {
				return;	
			} else {
				spawnable = other.transform.parent.GetComponent<Spawnable>();
				
				if (spawnable == null)
					return;
			}
		}
					
		// Only spawnables that allow it are hit, and unlike the spiral path the spawn state is not
		// checked here.
		if (spawnable.canBeHitByBlast) {
			postEvent(new CEGameEvent(CEGameEvent.Type.BlastedSpawnable, spawnable.gameObject));
			spawnable.hitByBlast();
		}
	}
}
