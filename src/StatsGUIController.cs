/*
 * Controls the Stats game state. It registers Stats as its active state, finds the StatsComponent
 * among its children, and passes each fade-in and fade-out phase on to it after the base class has
 * run. Entering fade-in also plays one random effect from the sound array. Both the back button
 * and the platform escape action pop the game state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatsGUIController : GUIController
{
	private StatsComponent statsComponent;

	public SoundFXType[] sound;
	
	// ***** GUIController functions
	
	protected override void Start()
	{
		base.Start();
		
		this.activeStates.Add(GameState.Stats);

		this.statsComponent = this.GetComponentInChildren<StatsComponent>();
		
		if (this.statsComponent == null) {
			Debug.LogError("Failed to find stats component");
			return;
		}
	}
	
	protected override StateController.TransitionType currentTransitionType
	{
		get
		{
			return StateController.TransitionType.Full;
		}
	}
		
	protected override void Update()
	{
		base.Update();
	}
	
	protected override void enterFadeIn()
	{
		base.enterFadeIn();
		
		// The StatsComponent refreshes its widgets and posts StatsEnter inside this call, so the
		// data is current before the slide-in starts.
		this.statsComponent.enterFadeIn(this.gameState.nextState);
		
		this.playRandomSoundFX(this.sound);
	}
	
	protected override void updateFadeIn(float t)
	{
		base.updateFadeIn(t);
		
		// The raw t is passed through, and the component applies its own easing curve.
		this.statsComponent.updateFadeIn(t);
	}
	
	protected override void leaveFadeIn()
	{
		base.leaveFadeIn();
		
		this.statsComponent.leaveFadeIn();
	}
	
	protected override void enterFadeOut()
	{
		base.enterFadeOut();
		
		this.statsComponent.enterFadeOut();
	}
	
	protected override void updateFadeOut(float t)
	{
		base.updateFadeOut(t);
		
		this.statsComponent.updateFadeOut(t);
	}
	
	protected override void leaveFadeOut()
	{
		base.leaveFadeOut();
		
		this.statsComponent.leaveFadeOut();
	}
	
	private IEnumerator loadTutorial()
	{		
		yield return Application.LoadLevelAsync("" + ModeType.Mode000_Tutorial);
	}

	protected override void onStatsBackClicked()
	{
		base.onStatsBackClicked();
		
		this.popGameState(0.5f, false);
	}
	
	protected override void onPlatformEscape()
	{
		base.onPlatformEscape();
		
		// Escape pops only while the current state is Stats, so it does nothing during other
		// states.
		if (this.gameState != null && this.gameState.currentState == GameState.Stats) {
			this.popGameState(0.5f, false);
		}
	}
}
