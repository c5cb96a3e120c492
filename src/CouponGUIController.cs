using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coupon screen of GameState.SubmitCoupon, opened by the options' coupon button. A code is
/// typed on its keypad and checked with the coupon server; a refused code shows refusedText. Its
/// back button is an OptionsBack button, which OptionsGUIController answers with a pop; Escape
/// pops here.
/// </summary>
public class CouponGUIController : GUIController
{
	public Text codeText;
	public GameObject refusedText;

	private string code = string.Empty;

	protected override void Start()
	{
		base.Start();

		activeStates.Add(GameState.SubmitCoupon);

		canvas.enabled = false;
	}

	protected override StateController.TransitionType currentTransitionType
	{
		get
		{
			return StateController.TransitionType.Full;
		}
	}

	protected override void onOptionsCouponClicked()
	{
		base.onOptionsCouponClicked();

		if (gameState.areWeInState(GameState.Options) || gameState.areWeInState(GameState.Pause))
		{
			pushGameState(GameState.SubmitCoupon, 0.5f, false);
		}
	}

	protected override void onPlatformEscape()
	{
		base.onPlatformEscape();

		if (gameState != null && gameState.currentState == GameState.SubmitCoupon)
		{
			popGameState(0.5f, false);
		}
	}

	/// <summary>
	/// Called by the keypad buttons with their character.
	/// </summary>
	public void typeCharacter(string c)
	{
		setCode(code + c);
		refusedText.SetActive(false);
	}

	/// <summary>
	/// Called by the submit button.
	/// </summary>
	public void submit()
	{
		if (code.Length == 0)
		{
			return;
		}

		refusedText.SetActive(!CouponServer.Redeem(code));
		setCode(string.Empty);
	}

	private void setCode(string c)
	{
		code = c;
		codeText.text = code;
	}

	protected override void enterFadeIn()
	{
		base.enterFadeIn();

		setCode(string.Empty);
		refusedText.SetActive(false);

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
