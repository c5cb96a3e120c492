/*
 * Slides the options/pause panel vertically between its laid-out position and an off-screen one,
 * and switches which header and buttons show for the Options and Pause states. The owning
 * controller drives it with enter, update and leave calls for each fade, passing completion t from
 * 0 to 1 to the update calls. Start records the laid-out anchored position and parks the panel
 * off-screen, so initialPosition is only valid once Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsComponent : GUIObject {

	public Text optionsHeader;
	public Text pauseHeader;

	public Button tutorialButton;
	public Button resetGameButton;

	public GameButton quitButton;
	public GameButton replayButton;

	/// <summary>
	/// Captured from the anchored position in Start; hiddenPosition is the same point with y forced
	/// to 1500.
	/// </summary>
	private Vector3 initialPosition;
	private Vector3 hiddenPosition;

	//=============================================================================
	protected override void Start () {

		base.Start ();

		initialPosition = rectTransform.anchoredPosition;
		hiddenPosition = initialPosition;
		// Only y differs between the two positions, so every fade is a purely vertical slide.
		hiddenPosition.y = 1500;

		rectTransform.anchoredPosition = hiddenPosition;
	}

	//=============================================================================
	public void enterFadeIn(GameState s) {
		// Any state other than Options or Pause leaves headers and buttons as they were last
		// configured.
		switch(s) {
		case GameState.Options:
			prepareForOptions();
			break;
		case GameState.Pause:
			prepareForPause();
			break;
		}
		// Resets to off-screen so the slide always starts from the same place, even if a previous
		// fade was cut short.
		rectTransform.anchoredPosition = hiddenPosition;
	}
	public void updateFadeIn(float t) {

		// Ease-out curve: t=0.5 becomes 1-0.25=0.75, so the panel covers three quarters of the
		// distance by the halfway point and then settles.
		t = 1f - Mathf.Pow(1-t, 2);
		rectTransform.anchoredPosition = Vector3.Lerp (hiddenPosition, initialPosition, t);

	}
	public void leaveFadeIn() {

		rectTransform.anchoredPosition = initialPosition;

	}

	public void enterFadeOut() {

		rectTransform.anchoredPosition = initialPosition;

	}
	public void updateFadeOut(float t) {

		// Ease-in curve, the mirror of the fade-in: t=0.5 becomes 0.25, so the panel starts slowly
		// and speeds up as it leaves.
		t = Mathf.Pow (t, 2);
		rectTransform.anchoredPosition = Vector3.Lerp (initialPosition, hiddenPosition, t);

	}
	public void leaveFadeOut() {

		rectTransform.anchoredPosition = hiddenPosition;

	}

	//=============================================================================
	private void prepareForOptions() {

		optionsHeader.gameObject.SetActive (true);
		pauseHeader.gameObject.SetActive (false);

		tutorialButton.interactable = true;
		// Full-alpha label matches the enabled button; prepareForPause dims the same labels to
		// 0.25 alpha.
		tutorialButton.GetComponentInChildren<Text>().color = new Color(1f,1f,1f,1f);

		resetGameButton.interactable = true;
		resetGameButton.GetComponentInChildren<Text>().color = new Color(1f,1f,1f,1f);

		quitButton.gameObject.SetActive (false);
		replayButton.gameObject.SetActive (false);

	}
	private void prepareForPause() {

		optionsHeader.gameObject.SetActive (false);
		pauseHeader.gameObject.SetActive (true);

		tutorialButton.interactable = false;
		// Quarter alpha greys the label out, since only the button itself reacts to interactable.
		tutorialButton.GetComponentInChildren<Text>().color = new Color(1f,1f,1f,0.25f);

		resetGameButton.interactable = false;
		resetGameButton.GetComponentInChildren<Text>().color = new Color(1f,1f,1f,0.25f);

		// Quit and replay exist only in the pause layout; prepareForOptions hides them again.
		quitButton.gameObject.SetActive (true);
		replayButton.gameObject.SetActive (true);

	}

}
