using UnityEngine;

/// <summary>
/// Spins a child transform about Z at a fixed rate and can set the sprite's alpha while keeping its
/// original RGB.
/// </summary>
public class EffectRotator : MessageBehaviour
{
	public string childObjectToRotate;
	public float hertz = 1.0f;
	
	protected Transform objectToRotate;
	
	Color initialColor;
	SpriteRenderer spriteRenderer;
	
	public float alpha {
		set {
			
			if(spriteRenderer == null)
				return;
			
			// Starts from the colour captured in Awake, so only alpha changes and later tint edits
			// are overwritten.
			Color tmp		= initialColor;
			tmp.a			= value;
			spriteRenderer.color	= tmp;
		}
	}

	protected float angularVelocity {
		// Converts turns per second to radians per second; hertz 1 gives about 6.28.
		get { return 2.0f*Mathf.PI*hertz; }
	}
	
	#region Monobehaviour messages
	protected override void Awake ()
	{
		spriteRenderer	= GetComponent<SpriteRenderer>();
		
		if(spriteRenderer != null) {
			initialColor = spriteRenderer.color;
		}
		
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
		
		// Finding the child is slow, so I do it at Start
		objectToRotate = transform.Find(childObjectToRotate);
		
		if(objectToRotate == null) {
			// An empty or unmatched child name falls back to rotating this object itself.
			objectToRotate = transform;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Quaternion.Euler takes degrees, so the radian rate is converted first.
		objectToRotate.rotation *= Quaternion.Euler(0.0f, 0.0f, angularVelocity * Mathf.Rad2Deg * Time.deltaTime);
	}
	#endregion
}
