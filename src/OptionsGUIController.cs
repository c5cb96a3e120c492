/*
 * Runs the options/pause canvas: it is active in Options and Pause, turns menu clicks into
 * game-state pushes, pops and confirmation dialogs, and animates the panel and backdrop children
 * during state transitions. The transition callbacks choose a fade-in when the next state is
 * Options or Pause and a fade-out when it is Stats, using the state controller's completion value
 * as t. The halfOut flag lets Stats open on top while the backdrop and canvas stay up. Transitions
 * reported as Partial skip the begin logic, so no fade starts for them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptionsGUIController : GUIController {

	Canvas myCanvas;

	private OptionsComponent optionsComponent;
	private OptionsBackdropComponent backdropComponent;

	/// <summary>
	/// True while Stats is being opened on top; fade-out then moves only the panel, and the
	/// backdrop and canvas stay visible.
	/// </summary>
	bool halfOut;

	bool loadTutorialOnIntermediate;

	public GameObject couponButton;

	//=============================================================================
	private int lastFadeInFrame = -1;

	//=============================================================================
	protected override void Start () {

		base.Start ();

		activeStates.Add (GameState.Options);
		activeStates.Add (GameState.Pause);
		inactiveStates.Add (GameState.Tutorial);

		optionsComponent = GetComponentInChildren<OptionsComponent> ();
		if(optionsComponent == null) {
			Debug.LogError ("Failed to find options component");
		}

		backdropComponent = GetComponentInChildren<OptionsBackdropComponent> ();
		if(backdropComponent == null) {
			Debug.LogError ("Failed to find options backdrop component");
		}

		myCanvas = GetComponent<Canvas> ();
		if(myCanvas == null) {
			Debug.LogError ("Failed to find canvas");
		}
		// Hidden until enterFadeIn enables it.
		myCanvas.enabled = false;

	}

	//=============================================================================
	protected override StateController.TransitionType currentTransitionType {
		get {
			// The Tutorial round trip and leaving Pause for ModeView or Overview are Partial;
			// every other pair is Full.
			if(gameState.currentState == GameState.Tutorial && gameState.nextState == GameState.Options) {
				return StateController.TransitionType.Partial;
			}
			if(gameState.currentState == GameState.Options && gameState.nextState == GameState.Tutorial) {
				return StateController.TransitionType.Partial;
			}
			if(gameState.currentState == GameState.Pause && gameState.nextState == GameState.ModeView) {
				return StateController.TransitionType.Partial;
			}
			if(gameState.currentState == GameState.Pause && gameState.nextState == GameState.Overview) {
				return StateController.TransitionType.Partial;
			}
			return StateController.TransitionType.Full;
		}
	}

	//=============================================================================

	protected override void onOptionsRestartClicked() {

		base.onOptionsRestartClicked ();

		popGameState (0.3f, true);

	}
	protected override void onOptionsQuitClicked() {

		base.onOptionsQuitClicked ();

		// Quitting only happens through onConfirmationYes once the player confirms.
		displayConfirmation (ConfirmationType.Quit);

	}
	protected override void onOptionsCreditsClicked() {

		base.onOptionsCreditsClicked ();

		pushGameState (GameState.Credits, 0.5f, false);
		 
	}

	protected override void onConfirmationYes(ConfirmationType type) {

		base.onConfirmationYes (type);

		if(type == ConfirmationType.Quit) {

			// WillQuitNow goes out before music stops and states pop, and JustQuitted only after
			// all three pops have been requested.
			postEvent(new CEGameEvent(CEGameEvent.Type.WillQuitNow));

			stopMusic(MusicType.Music002_Game);

			// The pops happen in order: the reset tied to Pause, then a 0.5 pop, then a 1 pop.
			popGameStateReset(GameState.Pause);
			popGameState(0.5f, false);
			popGameState(1f, true);

			postEvent(new CEGameEvent(CEGameEvent.Type.JustQuitted));
		}
		// Reset is only announced here; whatever listens to ResetGame does the work.
		if(type == ConfirmationType.ResetGame) {
			postEvent(new CEGameEvent(CEGameEvent.Type.ResetGame));
		}

	}

	protected override void onOptionsBackClicked() {

		base.onOptionsBackClicked ();

		popGameState (0.5f, false);

	}

	protected override void onPlatformEscape() {
		base.onPlatformEscape ();

		// Escape can arrive before a game state exists; it is ignored then.
		if(gameState == null) {
			return;
		}

		// Escape closes the panel only while Options or Pause is the current state; in any other
		// state it does nothing here.
		if(
			gameState.currentState == GameState.Options ||
			gameState.currentState == GameState.Pause
		) {
			popGameState(0.5f, false);
		}
	}

	protected override void onOptionsStatsClicked() {
		
		base.onOptionsStatsClicked ();
		 
		pushGameState (GameState.Stats, 0.5f, false);
		 
	}
	protected override void onOptionsTutorialClicked() {

		base.onOptionsTutorialClicked ();

		stopMusic (MusicType.Music001_Menu);
		// Cleared again by the next enterFadeIn.
		loadTutorialOnIntermediate = true;
		pushGameState (GameState.Tutorial, 1.0f, true);

	}
	protected override void onOptionsResetGameClicked() {

		base.onOptionsResetGameClicked ();

		displayConfirmation (ConfirmationType.ResetGame);
	}

	//=============================================================================
	protected override void enterFadeIn() {

		// Makes a second call in the same frame a no-op, so the sound, coupon check and panel
		// reset run once per frame.
		if(lastFadeInFrame == Time.frameCount) {
			return;
		}
		lastFadeInFrame = Time.frameCount;

		base.enterFadeIn ();

		// Coupon button shows only outside beta and while the full version is still locked.
		if(ControllerBase.areWeInBeta || isFullVersionUnlocked) {
			couponButton.SetActive (false);
		}
		else {
			couponButton.SetActive (true);
		}

		playSoundFX (SoundFXType.MenuIn);
		myCanvas.enabled = true;

		loadTutorialOnIntermediate = false;

		// Passes the state being entered so the panel picks the Options or Pause layout before
		// sliding in.
		optionsComponent.enterFadeIn (gameState.nextState);
		backdropComponent.enterFadeIn ();

	}
	protected override void updateFadeIn(float t) {

		base.updateFadeIn (t);

		optionsComponent.updateFadeIn (t);
		backdropComponent.updateFadeIn (t);

	}
	protected override void leaveFadeIn() {

		base.leaveFadeIn ();

		optionsComponent.leaveFadeIn ();
		backdropComponent.leaveFadeIn ();

	}

	protected override void enterFadeOut() {

		base.enterFadeOut ();

		optionsComponent.enterFadeOut ();
		// With halfOut the backdrop keeps its shown state, leaving it behind Stats.
		if(!halfOut) {
			backdropComponent.enterFadeOut ();
		}

	}
	protected override void updateFadeOut(float t) {

		base.updateFadeOut (t);

		optionsComponent.updateFadeOut (t);
		if(!halfOut) {
			backdropComponent.updateFadeOut (t);
		}

	}
	protected override void leaveFadeOut() {

		base.leaveFadeOut ();

		// Canvas stays enabled during a half-out so the backdrop remains drawn while Stats is on
		// screen.
		if(!halfOut) {
			myCanvas.enabled = false;
		}

		optionsComponent.leaveFadeOut ();
		if(!halfOut) {
			backdropComponent.leaveFadeOut ();
		}

	}

	IEnumerator loadTutorial() {
		// Concatenating with string.Empty turns the enum value into its name, which is used as the
		// scene name.
		yield return Application.LoadLevelAsync(string.Empty + ModeType.Mode000_Tutorial);
	}

	//=============================================================================
	protected override void onStateTransitionBegin() {

		base.onStateTransitionBegin ();

		// Partial transitions return before halfOut is touched or any fade is entered.
		if(currentTransitionType == StateController.TransitionType.Partial) {
			return;
		}

		// Going to Stats fades only the panel out; going to Options or Pause clears halfOut so a
		// later full fade-out also hides backdrop and canvas.
		if(gameState.nextState == GameState.Stats) {

			halfOut = true;
			enterFadeOut ();

		}
		else if(gameState.nextState == GameState.Options || gameState.nextState == GameState.Pause) {

			halfOut = false;
			enterFadeIn ();

		}

		base.onStateTransitionBegin ();

	}
	protected override void onStateTransitionUpdate() {

		base.onStateTransitionUpdate ();

		if(gameState.nextState == GameState.Stats) {
			// transitionCompletion is used directly as the 0 to 1 t of the fade.
			updateFadeOut(gameState.transitionCompletion);
		}
		else if(gameState.nextState == GameState.Options || gameState.nextState == GameState.Pause) {
			updateFadeIn (gameState.transitionCompletion);
		}

	}
	protected override void onStateTransitionEnd() {

		base.onStateTransitionEnd ();

		// Leave calls mirror the begin choice so each fade ends at its exact end position.
		if(gameState.nextState == GameState.Stats) {
			leaveFadeOut();
		}
		else if(gameState.nextState == GameState.Options || gameState.nextState == GameState.Pause) {
			leaveFadeIn ();
		}

	}
	protected override void onStateTransitionIntermediate() {

		base.onStateTransitionIntermediate ();

		// The tutorial scene is loaded at the intermediate point of the Options to Tutorial
		// transition, named from the enum value as in loadTutorial.
		if(gameState.currentState == GameState.Options && gameState.nextState == GameState.Tutorial) {
			Application.LoadLevel(string.Empty + ModeType.Mode000_Tutorial);
		}

	}
}
