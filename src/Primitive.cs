/*
 * Drives the color of this renderer's material and of the background from gameplay events. A base
 * color moves through scoreColors each time the score passes another pointsToChangeColor threshold
 * and eases toward it each frame. A quadron fry tint is blended in while fry events are open, and
 * each flash event records a time whose cubic falloff adds that event's color for flashDuration
 * seconds. Update sums these into one color, posts it as CEBackground and sets _MainColor.
 */
using UnityEngine;

public class Primitive : GameEntity {
	public Color defaultColor = Color.white;
	public Color reactorExplosionColor = Color.white;
	public Color quadronFryColor = Color.white;
	public Color cyclosBirthColor = Color.white;
	/// <summary>
	/// The birth flash starts this many seconds after Start or a birth, since intensity stays 0
	/// before the recorded time.
	/// </summary>
	public float cyclosBirthColorDelay = 0.5f;
	public Color cyclosWeaponColor = Color.white;
	public Color detonatorBlastColor = Color.white;
	public Color killColor = Color.white;
	public Color collectColor = Color.white;

	public Color[] scoreColors;
	public bool shuffleColors;
	public int pointsToChangeColor = 200;
	public float colorChangeSpeed = 10;
	public float flashDuration = 1.0f;

	/// <summary>
	/// Score that must be exceeded before the next color change.
	/// </summary>
	private int nextScore;

	private Color currentColor;
	private Color targetColor;

	/// <summary>
	/// Index of the color pickNextColor returns next.
	/// </summary>
	private int colorPickIndex;

	private float quadronFryIntensity;

	/// <summary>
	/// Fry begins not yet matched by an end; the tint only fades when this is zero or less.
	/// </summary>
	private int quadronFryCount;

	/// <summary>
	/// The death flash reuses the birth color.
	/// </summary>
	private Color cyclosDeathColor {
		get {
			return cyclosBirthColor;
		}
	}

	/// <summary>
	/// Negative infinity clamps r to 1, so every flash starts at intensity 0.
	/// </summary>
	private float lastReactorExplosionTime = -Mathf.Infinity;
	private float lastCyclosBirthTime = -Mathf.Infinity;
	private float lastCyclosDeathTime = -Mathf.Infinity;
	private float lastDetonatorBlastTime = -Mathf.Infinity;
	private float lastKillTime = -Mathf.Infinity;
	private float lastCollectTime = -Mathf.Infinity;
	private float lastCyclosWeaponTime = -Mathf.Infinity;

	private float reactorExplosionIntensity {
		get {
			if(Time.time < lastReactorExplosionTime) return 0;

			// Falloff is (1 - r)^3 with r the elapsed fraction of flashDuration. Example:
			// flashDuration 1 and 0.5 seconds elapsed give 0.5^3 = 0.125; after a full second it
			// is 0.
			float r = Mathf.Clamp01((Time.time - lastReactorExplosionTime)/flashDuration);
			return Mathf.Pow(1-r, 3);
		}
	}

	private float cyclosBirthIntensity {
		get {
			if(Time.time < lastCyclosBirthTime) return 0;

			float r = Mathf.Clamp01((Time.time - lastCyclosBirthTime)/flashDuration);
			return Mathf.Pow(1-r, 3);
		}
	}

	private float cyclosDeathIntensity {
		get {
			if(Time.time < lastCyclosDeathTime) return 0;
			
			float r = Mathf.Clamp01((Time.time - lastCyclosDeathTime)/flashDuration);
			return Mathf.Pow(1-r, 3);
		}
	}

	private float detonatorBlastIntensity {
		get {
			if(Time.time < lastDetonatorBlastTime) return 0;
			
			float r = Mathf.Clamp01((Time.time - lastDetonatorBlastTime)/flashDuration);
			return Mathf.Pow(1-r, 3);
		}
	}

	private float killIntensity {
		get {
			if(Time.time < lastKillTime) return 0;
			
			float r = Mathf.Clamp01((Time.time - lastKillTime)/flashDuration);
			return Mathf.Pow(1-r, 3);
		}
	}

	private float collectIntensity {
		get {
			if(Time.time < lastCollectTime) return 0;
			
			float r = Mathf.Clamp01((Time.time - lastCollectTime)/flashDuration);
			return Mathf.Pow(1-r, 3);
		}
	}

	private float cyclosWeaponIntensity {
		get {
			if(Time.time < lastCyclosWeaponTime) return 0;
			
			float r = Mathf.Clamp01((Time.time - lastCyclosWeaponTime)/flashDuration);
			return Mathf.Pow(1-r, 3);
		}
	}

	protected override void Start () {
		base.Start ();

		lastCyclosBirthTime = Time.time + cyclosBirthColorDelay;

		registerEventListeners();

		nextScore = pointsToChangeColor;
		currentColor = defaultColor;
		targetColor = defaultColor;

		// Shuffle mode starts at a random color; otherwise the first pick is index 0.
		if(shuffleColors && scoreColors != null && scoreColors.Length > 0) {
			colorPickIndex = UnityEngine.Random.Range(0, scoreColors.Length);
		}
	}

	private void registerEventListeners() {
		registerEventListener(typeof(CESpecialFX),				specialFXEventListener);
	}

	/// <summary>
	/// Each effect type maps to one flash timestamp; types not listed cause no flash.
	/// </summary>
	private void specialFXEventListener(ConvexEvent e) {
		CESpecialFX specialFXEvent = e as CESpecialFX;
		switch (specialFXEvent.type) {
		case SpecialFXType.Blast:
			lastDetonatorBlastTime = Time.time;
			break;

		case SpecialFXType.ReactorDeath:
		case SpecialFXType.RamDeath:
		case SpecialFXType.ParagonDied:
		case SpecialFXType.LineDied:
		case SpecialFXType.QuadronDied:
		case SpecialFXType.SpiralDied:
		case SpecialFXType.SpikeDied:
		case SpecialFXType.TutorialDummy:
			lastKillTime = Time.time;
			break;

		case SpecialFXType.StringDied:
		case SpecialFXType.DotCollected:
		case SpecialFXType.DeathlessCollected:
			lastCollectTime = Time.time;
			break;
		}
	}

	protected override void onModeDataChanged() {
		base.onModeDataChanged ();

		// One crossing picks one color even if several thresholds were passed. Example: step 200,
		// nextScore 200, score 650 gives one new color and nextScore 800.
		if(modeData.score > nextScore) {
			targetColor = pickNextColor();

			while(modeData.score > nextScore) {
				nextScore += pointsToChangeColor;
			}
		}
	}

	void Update() {

        // Moves a share of the remaining gap each frame: speed 10 at about 60 frames a second
        // closes roughly a sixth of it.
        currentColor = Color.Lerp(currentColor, targetColor, Time.smoothDeltaTime*colorChangeSpeed);

		Color color = currentColor;

		// The fry tint stays at full strength until every begin has its end, then fades at the
		// same rate.
		if(quadronFryCount <= 0) {
			quadronFryIntensity = Mathf.Lerp(quadronFryIntensity, 0, Time.smoothDeltaTime*colorChangeSpeed);
		}

		// Replaces the earlier assignment to color; the flash additions below stack and may exceed 1
		// per channel.
		color = Color.Lerp(currentColor, quadronFryColor, quadronFryIntensity);

		// Flash colors are added on top, so overlapping events stack.
		color += reactorExplosionColor * reactorExplosionIntensity;
		color += cyclosBirthColor * cyclosBirthIntensity;
		color += cyclosDeathColor * cyclosDeathIntensity;
		color += detonatorBlastColor * detonatorBlastIntensity;
		color += killColor * killIntensity;
		color += collectColor * collectIntensity;
		color += cyclosWeaponColor * cyclosWeaponIntensity;

		postEvent(new CEBackground(color));
		renderer.material.SetColor("_MainColor", color);
	}

	private Color pickNextColor() {
		// Without scoreColors the target becomes white.
		if(scoreColors == null || scoreColors.Length == 0) {
			return Color.white;
		}

		Color c = scoreColors[colorPickIndex];
		updateColorPickIndex();
		return c;
	}

	private void updateColorPickIndex() {
		if(scoreColors.Length == 1) {
			colorPickIndex = 0;
			return;
		}

		if(shuffleColors) {
			// Picks from all indices but the current one. Example: 4 colors, current 1: a pick of
			// 0, 1 or 2 becomes 0, 2 or 3.
			int newPick = UnityEngine.Random.Range(0, scoreColors.Length - 1);
			if(newPick >= colorPickIndex) {
				newPick++;
			}

			colorPickIndex = newPick;
		} else {
			colorPickIndex++;
			// In order mode the index stops at the last color instead of wrapping.
			if(colorPickIndex >= scoreColors.Length) {
				colorPickIndex = scoreColors.Length - 1;
			}
		}
	}

	protected override void onReactorExploded() {
		base.onReactorExploded ();
		lastReactorExplosionTime = Time.time;
	}

	protected override void onGameEvent(CEGameEvent e) {
		base.onGameEvent (e);

		switch(e.type) {
		case CEGameEvent.Type.QuadronFryBegin:
			quadronFryCount++;
			// Each begin restarts the tint at full strength.
			quadronFryIntensity = 1;
			break;
			
		case CEGameEvent.Type.QuadronFryEnd:
			quadronFryCount--;
			break;

		case CEGameEvent.Type.CyclosWeapon:
			lastCyclosWeaponTime = Time.time;
			break;
		}
	}

	protected override void onCyclosBorn () {
		base.onCyclosBorn ();
		lastCyclosBirthTime = Time.time + cyclosBirthColorDelay;
	}
	
	protected override void onCyclosJustDied (GameObject responsibleObject, MechanicType responsibleMechanicType) {
		base.onCyclosJustDied (responsibleObject, responsibleMechanicType);
		lastCyclosDeathTime = Time.time;
	}

}
