/*
 * Expands and fades a shockwave over duration seconds, sampling the scale and alpha envelopes by
 * the fraction of time elapsed. OnEnable resets the timer, the scale and the sprite alphas to zero
 * and enables the 2D collider, so each activation replays the effect. The collider is turned off
 * once disableColliderTime has passed.
 */
using UnityEngine;

public class Shockwave : MessageBehaviour
{
	public float duration				= 1.0f;
	public float disableColliderTime	= 0.5f;
	public float hack;
	public float[] scaleOverTime;
	public float[] alphaOverTime;
	
	Envelope scaleEnvelope				= new Envelope();
	Envelope alphaEnvelope				= new Envelope();
	float secondsRemaining;

	SpriteRenderer[] sprites;

	// This gets called when an object sets itself active if it's disactive
	protected override void OnEnable ()
	{
		base.OnEnable ();
		
		// Reactivate the shockwave
		secondsRemaining			= duration;
		transform.localScale		= new Vector3(0.0f, 0.0f, 1.0f);
		collider2D.enabled			= true;
		
		// Reset alphas
		if(sprites != null) {
			foreach(SpriteRenderer s in sprites) {
				Color tmp			= s.color;
				tmp.a				= 0.0f;
				s.color				= tmp;
			}
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		sprites						= GetComponentsInChildren<SpriteRenderer>();
	}

	protected override void Start ()
	{
		base.Start ();
		
		scaleEnvelope.values		= scaleOverTime;
		alphaEnvelope.values		= alphaOverTime;
	}
	
	void Update ()
	{
		secondsRemaining			-= Time.deltaTime;
		// Exposes the elapsed seconds in a public field.
		hack						= duration - secondsRemaining;
		float completionRatio		= Mathf.Clamp(1.0f - secondsRemaining / duration, 0.0f, 1.0f);
		
		// Example: duration 1 with disableColliderTime 0.5 turns the collider off halfway through.
		// Clamp01 caps a threshold set beyond duration at 1.
		if(completionRatio >= Mathf.Clamp01(disableColliderTime / duration)) {
			collider2D.enabled = false;
		}
		
		float scale				= scaleEnvelope.sample(completionRatio);
		transform.localScale	= new Vector3(scale, scale, 1.0f);
		
		if(sprites != null) {
			foreach(SpriteRenderer s in sprites) {
				Color tmp	= s.color;
				tmp.a		= alphaEnvelope.sample(completionRatio);
				s.color		= tmp;
			}
		}
	}
}
