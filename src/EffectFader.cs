/*
 * Tints a sprite through a timed sequence: it stays black for initialDelay seconds, brightens
 * along a quarter sine over fadeInDuration, then darkens over fadeOutDuration and settles in a
 * final idle state. OnEnable resets the clock and the state, so re-enabling the object replays the
 * whole sequence. Update walks states 0 to 3 in order and calls the leave and enter hooks at each
 * boundary. Because the boundary checks fall through, a single long frame can cross more than one
 * boundary.
 */
using UnityEngine;

public class EffectFader : MessageBehaviour
{
	public float initialDelay;
	public float fadeInDuration		= 1.0f;
	public float fadeOutDuration	= 1.0f;

	float secondsAlive;
	float stateCompletionRatio;
	int state					= -1;
	SpriteRenderer spriteRenderer;

	float alpha {
		set {
			if(spriteRenderer == null)
				return;
		
			// The value goes into all three colour channels and alpha stays at 1, so this scales
			// brightness rather than transparency.
			spriteRenderer.color = new Color(value, value, value);
		}
	}

	#region Monobehaviour messages
	protected override void OnEnable ()
	{
		base.OnEnable ();
		
		spriteRenderer = GetComponent<SpriteRenderer>();
		if(spriteRenderer == null) {
			Debug.LogError("EffectFader: Failed to find sprite renederer in object: " + name);
			Debug.Break();
		}
		
		alpha = 0.0f;
		secondsAlive				= 0.0f;
		stateCompletionRatio		= 0.0f;
		enterInitialDelay();
		// State is set after enterInitialDelay, so Update begins in the delay phase with the
		// sprite black.
		state						= 0;
	}
	
	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
	}

	void Update ()
	{
		secondsAlive				+= Time.smoothDeltaTime;
		
		if(state == 0) {
			stateCompletionRatio	= Mathf.Clamp(secondsAlive/initialDelay, 0.0f, 1.0f);
			
			updateInitialDelay();
		}
		
		if(secondsAlive < initialDelay) {
			return;
		}
		else {
			if(state == 0) {
				stateCompletionRatio	= 1.0f;		
				leaveInitialDelay();
				
				stateCompletionRatio	= 0.0f;
				enterFadeIn();
				state					= 1;
			}
		}
		
		if(state == 1) {
			// Example: with initialDelay 1 and fadeInDuration 2, at secondsAlive 2 the ratio is
			// (2-1)/2 = 0.5 and the brightness becomes sin(pi/4), about 0.71.
			stateCompletionRatio	= Mathf.Clamp( (secondsAlive - initialDelay)/fadeInDuration, 0.0f, 1.0f);
			
			updateFadeIn();
		}
		
		if(secondsAlive < initialDelay + fadeInDuration) {
			return;
		}
		else {
			if(state == 1) {
				stateCompletionRatio	= 1.0f;
				
				leaveFadeIn();
				
				stateCompletionRatio	= 0.0f;
				enterFadeOut();
				state					= 2;
			}
		}
		
		if(state == 2) {
			stateCompletionRatio	= Mathf.Clamp( (secondsAlive - initialDelay - fadeInDuration)/fadeOutDuration, 0.0f, 1.0f);
			
			updateFadeOut();
		}		

		if(secondsAlive < initialDelay + fadeInDuration + fadeOutDuration) {
			return;
		}
		else {
			if(state == 2) {
				stateCompletionRatio 	= 1.0f;
			
				leaveFadeOut();
			
				// State 3 matches no branch, so later frames only keep advancing secondsAlive.
				state 					= 3;
			}
		}
	}
	#endregion
	
	#region State machine methods
	void enterInitialDelay ()
	{
		alpha = 0.0f;
	}

	void updateInitialDelay ()
	{
	}

	void leaveInitialDelay ()
	{
	}

	void enterFadeIn ()
	{
	}

	void updateFadeIn ()
	{
		alpha						= Mathf.Sin(stateCompletionRatio * Mathf.PI * 0.5f);
	}

	void leaveFadeIn ()
	{
		alpha						= 1.0f;
	}

	void enterFadeOut ()
	{
	}

	void updateFadeOut ()
	{
		// The sine from pi/2 to pi runs from 1 down to 0, mirroring the fade-in curve.
		alpha						= Mathf.Sin(stateCompletionRatio * Mathf.PI * 0.5f + Mathf.PI * 0.5f);
	}

	void leaveFadeOut ()
	{
		alpha						= 0.0f;
	}
	#endregion
}
