/*
 * Draws one Quadron beam: every frame it advances the shader's _Scroll value and eases the alpha
 * of the material's _BaseColor and _ActiveColor toward per-phase intensities chosen by state,
 * which Quadron writes. Quadron switches its collider and calls disableEverything and
 * enableEverything around spawning, and QuadronLaserEye reads state and colorTransitionSpeed.
 */
using UnityEngine;

public class QuadronLaser : MessageBehaviour 
{
	public Quadron.State state;

	private Color _baseColor;
	/// <summary>
	/// Once a color has been set, the getter returns the cached value instead of reading the
	/// material.
	/// </summary>
	private bool baseColorValid;
	public Color baseColor
	{
		get
		{
			if(baseColorValid == true)
			{
				return _baseColor;
			}
			return renderer.material.GetColor("_BaseColor");
		}
		set
		{
			_baseColor = value;
			baseColorValid = true;
			renderer.material.SetColor("_BaseColor", value);
		}
	}

	private Color _activeColor;
	private bool activeColorValid;
	public Color activeColor
	{
		get 
		{
			if(activeColorValid == true)
			{
				return _activeColor;
			}
			return renderer.material.GetColor("_ActiveColor");
		}
		set 
		{
			_activeColor = value;
			activeColorValid = true;
			renderer.material.SetColor("_ActiveColor", value);		
		}
	}
	
	private float _laserScroll;
	private float laserScroll
	{
		get
		{
			return _laserScroll;
		}
		set
		{
			_laserScroll = value;
			renderer.material.SetFloat("_Scroll", _laserScroll);
		}
	}

	public bool laserActive
	{
		get;
		set;
	}

	// configurable params
	public float inactiveBaseIntensity;
	public float inactiveLaserIntensity;
	public float warningBaseIntensity;
	public float warningLaserIntensity = 0.5f;
	public float fryBaseIntensity;
	public float fryLaserIntensity;
	public float laserScrollSpeed = 2.0f;
	public float colorTransitionSpeed = 10.0f;
	
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		// Both alphas start at zero so the first phase fades them in.
		Color c = baseColor;
		c.a = 0.0f;
		baseColor = c;

		c = activeColor;
		c.a = 0.0f;
		activeColor = c;
	}

	void Update()
	{
		// do some scrolling
		float scroll = laserScroll;
		scroll += Time.deltaTime * laserScrollSpeed;
		// Wraps the value into the range 0 to 1; for example, 0.98 + 0.016 × 2 = 1.012 becomes
		// 0.012.
		scroll %= 1.0f;
		laserScroll = scroll;

		// then follow visual state updates
		switch(state)
		{
			case Quadron.State.Inactive:
			updateInactive();
			break;
			
			case Quadron.State.Warning:
			updateWarning();
			break;
			
			case Quadron.State.Fry:
			updateFry();
			break;
		}
	}

	private Color fadeColor(Color current, float targetAlpha)
	{
		Color c = current;
		// Closes a fraction deltaTime × speed of the gap each frame; at 60 fps and a speed of 10,
		// that is about a sixth. Lerp clamps the fraction at 1.
		c.a = Mathf.Lerp(c.a, targetAlpha, Time.deltaTime * colorTransitionSpeed);
		return c;
	}

	void updateInactive()
	{
		baseColor = fadeColor(baseColor, inactiveBaseIntensity);
		activeColor = fadeColor(activeColor, inactiveLaserIntensity);
	}
	
	void updateWarning()
	{
		baseColor = fadeColor(baseColor, warningBaseIntensity);
		activeColor = fadeColor(activeColor, warningLaserIntensity);
	}
	
	void updateFry()
	{
		baseColor = fadeColor(baseColor, fryBaseIntensity);
		activeColor = fadeColor(activeColor, fryLaserIntensity);
	}

	/// <summary>
	/// Hides the beam completely: renderer off, sprite and both color alphas at 0, collider off.
	/// </summary>
	public void disableEverything()
	{
		renderer.enabled = false;
		Color c = GetComponent<SpriteRenderer>().color;
		c.a = 0.0f;
		GetComponent<SpriteRenderer>().color = c;
		collider2D.enabled = false;
		c = baseColor;
		c.a = 0.0f;
		baseColor = c;
		c = activeColor;
		c.a = 0.0f;
		activeColor = c;
	}

	/// <summary>
	/// The sprite becomes visible again, but the color alphas stay at 0 for the state updates to
	/// fade in. The collider is left to Quadron's laserCollisions.
	/// </summary>
	public void enableEverything()
	{
		// we're going to fade back in the lightning effect
		Color c = baseColor;
		c.a = 0.0f;
		baseColor = c;
		c = activeColor;
		c.a = 0.0f;
		activeColor = c;
		
		c = GetComponent<SpriteRenderer>().color;
		c.a = 1.0f;
		GetComponent<SpriteRenderer>().color = c;
		renderer.enabled = true;
	}
}
