/*
 * Floats a points label upward while it slows down and fades, then reports that it has ended.
 * reset writes the event's argument into every child TextMesh. OnEnable restores full opacity and
 * the start velocity, so a reused object replays the effect. When velocity reaches zero it posts
 * CESpecialFXDied and deactivates itself.
 */
using UnityEngine;

public class PointsCollected : SpecialEffectController
{
	public float startVelocity		= 6.0f;
	public float acceleration		= -10.0f;
	
	float velocity;
	TextMesh[] textMeshes;
	
	float alpha {
		set {
			if(textMeshes == null)
				return;
			
			// Set color
			foreach(TextMesh textMesh in textMeshes) {
				Color tmp					= textMesh.renderer.material.color;
				tmp.a						= value;
				textMesh.renderer.material.color		= tmp;
			}
		}
	}
	
	#region Monobehaviour messages
	protected override void OnEnable ()
	{
		base.OnEnable ();
		
		alpha		= 1.0f;
		// With the defaults, velocity drops by 10 per second from 6, so the label rises for about
		// 0.6 s and travels about 1.8 units.
		velocity	= startVelocity;
	}

	protected override void Awake ()
	{
		base.Awake ();
	}
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		
		textMeshes		= GetComponentsInChildren<TextMesh>();
		if(textMeshes == null || textMeshes.Length == 0) {
			Debug.LogError("Could not find any text meshes!");
			Debug.Break();
		}
	}
	
	void Update ()
	{
		// Integrate
		velocity			+= Time.smoothDeltaTime * acceleration;
		
		// Died?
		if(velocity <= 0.0f) {
			// The rest of this Update still runs after deactivation, moving and fading the label
			// one last time.
			postEvent(new CESpecialFXDied(gameObject));
			gameObject.SetActive(false);
		}
		
		// Alpha from normalized velocity
		float t				= 1.0f - Mathf.Clamp(velocity / startVelocity, 0.0f, 1.0f);
		
		// Integrate
		Vector3 position	= transform.localPosition;
		position.y			+= Time.smoothDeltaTime * velocity;
		transform.localPosition	= position;

		// Lerp color
		alpha				= Mathf.Cos(Mathf.PI/2.0f * t);
	}
	#endregion

	#region Public API
	public override void reset (CESpecialFX specialFXEvent)
	{
		// Rewrite the text of every child text mesh with the argument
		TextMesh[] textMeshes		= GetComponentsInChildren<TextMesh>();
		foreach(TextMesh textMesh in textMeshes) {
			textMesh.text	= specialFXEvent.argument;
		}
	}
	#endregion
}
