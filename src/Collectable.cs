/*
 * Moves a collectable item that fades in while prespawning and, once alive, drifts at a random
 * speed towards a random point in the level bounds or an overridden target. When the Cyclos is
 * alive and within pickUpRadius (scaled by pickupRadiusExtend while its weapon is on), the item
 * stops drifting and homes in on it. Inside closestDistance it is marked collected and sent to
 * Dying, where the collection events, sound and label effect fire. Subclasses set the mechanic
 * type and extend onPicked and onCollected.
 */
using UnityEngine;

public class Collectable : Spawnable
{
	public SoundFXType[] collectSound;
	
	/// <summary>
	/// Used as a range: each drift speed is drawn between x and y.
	/// </summary>
	public Vector2 travelSpeed = new Vector2(10.0f, 10.0f);
	public float pickUpRadius = 2.0f;
	
	public bool useFeedback = false;
	public float followSpeed = 10.0f;
	public float closestDistance = 0.2f;
	
	public string pickupLabel = string.Empty;
	public float clusterRandomizationPercent = 1.0f; // 100% is full randomization.
	
	private bool picked;
	private bool collected;
	private Vector3 travelVelocity;
	
	private ParticleSystem particle;
	
	#region Overrided Properties
	/// <summary>
	/// Subclasses provide the real type; this getter logs an error, pauses the editor and returns
	/// Max.
	/// </summary>
	public override MechanicType type {
		get {
			Debug.LogError("Unimplemented");
			Debug.Break();
			return MechanicType.Max;
		}
	}
	#endregion
	
	#region Overrided Methods
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
		particle = GetComponentInChildren<ParticleSystem>();
	}
	
	protected override void Update()
	{
		base.Update();
	}
	#endregion
	
	#region Overrided Methods - Spawn State
	protected override void enterPrespawn()
	{
		base.enterPrespawn();
		
		picked = false;
		collected = false;
		alpha = 0.0f;
		randomizeVelocity();
	}
	
	private void randomizeVelocity()
	{
		Vector3 randomPosition = Vector3.zero;
		if (levelBounds != null && levelBounds.valid) {
			randomPosition = levelBounds.getRandomPosition(2.0f);
		}
		// An overridden target replaces the random point, and z is flattened so the drift stays in
		// the 2D plane.
		if (overrideTarget)
			randomPosition = overridenTarget;
		
		randomPosition.z = 0.0f;
		travelVelocity = randomPosition - transform.position;
		// Only the direction is kept; if the target equals the current position, the velocity
		// stays zero.
		travelVelocity.Normalize();
		travelVelocity *= Random.Range(travelSpeed.x, travelSpeed.y);
	}
	
	protected override void updatePrespawn()
	{
		base.updatePrespawn();
		
		// Fades in linearly with prespawn progress; enterSpawn then sets full alpha.
		alpha = spawnStateCompletionRatio;
	}
	
	protected override void enterSpawn()
	{
		base.enterSpawn();
		
		alpha = 1.0f;
	}
	
	private Vector3 followVelocity
	{
		get {
			Vector3 cyclosPosition = cyclos.transform.position;
			Vector3 currentPosition = transform.position;
			Vector3 direction = cyclosPosition - currentPosition;
			direction = direction.normalized;
			return followSpeed * direction;
		}
	}
	
	private float getAlpha(float distance)
	{
		// Alpha shrinks as the item nears the Cyclos. With closestDistance 0.2 and pickUpRadius 2,
		// a distance of 1.1 gives 0.9/1.8 = 0.5, and anything inside 0.2 is invisible.
		float alpha = (distance - closestDistance) / (pickUpRadius - closestDistance);
		alpha = Mathf.Clamp(alpha, 0.0f, 1.0f);
		return alpha;
	}
	
	protected override void enterAlive() {
		base.enterAlive();
		
		if (particle != null)
			particle.enableEmission = true;
	}
	
	protected override void updateAlive()
	{
		base.updateAlive();
		
		if(cyclos == null)
			return;

		if (picked) {
			// With feedback, each frame closes a fixed fraction of the remaining gap (followSpeed
			// 10 at 0.016 s is 16%) and keeps z. Otherwise the item moves at a constant
			// followSpeed towards the Cyclos.
			if (useFeedback) {
				Vector2 current = transform.position;
				Vector2 target = cyclos.transform.position;
				
				current = Vector2.Lerp(current, target, followSpeed * Time.smoothDeltaTime);
				transform.position = new Vector3(current.x, current.y, transform.position.z);
			} else {
				transform.position = transform.position + Time.smoothDeltaTime * followVelocity;
			}
		} else {
			transform.position = transform.position + Time.smoothDeltaTime * travelVelocity;
		}
		
		float currentDistance = Vector2.Distance(cyclos.transform.position, transform.position);
		alpha = getAlpha(currentDistance);
		
		// Collection is tested before pickup, and the early return keeps a dying item from being
		// picked in the same frame.
		bool mayBeCollected = picked && currentDistance < closestDistance;
		if (mayBeCollected) {
			collected = true;
			
			spawnState = SpawnState.Dying;
			return;
		}
		
		// checkPickup also runs for items already picked, so onPicked is called on each frame
		// spent inside the radius.
		if (cyclos.spawnState == Spawnable.SpawnState.Alive)
			checkPickup(currentDistance);
	}
	
	private void checkPickup(float distance)
	{
		float radius = pickUpRadius;
		if (cyclos.isWeaponEnabled) {
			radius = pickUpRadius * cyclos.pickupRadiusExtend;
		}
		
		bool cyclosCanPickUp = distance <= radius;
		if (cyclosCanPickUp) {
			picked = true;
			onPicked();
		}
	}
	
	protected override void enterDying() {
		base.enterDying();
		
		if (particle != null)
			particle.enableEmission = false;
		
		// Only an item that reached the Cyclos fires its collection; other deaths skip it.
		if (collected)
			onCollected();
	}
	
	protected override void createCluster(Mechanic leader)
	{
		base.createCluster(leader);
		Collectable collectableLeader = (Collectable)leader;

		// The percentage becomes a 0 to 1 factor. At the default 1.0 the result is 99% of the
		// leader's velocity and 1% of this item's own, so the cluster moves together.
		travelVelocity = Vector3.Lerp(collectableLeader.travelVelocity, travelVelocity, clusterRandomizationPercent/100.0f);
	}
	
	protected override void onOverrideTarget()
	{
		base.onOverrideTarget();
		randomizeVelocity();
	}
	
	protected virtual void onPicked()
	{
		// Zeroing the drift means an item released by onCyclosJustDied stays where it was.
		travelVelocity = Vector3.zero;
	}
	
	protected virtual void onCollected()
	{
		postEvent(new CEGameEvent(CEGameEvent.Type.CyclosCollected, gameObject, type));

		playRandomSoundFX(collectSound);
		
		if (pickupLabel != string.Empty)
		{
			playSpecialFX(SpecialFXType.PointsCollected, pickupLabel);
		}
		
		// Reports this collectable as killed after the collection event.
		postEvent(new CESpawnable(CESpawnable.Type.Killed, this, false));
	}
	
	protected override void onCyclosJustDied(GameObject responsibleObject, MechanicType responsibleMechanicType)
	{
		picked = false;
	}
}
#endregion
