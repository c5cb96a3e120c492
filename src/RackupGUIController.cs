/*
 * Runs the rackup screen shown after game over: it requests the Rackup state, fades its canvas in
 * with a random sound and a low-pass effect, and leaves either by reloading the mode's scene or by
 * popping back toward the menu. Replay, return and Escape while in Rackup all turn the low-pass
 * off before leaving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RackupGUIController : GUIController {

	public SoundFXType[] sound;

	protected override void Awake() {
		base.Awake ();
	}

	protected override void Start () {

		base.Start ();

		activeStates.Add (GameState.Rackup);

		canvas.enabled = false;

	}

	protected override StateController.TransitionType currentTransitionType {
		get {
			return StateController.TransitionType.Full;
		}
	}

	protected override void Update () {

		base.Update ();
	}

	protected override void onGameOver() {	

		base.onGameOver ();

		// Game over always requests Rackup, with duration 0.5.
		requestGameState (GameState.Rackup, 0.5f, false);
		 
	}

	protected override void onGameWillBeOverAfterCyclosCollapses() {
		base.onGameWillBeOverAfterCyclosCollapses();
	 
	}

	IEnumerator loadMode(string name) {
		yield return Application.LoadLevelAsync(name);
	}

	protected override void onRackupReplayClicked() {

		base.onRackupReplayClicked ();

		postEvent (new CEGameEvent (CEGameEvent.Type.ReplayPressed));

		enableLowPass (false);

		if (modeData != null) {
			// Scene name comes from the mode type's enum name; the async load starts before the
			// Mode state is requested, and nothing happens at all without modeData.
			StartCoroutine (loadMode (string.Empty + modeData.type));
			requestGameState (GameState.Mode, 0.5f, false);
		}

	}
	protected override void onRackupReturnClicked() {

		base.onRackupReturnClicked ();

		returnToMenu ();
	}

	protected override void onPlatformEscape() {

		base.onPlatformEscape ();

		if (gameState.areWeInState (GameState.Rackup)) {
			returnToMenu ();
		}

	}

	private void returnToMenu() {

		stopMusic (MusicType.Music002_Game);

		enableLowPass (false);

		postEvent (new CEGameEvent (CEGameEvent.Type.ReturnToMenuPressed));

		// Two pops with durations 0.5 and 0.7, requested in that order.
		popGameState (0.5f, false);
		popGameState (0.7f, true);

	}

	protected override void enterFadeIn() {
		 
		base.enterFadeIn ();

		playRandomSoundFX (sound);
		enableLowPass (true);

		canvasGroup.alpha = 0f;

		canvas.enabled = true;
	}
	protected override void updateFadeIn(float t) {
		 
		base.updateFadeIn (t);

		// Doubling finishes the fade in the first half: t=0.25 becomes 0.5, giving alpha 0.125,
		// and alpha is 1 from t=0.5 on.
		t = Mathf.Clamp01 (t * 2f);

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

		// Scaling by 1.5 makes alpha reach 0 at t=2/3: t=1/3 becomes 0.5, leaving alpha 0.125.
		t = Mathf.Clamp01 (1.5f * t);

		canvasGroup.alpha = Mathf.Pow (1f - t, 3f);

	}
	protected override void leaveFadeOut() {

		base.leaveFadeOut ();

		canvasGroup.alpha = 0f;

		canvas.enabled = false;

	}

}
