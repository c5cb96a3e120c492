using UnityEngine;

/// <summary>
/// The screen flash: on a transition whose request asked for screenFlash, its canvas fades in
/// to full at the intermediate step, where scenes are swapped, and out again by the end.
/// </summary>
public class FaderGUIController : GUIController
{
	private bool flashing;

	protected override void Start()
	{
		base.Start();

		canvas.enabled = false;
	}

	protected override void onStateTransitionBegin()
	{
		base.onStateTransitionBegin();

		flashing = gameState.lastTransitionRequest != null && gameState.lastTransitionRequest.screenFlash;
		if (!flashing)
		{
			return;
		}

		log("Screen flash: " + gameState.currentState + " -> " + gameState.nextState);

		canvasGroup.alpha = 0f;
		canvas.enabled = true;
	}

	protected override void onStateTransitionUpdate()
	{
		base.onStateTransitionUpdate();

		if (flashing)
		{
			canvasGroup.alpha = 1f - Mathf.Abs(2f * gameState.transitionCompletion - 1f);
		}
	}

	protected override void onStateTransitionEnd()
	{
		base.onStateTransitionEnd();

		if (flashing)
		{
			flashing = false;
			canvasGroup.alpha = 0f;
			canvas.enabled = false;
		}
	}
}
