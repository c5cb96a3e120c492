/*
 * Runs the overview and mode-view canvas: it fades the whole canvas group in and out, keeps the
 * previous and next page buttons in step with pager events, and offers the welcome tutorial on the
 * first entry to Overview. Button interactability combines two inputs: page flags updated from
 * CEPager events, and previousNextButtonActivated, which state transitions and confirmation
 * answers toggle. updatePreviousNextButtons merges them and must run after either changes. Options
 * can be opened from Overview or ModeView, and accepting the welcome dialog stops menu music and
 * pushes Tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverviewGUIController : GUIController {

	//=============================================================================
	public Button previousPageButton;
	public Button nextPageButton;
	/// <summary>
	/// Defaults describe the first of several pages until the first CEPager event arrives.
	/// </summary>
	bool previousButtonHasPage = false;
	bool nextButtonHasPage = true;
	bool previousNextButtonActivated = true;

	private void updatePreviousNextButtons() {
		if(previousNextButtonActivated) {
			// Page flags apply only while activated; otherwise both arrows are disabled whatever
			// the page.
			previousPageButton.interactable = previousButtonHasPage;
			nextPageButton.interactable = nextButtonHasPage;
		}
		else {
			previousPageButton.interactable = false;
			nextPageButton.interactable = false;
		}
	}

	//=============================================================================
	protected override void Awake() {
		base.Awake ();
	}

	//=============================================================================
	protected override StateController.TransitionType currentTransitionType {
		get {
			return StateController.TransitionType.Full;
		}
	}

	//=============================================================================
	protected override void Start () {

		base.Start ();

		registerEventListeners ();

		activeStates.Add (GameState.Overview);
		activeStates.Add (GameState.ModeView);
		inactiveStates.Add (GameState.Mode);
		inactiveStates.Add (GameState.Rackup);
		inactiveStates.Add (GameState.Pause);
		inactiveStates.Add (GameState.Tutorial);

		canvas.enabled = false;
	}

	//=============================================================================
	private void registerEventListeners() {

		registerEventListener(typeof(CEPager), pagerEventListener, false);

	}

	//=============================================================================
	private void pagerEventListener(ConvexEvent e) {

		CEPager pagerEvent = e as CEPager;

		// Example: pageCount 3 at page 0 gives previous false, next true; at page 2, previous
		// true, next false; pageCount 1 disables both.
		previousButtonHasPage = (pagerEvent.currentPage > 0);
		nextButtonHasPage = (pagerEvent.currentPage < pagerEvent.pageCount-1);
		updatePreviousNextButtons();

	}

	//=============================================================================
	protected override void Update () {

		base.Update ();

	}

	//=============================================================================
	protected override void onEnterGameState(GameState s) {

		base.onEnterGameState (s);

		if(s == GameState.Overview) {
			checkFirstRun();
		}

	}

	//=============================================================================
	protected override void onStateTransitionBegin() {
		base.onStateTransitionBegin ();

		// Arrows stay usable only when the transition leads into Overview; heading into ModeView
		// or any other state disables them.
		if(gameState.nextState != GameState.Overview) {
			previousNextButtonActivated = false;
		}
		else {
			previousNextButtonActivated = true;
		}

		updatePreviousNextButtons();
	}

	private void updateArrows() {
		
		// A missing game state counts as not ModeView, so the arrows are enabled.
		if (gameState != null && gameState.currentState == GameState.ModeView) {
			previousNextButtonActivated = false;
		} else {
			previousNextButtonActivated = true;
		}

		updatePreviousNextButtons ();

	}

	//=============================================================================
	private void checkFirstRun() {

		// firstRun is cleared and the persistence data posted before the dialog opens, so the
		// welcome prompt appears only once.
		if(persistenceData != null && persistenceData.firstRun) {
			persistenceData.firstRun = false;
			postEvent (persistenceData);
			onFirstRun ();
		}

	}
	private void onFirstRun() {

		displayConfirmation (ConfirmationType.WelcomeTutorial);

	}

	//=============================================================================
	protected override void enterFadeIn() {

		base.enterFadeIn ();

		// Starts fully transparent before enabling the canvas so it never flashes at full opacity.
		canvasGroup.alpha = 0f;

		canvas.enabled = true;

	}
	protected override void updateFadeIn(float t) {

		base.updateFadeIn (t);

		// Cubic ease-in: t=0.5 gives alpha 0.125, so most of the fade happens near the end.
		canvasGroup.alpha = Mathf.Pow (t, 3f);

	}
	protected override void leaveFadeIn() {

		base.leaveFadeIn ();

		canvasGroup.alpha = 1f;

	}

	protected override void enterFadeOut() {

		base.enterFadeOut ();

		canvasGroup.alpha = 1f;

	}
	protected override void updateFadeOut(float t) {

		base.updateFadeOut (t);

		// Cubic fade-out: t=0.5 leaves alpha 0.125, so most of the drop happens early.
		canvasGroup.alpha = Mathf.Pow (1f-t, 3f);

	}
	protected override void leaveFadeOut() {

		base.leaveFadeOut ();

		canvasGroup.alpha = 0f;

		// Canvas is disabled only after alpha reaches 0, so it stops being drawn once invisible.
		canvas.enabled = false;

	}
	//=============================================================================
	protected override void onOverviewOptionsClicked() {

		base.onOverviewOptionsClicked ();

		// Ignores the click in any other state.
		if(gameState.areWeInState(GameState.Overview) || gameState.areWeInState(GameState.ModeView)) {
			pushGameState (GameState.Options, 0.5f, false);
		}

	}

	//=============================================================================
	protected override void onConfirmationYes(ConfirmationType type) {
		base.onConfirmationYes (type);

		// Answering a dialog re-checks whether the current state is ModeView and resets the arrows
		// from that.
		updateArrows ();

		if(type == ConfirmationType.WelcomeTutorial) {

			stopMusic(MusicType.Music001_Menu);
			pushGameState(GameState.Tutorial, 1.0f, true);

		}

	}
	protected override void onConfirmationNo(ConfirmationType type) {
		base.onConfirmationNo (type);

		updateArrows ();

	}

}
