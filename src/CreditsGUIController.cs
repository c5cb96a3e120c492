using UnityEngine;

/// <summary>
/// Shows the credits while GameState.Credits is active. Its back button is an OptionsBack button,
/// which OptionsGUIController answers with a pop; Escape pops here.
/// </summary>
public class CreditsGUIController : GUIController
{
	protected override void Start()
	{
		base.Start();

		activeStates.Add(GameState.Credits);

		canvas.enabled = false;
	}

	protected override StateController.TransitionType currentTransitionType
	{
		get
		{
			return StateController.TransitionType.Full;
		}
	}

	protected override void onPlatformEscape()
	{
		base.onPlatformEscape();

		if (gameState != null && gameState.currentState == GameState.Credits)
		{
			popGameState(0.5f, false);
		}
	}

	protected override void enterFadeIn()
	{
		base.enterFadeIn();

		canvasGroup.alpha = 0f;
		canvas.enabled = true;
	}

	protected override void updateFadeIn(float t)
	{
		base.updateFadeIn(t);

		canvasGroup.alpha = t;
	}

	protected override void leaveFadeIn()
	{
		base.leaveFadeIn();

		canvasGroup.alpha = 1f;
	}

	protected override void updateFadeOut(float t)
	{
		base.updateFadeOut(t);

		canvasGroup.alpha = 1f - t;
	}

	protected override void leaveFadeOut()
	{
		base.leaveFadeOut();

		canvasGroup.alpha = 0f;
		canvas.enabled = false;
	}
}
