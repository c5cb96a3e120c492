using UnityEngine;

/// <summary>
/// Shows the question of a CEConfirmation as an overlay, leaving the game state as it is, and
/// answers with a CEConfirmationResult on ConfirmationYes or ConfirmationNo. A state change while
/// a question is open answers it with no.
/// </summary>
public class ConfirmationGUIController : GUIController
{
	public GameObject welcomeTutorialQuestion;
	public GameObject resetGameQuestion;
	public GameObject quitQuestion;

	private ConfirmationType shownType = ConfirmationType.None;

	protected override void Start()
	{
		base.Start();

		registerEventListener(typeof(CEConfirmation), confirmationEventListener);

		canvas.enabled = false;
	}

	private void confirmationEventListener(ConvexEvent e)
	{
		shownType = (e as CEConfirmation).type;

		welcomeTutorialQuestion.SetActive(shownType == ConfirmationType.WelcomeTutorial);
		resetGameQuestion.SetActive(shownType == ConfirmationType.ResetGame);
		quitQuestion.SetActive(shownType == ConfirmationType.Quit);

		playSoundFX(SoundFXType.MenuIn);
		canvas.enabled = true;
	}

	protected override void onConfirmationYesClicked()
	{
		base.onConfirmationYesClicked();

		answer(true);
	}

	protected override void onConfirmationNoClicked()
	{
		base.onConfirmationNoClicked();

		answer(false);
	}

	protected override void onSwitchToGameStateStarted(GameState s)
	{
		base.onSwitchToGameStateStarted(s);

		answer(false);
	}

	/// <summary>
	/// Hides the overlay before posting, so a listener may ask the next question at once.
	/// </summary>
	private void answer(bool yes)
	{
		if (shownType == ConfirmationType.None)
		{
			return;
		}

		ConfirmationType type = shownType;
		shownType = ConfirmationType.None;
		canvas.enabled = false;

		postEvent(new CEConfirmationResult(type, yes));
	}
}
