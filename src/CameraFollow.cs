/*
 * Keeps an orthographic camera on the Cyclos using a dead zone, clamps it to level bounds, layers
 * Perlin-noise shake on top after special-effect events, and posts its view rectangle every frame.
 * Start captures the starting position and orthographic size, which checkResolution rescales
 * whenever the pixel size changes. When a Cyclos exists, Update retargets only if the Cyclos plus
 * padding leaves the visible half-extents, eases intendedPosition toward that target, clamps it,
 * then adds noise to the transform. The broadcast carries the unshaken intendedPosition.
 */
using UnityEngine;

public class CameraFollow : Mechanic
{
	private Vector3 nextTarget;
	public float paddingSizeInRadii = 1.5f;
	private float initialOrthographicSize;

    private float currentResolutionX;
    private float currentResolutionY;
    private float width, height;

	private Vector3 intendedPosition;

	private float shakeIntensity;
	public float shakeDisplacement = 0.5f;
	public float shakeDegrees = 2;
	public float shakeSpeed = 10;
    public float shakeDuration = 0.5f;
    public float killShakeIntensity = 0.1f;

	private bool firstBroadcastPosition = true;
	private Vector3 broadcastPosition = Vector3.zero;

	private Vector3 noisePosition = Vector3.zero;
	private Vector3 noiseRotation = Vector3.zero;

	private float lastShakeTime = float.NegativeInfinity;

	protected override void Start ()
	{
		base.Start ();
		registerEventListeners ();
		nextTarget = transform.position;
		intendedPosition = transform.position;
		// This must be captured before checkResolution, which derives every later size from it.
		initialOrthographicSize = camera.orthographicSize;
        checkResolution();
	}

	private void registerEventListeners ()
	{
        registerEventListener(typeof(CESpecialFX), specialFXEventListener, false);
	}

    private void specialFXEventListener(ConvexEvent e)
    {
        CESpecialFX specialFXEvent = e as CESpecialFX;
        switch (specialFXEvent.type)
        {
            // Explosion-type events force full intensity 1. Kill events only raise intensity to
            // killShakeIntensity, so they never weaken a stronger ongoing shake.
            case SpecialFXType.Explosion:
            case SpecialFXType.CyclosDied:
            case SpecialFXType.Blast:
                shakeIntensity = 1;
                lastShakeTime = Time.time;
                break;
            case SpecialFXType.ReactorDeath:
            case SpecialFXType.RamDeath:
            case SpecialFXType.ParagonDied:
            case SpecialFXType.LineDied:
            case SpecialFXType.QuadronDied:
            case SpecialFXType.SpikeDied:
            case SpecialFXType.TutorialDummy:
                shakeIntensity = Mathf.Max(shakeIntensity, killShakeIntensity);
                lastShakeTime = Time.time;
                break;
        }

    }

	private Vector3 randomDisplacement
	{
		get
		{
			// PerlinNoise yields roughly 0..1, remapped to -1..1. The fixed first coordinates 100,
			// 200 and 300 give each axis its own smooth track through time.
			float x = Mathf.PerlinNoise (100, Time.time * shakeSpeed) * 2 - 1;
			float y = Mathf.PerlinNoise (200, Time.time * shakeSpeed) * 2 - 1;
			return new Vector3 (x, y, 0);
		}
	}

	private Vector3 randomRotation
	{
		get
		{
			float x = Mathf.PerlinNoise (300, Time.time * shakeSpeed) * 2 - 1;
			return new Vector3 (0, 0f, x);
		}
	}

	protected override void Update ()
	{
		base.Update ();

        checkResolution();

		if (cyclos == null)
			return;

		float cyclosPadding = cyclos.cyclosRadius * paddingSizeInRadii;

		updateSize ();
		
		// Check if Cyclos left safe intended position
		Vector3 delta = cyclos.transform.position - intendedPosition;

		// width and height are half-extents. With size 5 and aspect 2 they are 10 and 5; a radius
		// of 1 gives padding 1.5, so a delta.y of 4 (4 + 1.5 > 5) recenters on the Cyclos.
		if (Mathf.Abs (delta.x) + cyclosPadding > width ||
		    Mathf.Abs (delta.y) + cyclosPadding > height) {
			nextTarget = new Vector3(
				cyclos.cyclosCenter.x, 
				cyclos.cyclosCenter.y, 
				intendedPosition.z);
					
		}

		float movementSpeed = 3 * Time.smoothDeltaTime;

		// This rounds the lerp factor to hundredths: a smoothDeltaTime of 0.0167 gives 0.0501,
		// which becomes 0.05. A factor below 0.005 rounds to 0, leaving the camera still that
		// frame.
		movementSpeed =  Mathf.Round(movementSpeed * 100)/100;

		intendedPosition = Vector3.Lerp (intendedPosition,
		                                 nextTarget,
		                                 movementSpeed);

		applyLevelConstraints ();

		updateShake ();

		// Position camera
		if (Time.time - lastShakeTime <= shakeDuration + 2.0f) {
			transform.position =  intendedPosition + noisePosition;
			transform.eulerAngles = noiseRotation;
		} else {
			transform.position = intendedPosition;
			transform.eulerAngles = Vector3.zero;
		}

		broadcastCameraBounds ();
	}

	private void updateShake ()
	{
		noisePosition = randomDisplacement * shakeDisplacement * shakeIntensity;
		noiseRotation = randomRotation * shakeDegrees * shakeIntensity;

		if (Time.time - lastShakeTime >= shakeDuration) {
			// This is exponential decay that only approaches 0, which is why Update uses a time
			// cutoff.
			shakeIntensity = Mathf.Lerp (shakeIntensity, 0, Time.smoothDeltaTime * 10);
		}
	}

    private void checkResolution()
    {
        if (currentResolutionX == camera.pixelRect.width
            && currentResolutionY == camera.pixelRect.height)
        {
            return;
        }
        currentResolutionX = camera.pixelRect.width;
        currentResolutionY = camera.pixelRect.height;

        // Portrait keeps the initial half-height. Landscape scales it by height/width to hold the
        // half-width at the initial size: 5 at 1920x1080 gives 2.8125, times the 1.78 aspect,
        // which is about 5.
        if (currentResolutionY >= currentResolutionX)
        {
            camera.orthographicSize = initialOrthographicSize;
        }
        else
        {
            camera.orthographicSize = initialOrthographicSize * currentResolutionY / currentResolutionX;
        }

    }

	private void updateSize ()
	{
		height = camera.orthographicSize;                        
		width = camera.orthographicSize * camera.aspect;
	}

	private void applyLevelConstraints ()
	{
		if (levelBounds == null)
			return;
			
		if (!levelBounds.valid)
			return;
			
		Vector3 min, max;
        Vector3 cameraSize = new Vector3(width, height);

        // The bounds are inset by the half-extents so the view edges stay inside the level. If the
        // level is smaller than the view, min exceeds max and the final Max pins the camera to
        // min.
        min = levelBounds.min + cameraSize;
        max = levelBounds.max - cameraSize;
		
        Vector3 constrainedPosition = intendedPosition;

        constrainedPosition = Vector3.Min(constrainedPosition, max);
        constrainedPosition = Vector3.Max(constrainedPosition, min);

        // The depth is restored because the bounds would otherwise clamp z.
        constrainedPosition.z = intendedPosition.z;

        intendedPosition = constrainedPosition;
			
	}

	private void broadcastCameraBounds ()
	{
		// Velocity is the per-frame change in intendedPosition. The first value is zeroed because
		// broadcastPosition starts at the origin.
		Vector3 velocity = intendedPosition - broadcastPosition;
		broadcastPosition = intendedPosition;
		
		if (firstBroadcastPosition) {
			firstBroadcastPosition = false;
			velocity = Vector3.zero;
		}

        float height = camera.orthographicSize;
        float width = camera.orthographicSize * camera.aspect;

        postEvent(new CECameraBounds(intendedPosition, width, height, velocity, this));
	}

    protected override void onGameEvent (CEGameEvent e)
    {
        base.onGameEvent (e);
        switch (e.type) {
            case CEGameEvent.Type.CyclosBorn:
            onCyclosBorn();
                break;
        }
    }

    private void onCyclosBorn ()
    {
        // Retargets straight to the new Cyclos at the current depth; Update then eases the camera
        // there.
        nextTarget = new Vector3(
            cyclos.cyclosCenter.x, 
            cyclos.cyclosCenter.y, 
            intendedPosition.z);
    }
}
