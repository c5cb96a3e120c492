/*
 * Draws a flickering glow tied to a beam: it watches the state of the first QuadronLaser under its
 * parent and eases intensity toward 1 during Fry and toward 0 otherwise. While lit, it tints and
 * stretches its sprite with smooth random noise. The noise is a window of four random samples,
 * read through a cubic curve and shifted by one sample every 1/noiseHertz seconds.
 */
using UnityEngine;

public class QuadronLaserEye : MessageBehaviour
{
	private QuadronLaser referenceLaser;
	private SpriteRenderer mySprite;
	private Color flickerColor;
	private float flickerScale;
	private float intensity;
	private float targetIntensity;
	/// <summary>
	/// At 30 Hz a segment lasts about 0.033 seconds.
	/// </summary>
	private float noiseSegmentDuration { get { return 1.0f/noiseHertz; }}
	private Quadron.State referenceState;
	private float secondsInNoiseSegment;
	
	public Color flickerColor0 = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public Color flickerColor1 = new Color(0.9f, 0.5f, 0.5f, 0.9f);
	public float flickerScale0 = 1.1f;
	public float flickerScale1 = 0.9f;
	public float noiseHertz = 30.0f;

	/// <summary>
	/// Interpolation runs between noise[1] and noise[2]; the outer samples shape the curve.
	/// </summary>
	private float[] noise = new float[4];
	
	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		for(int i = 0; i < 4; ++i)
		{
			noise[i] = Random.value;
		}

		referenceLaser = transform.parent.GetComponentInChildren<QuadronLaser>();
		mySprite = GetComponent<SpriteRenderer>();
		// Fully transparent until a Fry raises intensity.
		mySprite.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	}

	void Update()
	{
		// Reacts only when the laser's state changes, then retargets intensity.
		if(referenceLaser.state != referenceState)
		{
			if(referenceLaser.state == Quadron.State.Fry)
			{
				targetIntensity = 1.0f;
			}
			else
			{
				targetIntensity = 0.0f;
			}
			referenceState = referenceLaser.state;
		}

		// Does no work while dark and not frying.
		if(referenceState != Quadron.State.Fry && intensity == 0.0f)
		{
			return;
		}
		
		
		intensity = Mathf.Lerp(intensity, targetIntensity, Time.smoothDeltaTime * referenceLaser.colorTransitionSpeed);
		// Lerp only approaches 0, so small values snap to exactly 0 to let the early return above
		// take effect.
		if(intensity < 0.01f)
		{
			intensity = 0.0f;
		}
		
		updateFlicker(intensity);
		
		mySprite.color = flickerColor;
		
		this.transform.localScale = new Vector3(1.0f, flickerScale, 1.0f);
	}
	
	void updateFlicker(float _intensity)
	{	
		// check for move to the next segment
		if (secondsInNoiseSegment >= noiseSegmentDuration)
		{
			// make sure it is not off by a little bit - subtract from the segment value
			secondsInNoiseSegment %= noiseSegmentDuration;
			// move the noise
			noise[0] = noise[1];
			noise[1] = noise[2];
			noise[2] = noise[3];
			noise[3] = Random.value;
		}

		// t is how far the current segment has gone, from 0 to 1; the modulus above keeps any
		// overshoot, for example 0.04 seconds becomes about 0.007.
		float factor = cubic(noise[0],noise[1],noise[2],noise[3], Mathf.Clamp01 (secondsInNoiseSegment/noiseSegmentDuration));
		// Scaling by intensity also scales alpha, so an intensity of 0 gives a clear color.
		flickerColor = _intensity * Color.Lerp(flickerColor0, flickerColor1, factor);
		flickerScale = Mathf.Lerp(flickerScale0, flickerScale1, factor);
		
		
		secondsInNoiseSegment += Time.smoothDeltaTime;
	}
	
	public void disableEverything()
	{
		// Zeroes flickerColor; the sprite itself is hidden by disabling the renderer.
		updateFlicker(0.0f);
		intensity = 0.0f;
		targetIntensity = 0.0f;
		// Resetting to None lets the next Update pick up a Fry that is already under way.
		referenceState = Quadron.State.None;
		renderer.enabled = false;
	}
	
	public void enableEverything()
	{
		renderer.enabled = true;
		intensity = 0.0f;
		targetIntensity = 0.0f;
		referenceState = Quadron.State.None;
	}

	/// <summary>
	/// Cubic through the middle two samples: t = 0 gives y1, and t = 1 gives a0 + a1 + a2 + y1 =
	/// y2. Between them it can overshoot the samples, but the Lerp calls that use it clamp t.
	/// </summary>
	float cubic(float y0, float y1, float y2, float y3, float t)
	{
		float a_0,a_1,a_2;
		float t2 = t*t;
		a_0 = y3 - y2 - y0 + y1;
		a_1 = y0 - y1 - a_0;
		a_2 = y2 - y0;
		
		return a_0*t*t2+a_1*t2+a_2*t+y1;
	}
}
