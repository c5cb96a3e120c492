/*
 * Drives a piece that drifts, charges at the cyclos and then brakes. A small state machine, ticked
 * from updateAlive, switches from Roaming to Accelerate when the cyclos comes within a range that
 * grows with cluster size. It then moves to Decelerate and back to Roaming after fixed durations.
 * FixedUpdate applies the current state's force plus a pull toward, or push from, the closest
 * peer, and tries to join it. The mesh's vertex red channel shows glow for clustering and
 * charging.
 */
using UnityEngine;

public class ParagonMoving : Paragon {

	public SoundFXType[] attackSound;

	private Mesh mesh;

	public enum MovementState {
		None = 0,
		Roaming,
		Accelerate,
		Decelerate,

		Max,
	};
	public MovementState _movementState;
	/// <summary>
	/// Runs the leave handler of the current state before the enter handler of the new one, then
	/// records the switch time; enterDecelerate depends on this order, since it reverses the force
	/// that enterAccelerate set.
	/// </summary>
	private MovementState movementState {
		get {
			return _movementState;
		} set {
			leaveMovementState(_movementState);
			enterMovementState(value);
			_movementState = value;
			lastMovementStateSwitch = Time.time;
		}
	}
	private float lastMovementStateSwitch;

	public float attractionForce = 0.5f;
	public float minimumInitialVelocity = 1f;
	public float maximumInitialVelocity = 1f;
	public float distanceToDetectCyclos = 5f;
	public float acceleration = 1f;
	public float accelerateDuration = 1f;
	public float deceleration = 1f;
	public float decelerateDuration = 1f;
	public float closestDistanceToStartRepulsiveForce = 0.4f;
	public float predictionSeconds = 1f;

	/// <summary>
	/// The range grows with cluster size as a geometric sum: with distanceToDetectCyclos 5 and
	/// three pieces, 5 + 3.5 + 2.45 = 10.95, capped at 20.
	/// </summary>
	protected float clusteredCyclosDetectionDistance {
		get {
			float d = 0f;
			float f = distanceToDetectCyclos;
			for(int i = 0; i < localGroup.Count; ++i) {
				d += f;
				f *= 0.7f;
			}
			return Mathf.Min(d, 20f);
		}
	}

	/// <summary>
	/// A random direction taken from a square, then normalised and scaled to a speed between the
	/// two velocity limits.
	/// </summary>
	private Vector3 randomVelocity {
		get {
			Vector3 v = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f);
			v = v.normalized;
			v *= Random.Range(minimumInitialVelocity, maximumInitialVelocity);
			return v;
		}
	}

	protected float timeSpentInCurrentMovementState {
		get {
			return Time.time - lastMovementStateSwitch;
		}
	}

	protected override void Awake() {
		base.Awake();
	}

	protected override void Start() {
		base.Start();
		
		MeshFilter f = GetComponent<MeshFilter>();
		if(f == null) {
			Debug.LogError("Paragon does not have a mesh");
		}
		mesh = f.mesh;
		mesh.MarkDynamic();

		rigidbody2D.velocity = Vector3.zero;
		movementState = MovementState.Roaming;
	}

	protected override void Update() {
		base.Update();

		updateGlow();
	}

	/// <summary>
	/// NaN compares unequal to every amount, so the first setGlowAmount call always writes the
	/// colours.
	/// </summary>
	private float lastGlowAmount = float.NaN;

	private void updateGlow() {

		// 0 when alone, 0.3 when clustered, and 1 while charging, which overrides the cluster
		// level.
		float amount = 0f;

		if(localGroup.Count > 1) {
			amount = 0.3f;
		}


		if(movementState == MovementState.Accelerate) {
			amount = 1f;
		}

		setGlowAmount(amount);
	}

	private void FixedUpdate() {

		if(spawnState != SpawnState.Alive) {
			return;
		}

		updateExplosions();

		tryToConnect();

		rigidbody2D.AddForce(forceToApply);


		if(closestParagon != null) {
			if(canReach(closestParagon)) {
				Debug.LogError("Should NEVER happen: " + name);
				Debug.Break();
			}
			Vector3 force = (closestParagon.transform.position - transform.position).normalized * attractionForce;
			// Closer than this threshold, the pull flips into a push that moves the two peers
			// apart.
			if(Vector3.Distance(closestParagon.transform.position, transform.position) <= closestDistanceToStartRepulsiveForce) {
				force = -force;
			}
			rigidbody2D.AddForce(force);
		}
	}






	private void enterMovementState(MovementState s) {
		switch(s) {
			case MovementState.Roaming: enterRoaming(); break;
			case MovementState.Accelerate: enterAccelerate(); break;
			case MovementState.Decelerate: enterDecelerate(); break;
		}
	}

	private void updateMovementState(MovementState s) {
		switch(s) {
			case MovementState.Roaming: updateRoaming(); break;
			case MovementState.Accelerate: updateAccelerate(); break;
			case MovementState.Decelerate: updateDecelerate(); break;
		}
	}

	private void leaveMovementState(MovementState s) {
		switch(s) {
			case MovementState.Roaming: leaveRoaming(); break;
			case MovementState.Accelerate: leaveAccelerate(); break;
			case MovementState.Decelerate: leaveDecelerate(); break;
		}
	}


	private void enterRoaming() {

	}

	private void setGlowAmount(float amount) {
		if(amount == lastGlowAmount) {
			return;
		}
		Color[] col = mesh.colors;
		for(int i = 0; i < col.Length; ++i) {
			col[i].r = amount;
		}
		mesh.colors = col;
		lastGlowAmount = amount;
	}

	private void updateRoaming() {
		if(cyclos != null && Vector2.Distance(cyclos.transform.position, transform.position) < clusteredCyclosDetectionDistance) {
			movementState = MovementState.Accelerate;
		}
	}

	private void leaveRoaming() {

	}

	private Vector3 forceToApply = Vector3.zero;

	/// <summary>
	/// Aims at where the cyclos is predicted to be after predictionSeconds, flattened to the plane;
	/// with no cyclos the charge force stays zero.
	/// </summary>
	private void enterAccelerate() {
		playRandomSoundFX(attackSound);
		forceToApply = Vector3.zero;
		if(cyclos != null) {
			Vector3 position = cyclos.futurePosition(predictionSeconds);
			forceToApply = position - transform.position;
			forceToApply.z = 0f;
			forceToApply = forceToApply.normalized * acceleration;
		}
	}

	private void updateAccelerate() {
		if(timeSpentInCurrentMovementState > accelerateDuration) {
			movementState = MovementState.Decelerate;
		}
	}

	private void leaveAccelerate() {
	}


	/// <summary>
	/// Reverses the direction of the charge force, which forceToApply still holds.
	/// </summary>
	private void enterDecelerate() {
		forceToApply = forceToApply.normalized;
		forceToApply = -forceToApply * deceleration;
	}

	private void updateDecelerate() {
		if(timeSpentInCurrentMovementState > decelerateDuration) {
			movementState = MovementState.Roaming;
		}
	}

	private void leaveDecelerate() {
		forceToApply = Vector3.zero;
	}


	protected override void enterAlive() {
		base.enterAlive();
		rigidbody2D.velocity = randomVelocity;
	}
	protected override void updateAlive() {
		base.updateAlive();
		updateMovementState(_movementState);
	}
}
