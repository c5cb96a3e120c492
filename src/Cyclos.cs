/*
 * Moves the player's object around a circle centred on `center` at a speed set by hertz. A tap
 * mirrors the centre through the current position and negates hertz, so motion continues on a
 * touching circle. Update does the per-frame work: boundary correction, point payout, the weapon
 * damage window, the deathless timer and the immunity visuals. FixedUpdate applies the circular
 * motion; while Alive it is throttled by a counter that Update refills. Spawn-state hooks grow the
 * radius and trail on spawn, toggle spawn immunity and reset after death, while trigger callbacks
 * route contacts by layer to death, kills, scoring or wall bounces.
 */
using UnityEngine;

public class Cyclos : Spawnable {
	public SoundFXType[] hitWallSound, tapSound, weaponSound, deathlessWarningSound;
	[Tooltip("Kanei ayto pou leei :)")]
	public bool immortal;
	public bool immuneDuringSpawn;
	public ParticleSystem headParticle;
	public bool allowSpawnsNearCyclos;

	// internal
	CEGameState gameState;

	float trailDuration;
	bool dieWhenPossible;

	public float deathlessWarningRPM = 60.0f;
	/// <summary>
	/// Restarts the deathless countdown at its full length; updateAlive drains it, and while it is
	/// above zero the object is immune.
	/// </summary>
	public void setDeathless () { deathlessSecondsRemaining = deathlessSeconds; }
	float deathlessSecondsRemaining;
	bool deathless => deathlessSecondsRemaining > 0.0f;

	/// <summary>
	/// `center` is the pivot of the current circle and `radius` the distance kept from it;
	/// futurePosition rebuilds every step from these two values.
	/// </summary>
	Vector3 center; public Vector3 cyclosCenter => center;
	float radius; public float cyclosRadius => radius;
	/// <summary>
	/// Takes its sign from hertz through angularVelocity, so a negative value means clockwise
	/// travel.
	/// </summary>
	float linearVelocity => angularVelocity * radius;
	/// <summary>
	/// Setting hertz also recomputes angularVelocity, so writing _hertz directly leaves the motion
	/// unchanged. Example: 0.6 Hz gives 2π·0.6 ≈ 3.77 rad/s, and negating it flips the turning
	/// direction.
	/// </summary>
	public float _hertz; float hertz { get => _hertz; set { _hertz = value; angularVelocity = 2.0f * Mathf.PI * _hertz; } }
	/// <summary>
	/// Tangent velocity: the vector from centre to position, rotated 90 degrees counterclockwise
	/// and scaled by the signed linear speed, so a negative hertz points it the other way.
	/// </summary>
	Vector3 linearVelocityV { get {
		Vector3 relative = transform.position - center;
		relative = Quaternion.Euler(0.0f, 0.0f, 90.0f) * relative;
		return relative.normalized * linearVelocity;
	}}
	float lastSwitchTime;
	/// <summary>
	/// Fraction of a full circle travelled since the last switch or bounce. Example: 0.6 Hz for
	/// 1.25 s gives 0.75, or 270 degrees; checkCycling compares this value times 360 with
	/// weaponDegrees.
	/// </summary>
	float circleRatio => (Time.time - lastSwitchTime) * Mathf.Abs(hertz);
	/// <summary>
	/// Seconds per revolution; a zero hertz gives float infinity rather than an exception.
	/// </summary>
	public float period => Mathf.Abs(1.0f / hertz);
	/// <summary>
	/// Set by every tap switch and cleared only when fire actually goes off.
	/// </summary>
	bool weaponArmed;
	[Tooltip("Ayto edw leei se poses moires kleinei o kyklos kai pyrodoteitai to oplo toy.")]
	public float weaponDegrees = 360.0f;
	public float cyclosWeaponExplosiveMagnitude = 50.0f;
	public float cyclosWeaponExplosionDuration = 0.1f;
	public float cyclosWeaponDuration = 0.5f;
	public float normalRadius = 1.25f;
	/// <summary>
	/// Replaced in Start by the inspector hertz, and restored at each spawn after switches and
	/// bounces have left it possibly negative.
	/// </summary>
	float NORMAL_HERTZ = 0.6f;
	public float cyclosWeaponRadius = 1.25f;
	public float pointAccumulationLag = 0.5f;
	public bool isWeaponEnabled => cyclosWeaponEnabled;
	bool cyclosWeaponEnabled;
	/// <summary>
	/// The weapon window's timer and centre are captured at fire time, so the damage circle stays
	/// where the loop closed while the object keeps moving.
	/// </summary>
	float cyclosWeaponSecondsRemaining;
	Vector3 cyclosWeaponCenter;

	float NORMAL_SCALE = 1.0f;

	public float deathlessSeconds = 5.0f;
	float _glowAmount;
	float _activatedGlowAmount;
	/// <summary>
	/// The value is always stored, but the global shader value is pushed only when it differs from
	/// the last pushed one by more than 0.01, which skips tiny steps during fades.
	/// </summary>
	float glowAmount { get => _glowAmount; set { _glowAmount = value; if(Mathf.Abs(_activatedGlowAmount - _glowAmount) > 0.01f) { Shader.SetGlobalFloat("_CyclosGlowAmount", _glowAmount); _activatedGlowAmount = _glowAmount; } } }
	[Tooltip("Oso megalytero ayto, toso pio entono 8a einai to immune glow")]
	public float immuneGlowAmount = 1.0f;
	[Tooltip("Oso megalytero ayto, toso pio grhgora svhnei to immune glow")]
	public float glowFadeSpeed = 1.0f;
	CircleCollider2D circleCollider;
	bool hasStarted;
	bool immuneByWeapon => cyclosWeaponEnabled;
	bool immuneByDeathless => deathless;
	bool immuneByImmortality => immortal;
	/// <summary>
	/// Spawn immunity counts only when immuneDuringSpawn is set; the weapon window, deathless time
	/// and the immortal flag always count.
	/// </summary>
	bool immune {
		get {
			if (immuneDuringSpawn == false)
				return (immuneByWeapon || immuneByDeathless || immuneByImmortality);
			return immuneBySpawn || immuneByWeapon || immuneByDeathless || immuneByImmortality;
		}
	}
	/// <summary>
	/// Overwritten in Start with the collider's real radius, and restored whenever immunity ends.
	/// </summary>
	float originalColliderRadius = 0.1f;
	public float immuneColliderRadius = 0.4f;
	bool immuneBySpawn;
	ParticleSystem immuneParticle;

	/// <summary>
	/// Points are held rather than scored at once. Each call restarts the lag, so a burst pays out
	/// as one sum after pointAccumulationLag seconds pass with no new points.
	/// </summary>
	public void accumulatePoints (int points) {
		accumulatedPoints += points;
		lastPointAccumulationTime = Time.time;
	}

	public void OnDrawGizmos () {
		Gizmos.DrawLine(transform.position, transform.position + linearVelocityV);
	}

	protected override void Start () {
		base.Start();

		// initialization
		GameObject pauseButtonGo = GameObject.Find("pauseButton");
		if (pauseButtonGo == null) Debug.LogError("Failed to find pauseButton gameObject!");
		else pauseButton = pauseButtonGo.GetComponent<RectTransform>();
		if (pauseButton == null) Debug.LogError("Object pauseButton does NOT have a RectTransform component!");
		boundaryLayerIndex = LayerMask.NameToLayer("Boundary");
		registerEventListeners();
		
		circleCollider = GetComponent<CircleCollider2D>();
		if (circleCollider == null) {
			Debug.LogError("Failed to find circle collider!");
			Debug.Break();
		}
		originalColliderRadius = circleCollider.radius;
		hasStarted = true;
		// Captures the inspector hertz so that enterSpawn can restore the normal speed and
		// direction.
		NORMAL_HERTZ = hertz;
		canBeHitByBlast = false;
		NORMAL_SCALE = scale;
		// Puts the centre one radius to the right, so the object starts at the circle's leftmost
		// point; with a zero radius the centre equals the position.
		center = transform.position + new Vector3(radius, 0.0f, 0.0f);
		lastSwitchTime = Time.time;
		// The trail length in seconds doubles as the dying duration, so the death shrink lasts as
		// long as the trail takes to fade.
		trailDuration = dyingDuration = GetComponent<TrailRenderer>().time;

		broadcastData();

		glowAmount = 0.0f;
		Shader.SetGlobalFloat("_CyclosGlowAmount", 0.0f);

		immuneParticle = transform.Find("CyclosImmuneParticle").GetComponent<ParticleSystem>();
		immuneParticle.enableEmission = false;
	}

	void registerEventListeners () {
		registerEventListener(typeof(CETutorial), new Messenger.EventListener(tutorialEventListener), true);
		registerEventListener(typeof(CEGameState), new Messenger.EventListener(gameStateEventListener), true);
	}

	void tutorialEventListener (ConvexEvent e) {
		CETutorial tutorialEvent = e as CETutorial;
		switch(tutorialEvent.type) {
			case CETutorial.Type.DisableInput: onTutorialDisableInput(); break;
			case CETutorial.Type.EnableInput: onTutorialEnableInput(); break;
			case CETutorial.Type.DisableCyclosWeapon: onTutorialDisabledCyclosWeapon(); break;
			case CETutorial.Type.EnableCyclosWeapon: onTutorialEnabledCyclosWeapon(); break;
		}
	}

	void gameStateEventListener (ConvexEvent e) {
		gameState = e as CEGameState;
	}

	bool tutorialDisabledInput;
	void onTutorialDisableInput () { tutorialDisabledInput = true; }
	void onTutorialEnableInput () { tutorialDisabledInput = false; }
	bool tutorialDisabledCyclosWeapon;
	void onTutorialDisabledCyclosWeapon () { tutorialDisabledCyclosWeapon = true; }
	void onTutorialEnabledCyclosWeapon () { tutorialDisabledCyclosWeapon = false; }

	/// <summary>
	/// Eases the centre 1% per frame toward the nearest point at least one unit inside the level
	/// bounds, so a switch that put the centre near or past an edge drifts back instead of jumping.
	/// </summary>
	void snapInsideBoundary () {
		if (levelBounds == null || levelBounds.valid == false)
			return;

		Vector3 target = center;
		float edgeOffset = 1;
		target.x = Mathf.Clamp(target.x, levelBounds.min.x + edgeOffset, levelBounds.max.x - edgeOffset);
		target.y = Mathf.Clamp(target.y, levelBounds.min.y + edgeOffset, levelBounds.max.y - edgeOffset);

		center = Vector3.Lerp(center, target, 0.01f);
	}

	/// <summary>
	/// Refilled to 2 each Update. While Alive, each FixedUpdate uses one, so at most two physics
	/// moves happen per rendered frame.
	/// </summary>
	int fixedUpdatePermissionCount;
	protected override void Update () {
		base.Update();

		snapInsideBoundary();

		checkOffBoundary();

		fixedUpdatePermissionCount = 2;

		// dieWhenPossible
		if (dieWhenPossible && immune == false)
			die();

		// check points accumulation
		checkAccumulatedPoints();

		if(allowSpawnsNearCyclos == false)
			occupyAwareness(transform.position, 1);

		// update shader
		updateTextureScroll();

		// punish?
		checkPunish();

		// complete?
		broadcastData();

		// check deathless
		checkDeathless();

		// update deathless warning
		updateDeathlessWarning();

		// immune?
		checkImmune();
	}

	/// <summary>
	/// When the position is outside the bounds, checked with a margin of −0.8·radius, the centre is
	/// clamped to a box widened by that margin. Example: radius 1.25 gives a margin of −1.0, so the
	/// centre x is clamped to min.x−1 … max.x+1.
	/// </summary>
	void checkOffBoundary () {
		float margin = -0.8f * radius;

		if (levelBounds == null || levelBounds.valid == false)
			return;

		// still inside
		if (levelBounds.contains(transform.position, margin))
			return;

		// back
		center.x = Mathf.Clamp(cyclosCenter.x, levelBounds.min.x + margin, levelBounds.max.x - margin);
		center.y = Mathf.Clamp(cyclosCenter.y, levelBounds.min.y + margin, levelBounds.max.y - margin);
	}

	float _textureScroll;
	float textureScroll {
		get { return _textureScroll; }
		set { _textureScroll = value; GetComponent<TrailRenderer>().material.SetFloat("_TextureScroll", value); }
	}

	bool previousImmuneValue;
	/// <summary>
	/// Enter and leave handlers run only on a change. The previous value starts false, so an object
	/// that is immune at the start gets onEnterImmune on its first Update. While not immune, the
	/// glow decays by the fraction glowFadeSpeed·deltaTime each frame.
	/// </summary>
	void checkImmune () {
		if (immune != previousImmuneValue) {
			if (immune == true) onEnterImmune();
			else onLeaveImmune();
		}
		previousImmuneValue = immune;

		if(immune == true) {
			glowAmount = immuneGlowAmount;
		} else {
			glowAmount = Mathf.Lerp(glowAmount, 0.0f, glowFadeSpeed * Time.deltaTime);
		}
	}

	bool prevDeathless;
	/// <summary>
	/// Posts DeathlessStart and DeathlessEnd only on transitions, not every frame.
	/// </summary>
	void checkDeathless () {
		if (deathless != prevDeathless) {
			if (deathless) postEvent(new CEGameEvent(CEGameEvent.Type.DeathlessStart));
			else postEvent(new CEGameEvent(CEGameEvent.Type.DeathlessEnd));
		}
		prevDeathless = deathless;
	}

	public float deathlessEndingWarningDuration = 3.0f;
	public float deathlessWarningFrequency = 10.0f;
	Every everyDeathlessWarning;
	/// <summary>
	/// Active only in the last deathlessEndingWarningDuration seconds of deathless time; outside
	/// that, the beat timer is dropped so it starts fresh next time. The beat interval is 60/RPM,
	/// so 60 RPM gives one warning per second. The immune particle blinks with the sign of
	/// sin(remaining·frequency); with 10, one on/off cycle lasts 2π/10 ≈ 0.63 s.
	/// </summary>
	void updateDeathlessWarning () {
		if (deathless == false || deathlessSecondsRemaining > deathlessEndingWarningDuration) {
			everyDeathlessWarning = null;
			return;
		}

		if (everyDeathlessWarning == null) {
			float secondsPerBeat = 60.0f / deathlessWarningRPM;
			everyDeathlessWarning = new Every(secondsPerBeat);
		}
		if (everyDeathlessWarning.isTriggered) {
			playRandomSoundFX(deathlessWarningSound);
		}
		if (Mathf.Sin(deathlessSecondsRemaining * deathlessWarningFrequency) < 0.0f) {
			immuneParticle.enableEmission = false;
		} else {
			immuneParticle.enableEmission = true;
		}
	}

	/// <summary>
	/// Enlarges the collider so head kills reach further, and doubles the head particle lifetime.
	/// The original lifetime is captured once, with −1 as the unset marker, so repeated entries do
	/// not compound.
	/// </summary>
	void onEnterImmune () {
		circleCollider.radius = immuneColliderRadius;
		immuneParticle.enableEmission = true;
		if (headParticle != null) {
			if (headParticleStartLifetime < 0.0f) headParticleStartLifetime = headParticle.startLifetime;
			headParticle.startLifetime = headParticleStartLifetime * 2.0f;
		}
	}
	void onLeaveImmune () {
		circleCollider.radius = originalColliderRadius;
		immuneParticle.enableEmission = false;
		if (headParticle != null) {
			headParticle.startLifetime = headParticleStartLifetime;
		}
	}
	float headParticleStartLifetime = -1.0f;

	/// <summary>
	/// Example: points added at t=2.0 and t=2.3 with a 0.5 s lag are scored together at the first
	/// Update at or after t=2.8.
	/// </summary>
	void checkAccumulatedPoints () {
		// nothing to accumulate
		if (accumulatedPoints == 0)
			return;

		if (Time.time - lastPointAccumulationTime >= pointAccumulationLag) {
			addScore(accumulatedPoints);
			playSpecialFX(SpecialFXType.PointsCollected, string.Empty + accumulatedPoints);
			accumulatedPoints = 0;
		}
	}
	int accumulatedPoints;
	float lastPointAccumulationTime;
	int boundaryLayerIndex;

	public float textureScrollSpeed = 10.0f;
	/// <summary>
	/// Keeps the scroll offset in [0,1), for example 0.95 + 0.1 = 1.05 wraps to 0.05.
	/// </summary>
	void updateTextureScroll () {
		float textureScroll = this.textureScroll;
		textureScroll += Time.smoothDeltaTime * textureScrollSpeed;
		textureScroll %= 1.0f;
		this.textureScroll = textureScroll;
	}

	/// <summary>
	/// Posted from Start and every Update, so listeners always hold the current transform and
	/// component reference.
	/// </summary>
	void broadcastData () {
		CECyclos e = new CECyclos();
		e.transform = transform;
		e.cyclosComponent = this;
		postEvent(e);
	}

	RectTransform pauseButton;
	Vector3[] pauseButtonCorners = new Vector3[4];
	/// <summary>
	/// Index 0 of GetWorldCorners is bottom-left and index 2 is top-right. A touch inside that box
	/// does not switch the circle.
	/// </summary>
	void tap (float x, float y) {
		if(pauseButton != null) {
			pauseButton.GetWorldCorners(pauseButtonCorners);
			Vector2 pauseButtonBottomLeft = new Vector2(pauseButtonCorners[0].x, pauseButtonCorners[0].y);
			Vector2 pauseButtonTopRight = new Vector2(pauseButtonCorners[2].x, pauseButtonCorners[2].y);
			Vector2 touchPosition = new Vector2(x, y);
			if (touchPosition.x >= pauseButtonBottomLeft.x && touchPosition.x <= pauseButtonTopRight.x && touchPosition.y >= pauseButtonBottomLeft.y && touchPosition.y <= pauseButtonTopRight.y) return; // handled by the pauseButton UI/EventSystem
		}

		switchCycle();
	}

	/// <summary>
	/// Only the first touch that began this frame is handled, so several simultaneous touches still
	/// make one switch.
	/// </summary>
	void handleInput () {
		if (gameState == null)
			return;
		if (gameState.currentState != GameState.Mode && gameState.currentState != GameState.Tutorial) return; // only accept input when spawned, not when, for example, pausing
		if (tutorialDisabledInput) return; // disable for tutorial

		foreach(Touch t in Input.touches) {
			if (t.phase == TouchPhase.Began) {
				tap(t.position.x, t.position.y);
				break;
			}
		}
	}

	/// <summary>
	/// During Spawn every physics step moves the object without throttling. Any state other than
	/// Alive or Spawn pins the body to the transform with zero velocity.
	/// </summary>
	protected override void FixedUpdate () {
		base.FixedUpdate();

		if(spawnState == Spawnable.SpawnState.Alive) {
			if (fixedUpdatePermissionCount <= 0) return;
			else --fixedUpdatePermissionCount;
		}

		if (spawnState == Spawnable.SpawnState.Alive || spawnState == Spawnable.SpawnState.Spawn) {
			rigidbody2D.MovePosition(futurePosition(Time.deltaTime));
		} else {
			rigidbody2D.position = transform.position;
			rigidbody2D.velocity = Vector2.zero;
		}
	}

	float angularVelocity = 2.0f * Mathf.PI;
	/// <summary>
	/// Reads the current angle around the centre with atan2, advances it by angularVelocity·time,
	/// and rebuilds the point at exactly radius, so a changed radius snaps onto the circle.
	/// Example: centre (0,0), radius 1.25, position (1.25,0), 0.6 Hz and 0.02 s give an angle ≈
	/// 0.0754 rad and the point ≈ (1.2464, 0.0942).
	/// </summary>
	public Vector3 futurePosition (float time) {
		Vector3 newPos = transform.position;
		newPos -= center;

		float angle = Mathf.Atan2(newPos.y, newPos.x);
		angle += angularVelocity * time;
		newPos.x = radius * Mathf.Cos(angle);
		newPos.y = radius * Mathf.Sin(angle);

		newPos += center;

		return newPos;
	}
	/// <summary>
	/// A 0.01 s look-ahead approximates the current tangent direction.
	/// </summary>
	public Vector3 movementDirection => (futurePosition(0.01f) - transform.position).normalized;

	/// <summary>
	/// Mirrors the centre through the position (new centre = 2·position − old centre), which puts
	/// the object on a touching circle of the same radius. Negating hertz keeps the tangent
	/// direction. Example: centre (0,0) and position (1.25,0) give centre (2.5,0), still moving
	/// upward. It also resets the lap measurement and arms the weapon.
	/// </summary>
	void switchCycle () {
		playRandomSoundFX(tapSound);

		postEvent(new CETutorial(CETutorial.Type.CyclosSwitched));

		center += 2 * (transform.position - center);
		hertz *= -1;
		lastSwitchTime = Time.time;
		weaponArmed = true;
	}

	/// <summary>
	/// Fires once weaponDegrees have been travelled since the last switch; the default 360 at 0.6
	/// Hz takes about 1.67 s after a tap.
	/// </summary>
	void checkCycling () {
		if (tutorialDisabledCyclosWeapon) return; // for tutorial
		if (weaponArmed == false)
			return;
		if (circleRatio * 360.0f < weaponDegrees)
			return;
		fire();
	}

	/// <summary>
	/// If the cooldown blocks firing, weaponArmed stays true, so checkCycling retries on the next
	/// frame. The blast centres on the current centre, which is the middle of the completed loop.
	/// </summary>
	void fire () {
		if (Time.time - lastWeaponFireTime < weaponCooldown)
			return;

		weaponArmed = false;

		cyclosWeaponEnabled = true;
		cyclosWeaponSecondsRemaining = cyclosWeaponDuration;
		cyclosWeaponCenter = center;
		postEvent(new CEGameEvent(CEGameEvent.Type.CyclosWeapon));
		playSpecialFX(SpecialFXType.CyclosWeapon, center);
		playRandomSoundFX(weaponSound);

		CEExplosion e = new CEExplosion();
		e.position = center;
		e.magnitude = cyclosWeaponExplosiveMagnitude;
		e.duration = cyclosWeaponExplosionDuration;
		e.startTime = Time.time; // now
		postEvent(e);

		lastWeaponFireTime = Time.time;
	}

	public float weaponCooldown = 0.5f;
	float lastWeaponFireTime;

	/// <summary>
	/// Calls punish every frame until cyclosWeaponDuration runs out (0.5 s is roughly 30 frames at
	/// 60 fps). The object is also immune during this window, because immune includes the weapon
	/// flag.
	/// </summary>
	void checkPunish () {
		if (cyclosWeaponEnabled) {
			cyclosWeaponSecondsRemaining -= Time.deltaTime;
			if (cyclosWeaponSecondsRemaining >= 0.0f) {
				punish();
			} else {
				cyclosWeaponEnabled = false;
				cyclosWeaponSecondsRemaining = 0.0f;
			}
		}
	}
	public float pickupRadiusExtend = 1.1f;
	Collider2D[] overlapResults = new Collider2D[8];
	/// <summary>
	/// Only the first 8 overlaps fit in the reused buffer. Each collider's layer becomes a one-bit
	/// mask and is compared with the base-class masks. Line-layer objects count only when they
	/// carry a Line component, and tutorial enemies also notify the tutorial.
	/// </summary>
	void punish () {
		int numOverlaps = Physics2D.OverlapCircleNonAlloc(cyclosWeaponCenter, cyclosWeaponRadius, overlapResults);
		for (int i = 0; i < numOverlaps && i < overlapResults.Length; i++) {
			int layer = 1 << overlapResults[i].gameObject.layer;
			if (layer == fatalNoCollisionLayer) continue;
			if (layer == tutorialEnemyLayer) {
				postEvent(new CETutorial(CETutorial.Type.CyclosKilledEnemy, overlapResults[i].gameObject));
			}
			if (layer == paragonLayer) {
				postEvent(new CEGameEvent(CEGameEvent.Type.CycledEnemy, overlapResults[i].gameObject));
			} else if (layer == reactorLayer || layer == ramLayer || layer == spikeLayer || layer == quadronLayer) {
				postEvent(new CEGameEvent(CEGameEvent.Type.CycledEnemy, overlapResults[i].gameObject));
			} else if (layer == lineLayer) {
				Line line = overlapResults[i].gameObject.GetComponent<Line>();
				if (line != null) postEvent(new CEGameEvent(CEGameEvent.Type.CycledEnemy, overlapResults[i].gameObject));
			} else {
				// all others can't be cycled
			}
		}
	}

	bool enteredBoundary;
	bool willWeHitWall;
	/// <summary>
	/// Each branch tests the one-bit mask of the other object's layer; because the boundary branch
	/// comes first, a layer that is also in enemyLayers is handled as a wall.
	/// </summary>
	void OnTriggerEnter2D (Collider2D other) {
		int hitLayer = 1 << other.gameObject.layer;
		if (hitLayer == boundaryLayer) {
			onEnterBoundary(other.transform.position);
		} else if ((hitLayer & enemyLayers) != 0) {
			onEnterEnemy(other.gameObject);
		} else if (hitLayer == fatalNoCollisionLayer) { // need this because line collider
			onEnterFatalNoCollisions(other.gameObject);
		} else if (hitLayer == stringLayer) {
			onEnterString(other.gameObject);
		} else if (hitLayer == tutorialEnemyLayer) {
			onEnterTutorialEnemy(other.gameObject);
		}
	}

	/// <summary>
	/// Fatal contacts also kill on every stay, so an object still overlapping one when its immunity
	/// ends dies then.
	/// </summary>
	public void OnTriggerStay2D (Collider2D other) {
		int hitLayer = 1 << other.gameObject.layer;
		// line collider
		if (hitLayer == fatalNoCollisionLayer) { onEnterFatalNoCollisions(other.gameObject); }
	}

	public void OnTriggerExit2D (Collider2D other) {
		int hitLayer = 1 << other.gameObject.layer;
		if (hitLayer == boundaryLayer) {
			onLeaveBoundary(other.transform.position);	
		} else if (hitLayer == fatalNoCollisionLayer) {
			onLeaveFatalNoCollisions(other.gameObject);
		} else if (hitLayer == lineLayer) {
			onLeaveLine(other.gameObject);
		}
	}

	/// <summary>
	/// Picks the dominant axis of the world position and reports outward when the velocity on that
	/// axis has the same sign as the position. For example, at (5,1) with positive x velocity it
	/// returns true.
	/// </summary>
	bool goingOut {
		get {
			if (Mathf.Abs(transform.position.x) > Mathf.Abs(transform.position.y)) {
				if (transform.position.x * linearVelocityV.x > 0) { // going out
					return true;
				}
			} else {
				if (transform.position.y * linearVelocityV.y > 0) { // going out
					return true;
				}
			}
			return false;
		}
	}

	void onLeaveLine (GameObject go) {
		if (stableState(SpawnState.Alive)) {
			postEvent( new CEGameEvent(CEGameEvent.Type.DodgeLine, go));
		}
	}

	float lastHitWallTime;
	Vector3 lastHitWallPosition;
	/// <summary>
	/// The enteredBoundary latch ignores further entries until onLeaveBoundary. An inward contact
	/// sets the latch but does not bounce. A bounce negates hertz without moving the centre, so the
	/// object retraces its arc. The weapon fires early if it is armed, the previous wall hit was
	/// within one period, and the last switch was over 0.5 s ago.
	/// </summary>
	void onEnterBoundary (Vector3 boundaryPos) {
		if (enteredBoundary == true) return;
		enteredBoundary = true;
		if (goingOut == false) return;

		// get score for bouncing
		postEvent(new CEGameEvent(CEGameEvent.Type.Bounce));

		// reverse direction
		float diffToLastHit = Time.time - lastHitWallTime;
		if (weaponArmed == true && diffToLastHit < period && Time.time - lastSwitchTime > 0.5f) {
			fire();
		}
		lastHitWallTime = Time.time;
		lastHitWallPosition = transform.position;

		hertz *= -1;
		lastSwitchTime = Time.time;

		Vector3 fxDir;
		Vector3 fxPos = transform.position;
		// The dominant axis picks the wall. The effect sits raiseHitWall inside the boundary
		// object's position and points along the wall, for example upward on the left wall and
		// downward on the right.
		if (Mathf.Abs(transform.position.x) > Mathf.Abs(transform.position.y)) {
			fxDir = Vector3.up;
			fxPos.x = boundaryPos.x + raiseHitWall;
			if (transform.position.x > 0) {
				fxDir = -Vector3.up;
				fxPos.x = boundaryPos.x - raiseHitWall;
			}
		} else {
			fxDir = Vector3.right;
			fxPos.y = boundaryPos.y + raiseHitWall;
			if (transform.position.y > 0) {
				fxDir = -Vector3.right;
				fxPos.y = boundaryPos.y - raiseHitWall;
			}
		}
		fxDir = fxDir.normalized;
		playSpecialFX(SpecialFXType.HitWall, fxPos, fxDir);
		playRandomSoundFX(hitWallSound);
	}
	public float raiseHitWall = 0.7f;
	void onLeaveBoundary (Vector3 boundaryPosition) {
		enteredBoundary = false;
	}

	void onEnterEnemy (GameObject enemy) {
		if (immune == true) {
			killEnemyWithHead(enemy);
		} else {
			die(enemy);
		}
	}
	/// <summary>
	/// Fatal-no-collision objects and line-layer objects without a Line component are not reported
	/// as head kills.
	/// </summary>
	void killEnemyWithHead (GameObject enemy) {
		if (1 << enemy.layer == fatalNoCollisionLayer) return;

		// only allow line colliders to kill
		if (1 << enemy.layer == lineLayer) {
			Line lineComponent = enemy.GetComponent<Line>();
			if (lineComponent == null) return;
		}

		postEvent(new CEGameEvent(CEGameEvent.Type.KilledEnemyByHead, enemy));
	}

	void onEnterFatalNoCollisions (GameObject other) {
		die(other);
	}
	void onLeaveFatalNoCollisions (GameObject other) {
	}

	void onEnterParagon (GameObject paragon) {
		onEnterEnemy(paragon);	
	}

	/// <summary>
	/// Only an Alive, non-immune object can die, so hits during spawn or dying are ignored. A null
	/// cause, as from RequestKillCyclos or dieWhenPossible, reports MechanicType.None.
	/// </summary>
	void die (GameObject cause=null) {
		if (immortal == true)
			return;
		if (immune == true)
			return;
		if (spawnState != SpawnState.Alive)
			return; // immune

		spawnState = Spawnable.SpawnState.Dying;

		playSpecialFX(SpecialFXType.CyclosDied);
		playRandomSoundFX(deathSoundFX);
		postEvent(new CEGameEvent(CEGameEvent.Type.CyclosJustDied, cause, getCauseOfDeath(cause)));
	}

	/// <summary>
	/// A Shockwave counts as Reactor; otherwise it walks up the parent chain to the first Spawnable
	/// and returns that spawnable's type.
	/// </summary>
	MechanicType getCauseOfDeath (GameObject other) {
		// shockwave, not connected to a spawn state, might just be destroyed
		if (other != null && other.GetComponent<Shockwave>() != null) return MechanicType.Reactor; // reactor killed directly

		while (other != null) {
			Spawnable component = other.GetComponent<Spawnable>();
			if (component != null) {
				return component.type;
			}
			Transform parent = other.transform.parent;
			if (parent != null) {
				other = parent.gameObject;
			} else {
				other = null;
			}
		}
		return MechanicType.None;
	}

	/// <summary>
	/// During prespawn the object sits on the Menu layer, and leavePrespawn returns it to Cyclos.
	/// The trail is zeroed and then restored once Start has recorded trailDuration.
	/// </summary>
	protected override void enterPrespawn () {
		base.enterPrespawn();

		GetComponent<TrailRenderer>().time = 0.0f;
		gameObject.layer = LayerMask.NameToLayer("Menu");

		dieWhenPossible = false;

		accumulatedPoints = 0;

		postEvent(new CEGameEvent(CEGameEvent.Type.CyclosBorn));

		if (hasStarted) GetComponent<TrailRenderer>().time = trailDuration;
		playSpecialFX(SpecialFXType.CyclosPreSpawn);

		scale = 0.0f;

		immuneBySpawn = true;
	}
	protected override void updatePrespawn () {
		base.updateSpawn();

		float frequency = 0.25f;
		// sin(π/2·ratio) rises from 0 to 1: halfway through, the scale is about 0.71 of normal.
		scale = Mathf.Sin(2.0f * Mathf.PI * frequency * spawnStateCompletionRatio) * NORMAL_SCALE;
	}
	protected override void leavePrespawn () {
		base.leavePrespawn();

		gameObject.layer = LayerMask.NameToLayer("Cyclos");
	}

	protected override void enterSpawn () {
		base.enterSpawn();

		postEvent(new CEGameEvent(CEGameEvent.Type.CyclosSpawn));

		scale = NORMAL_SCALE;
		hertz = NORMAL_HERTZ;

		glowAmount = immuneGlowAmount;

		immuneBySpawn = true;
	}
	/// <summary>
	/// The radius and trail grow linearly with completion; at 0.5, a normalRadius of 1.25 gives a
	/// radius of 0.625.
	/// </summary>
	protected override void updateSpawn () {
		base.updateSpawn();

		handleInput();

		radius = spawnStateCompletionRatio * normalRadius;
		GetComponent<TrailRenderer>().time = spawnStateCompletionRatio * trailDuration;
	}

	protected override void enterAlive () {
		base.enterAlive();

		GetComponent<TrailRenderer>().time = trailDuration;
		radius = normalRadius;
		// Restarting the lap clock here means the weapon needs a full weaponDegrees of travel from
		// the start of Alive.
		lastSwitchTime = Time.time;

		immuneBySpawn = false;
	}
	protected override void updateAlive () {
		base.updateAlive();

		// for debugging
		if (Input.GetKeyDown(KeyCode.Space)) kill();

		// Counts down with smoothDeltaTime and floors at 0, which ends deathless for
		// checkDeathless and for immune.
		deathlessSecondsRemaining = Mathf.Max(0.0f, deathlessSecondsRemaining - Time.smoothDeltaTime);

		handleInput();

		checkCycling();
	}

	protected override void enterDying () {
		base.enterDying();

		// Clearing deathless here stops the warning beats and the blinking during the death
		// animation.
		deathlessSecondsRemaining = 0.0f;
		everyDeathlessWarning = null;

		GetComponent<SpriteRenderer>().enabled = false;
	}
	protected override void updateDying() {
		base.updateDying();

		float frequency = 0.25f;
		// cos(π/2·ratio) shrinks the scale from 1 to 0 over the dying duration, which equals the
		// trail time.
		scale = Mathf.Cos(2.0f * Mathf.PI * frequency * spawnStateCompletionRatio);
	}
	protected override void leaveDying () {
		base.leaveDying();

		GetComponent<SpriteRenderer>().enabled = true;
	}

	protected override void enterDead () {
		base.enterDead();

		bool gameOver = true;
		rigidbody2D.velocity = Vector2.zero;

		// Without modeData the game always ends; otherwise it ends only when lifeCount is zero.
		if (modeData != null) gameOver = modeData.lifeCount == 0;

		postEvent(new CEGameEvent(CEGameEvent.Type.CyclosDied));
		GetComponent<TrailRenderer>().time = 0.0f;

		if (gameOver == false) {
			// On respawn, the position and centre both reset to the origin before the spawn cycle
			// restarts.
			center = transform.position = Vector3.zero;
			restartSpawnable();
		}
	}

	protected override void onGameEvent (CEGameEvent e) {
		base.onGameEvent(e);
		if (e.type == CEGameEvent.Type.RequestKillCyclos) {
			die();
		}
		// TimeOver does not kill at once; Update calls die once immunity has ended.
		if (e.type == CEGameEvent.Type.TimeOver) {
			dieWhenPossible = true;
		}
		if (e.type == CEGameEvent.Type.CyclosJustDied) {
			vibrate();
		}
		if (e.type == CEGameEvent.Type.ReactorExploded) {
			vibrate();
		}
		if (e.type == CEGameEvent.Type.DetonatorBlast) {
			vibrate();
		}
	}

	/// <summary>
	/// The ball needs a StringBall component and a parent; the parent is reported as the cycled
	/// object. A centre ball adds the deathless effect, sound and StringCenter event, and the
	/// points effect appears only when points are positive.
	/// </summary>
	void onEnterString (GameObject s) {
		StringBall stringBall = s.GetComponent<StringBall>();
		if (stringBall == null) {
			Debug.LogError("This string ball has no StringBall script attached: " + s.name);
			Debug.Break();
			return;
		}
		if (s.transform.parent == null) {
			Debug.LogError("Something wring with this string ball: " + s.name + " , it has no parent");
			Debug.Break();
			return;
		}
		GameObject stringExplosion = s.transform.parent.gameObject;
		postEvent(new CEGameEvent(CEGameEvent.Type.CycledEnemy, stringExplosion));
		addScore(stringBall.points);
		if (stringBall.center) {
			playSpecialFX(SpecialFXType.DeathlessCollected, stringBall.transform.position);
			playSoundFX(SoundFXType.CollectStringCenter);
			postEvent(new CEGameEvent(CEGameEvent.Type.StringCenter));
		} else {
			postEvent(new CEGameEvent(CEGameEvent.Type.StringOffCenter));
		}
		playSpecialFX(SpecialFXType.StringDied, stringBall.transform.position);
		if (stringBall.points > 0) {
			playSpecialFX(SpecialFXType.PointsCollected, stringBall.transform.position, string.Empty + stringBall.points);
		}
	}

	void onEnterTutorialEnemy (GameObject te) {
		te.GetComponent<TutorialEnemy>().onEnterCyclos();
	}

	/// <summary>
	/// Always false; edges are handled by checkOffBoundary and snapInsideBoundary instead.
	/// </summary>
	protected override bool hasLeftBounds () {
		return false;
	}

	protected override void onGameOver() {
		base.onGameOver();

		gameObject.SetActive(false);
	}
}
