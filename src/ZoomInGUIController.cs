/*
 * Controls the zoom-in screen shown in the ModeView state. Start registers for menu events, fills
 * the base controller's active and inactive state lists, finds the five zoom-in child components
 * and turns the canvas off. Each fade phase runs the base class first and then the same phase on
 * all five components in a fixed order. The canvas is switched on at the start of fade-in and off
 * only after fade-out completes. Menu events carry the focused mode button, and its mode is copied
 * to the menu component.
 */
using UnityEngine;

public class ZoomInGUIController : GUIController
{
	private ZoomInMenuComponent zoomInComponent;
	private ZoomInModeName zoomInModeName;
	private ZoomInScoreNumber zoomInScoreNumber;
	private ZoomInScoreLabel zoomInScoreLabel;
	private ZoomInNextScoreNumber zoomInNextScoreNumber;
	
	// menu events
	private ModeType currentlyFocusedMode;
	
	// ***** GUIController functions
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
		
		// register events
		this.registerEventListeners();
		
		// Adds ModeView to the active list and Mode, Rackup, Pause and Tutorial to the inactive
		// list that the base controller keeps.
		this.activeStates.Add(GameState.ModeView);

		this.inactiveStates.Add(GameState.Mode);
		this.inactiveStates.Add(GameState.Rackup);
		this.inactiveStates.Add(GameState.Pause);
		this.inactiveStates.Add(GameState.Tutorial);
		
		// find zoom in text
		this.zoomInComponent = this.GetComponentInChildren<ZoomInMenuComponent>();
		
		if (this.zoomInComponent == null) {
			Debug.LogError("Failed to find zoom in component");
		}
		
		// find zoom in mode name component
		this.zoomInModeName = this.GetComponentInChildren<ZoomInModeName>();
		
		if (this.zoomInModeName == null) {
			Debug.LogError("Failed to find zoom in mode name component");
		}
		
		// find zoom in score number component
		this.zoomInScoreNumber = this.GetComponentInChildren<ZoomInScoreNumber>();
		
		if (this.zoomInScoreNumber == null) {
			Debug.LogError("Failed to find zoom in score number component");
		}

		// find zoom in score label component
		this.zoomInScoreLabel = this.GetComponentInChildren<ZoomInScoreLabel>();
		
		if (this.zoomInScoreLabel == null) {
			Debug.LogError("Failed to find zoom in your score label component");
		}
		
		// find zoom in next score number component
		this.zoomInNextScoreNumber = this.GetComponentInChildren<ZoomInNextScoreNumber>();
		
		if (this.zoomInNextScoreNumber == null) {
			Debug.LogError("Failed to find zoom in next score number component");
		}

		// start disabled
		this.canvas.enabled = false;
	}
	
	/// <summary>
	/// Subscribes menuEventListener to every CEMenuEvent; it runs first in Start, before the child
	/// components are looked up.
	/// </summary>
	private void registerEventListeners()
	{
		// menu events
		this.registerEventListener(typeof(CEMenuEvent), this.menuEventListener, false);	
	}
	
	protected override void onStateTransitionBegin()
	{
		base.onStateTransitionBegin();
	}
	
	protected override StateController.TransitionType currentTransitionType
	{
		get
		{
			// Always reports a Full transition, the same value the stats controller returns.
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
		
		// The canvas is enabled before any component enters fade-in, so their first animated
		// frames are visible; it stays on through fade-out.
		this.canvas.enabled = true;
		
		this.zoomInComponent.enterFadeIn();
		this.zoomInModeName.enterFadeIn();
		this.zoomInScoreNumber.enterFadeIn();
		this.zoomInScoreLabel.enterFadeIn();
		this.zoomInNextScoreNumber.enterFadeIn();
	}
	
	protected override void updateFadeIn(float t)
	{
		base.updateFadeIn(t);
		
		// All five components receive the same t, so they animate in step.
		this.zoomInComponent.updateFadeIn(t);
		this.zoomInModeName.updateFadeIn(t);
		this.zoomInScoreNumber.updateFadeIn(t);
		this.zoomInScoreLabel.updateFadeIn(t);
		this.zoomInNextScoreNumber.updateFadeIn(t);
	}
	
	protected override void leaveFadeIn()
	{
		base.leaveFadeIn();
		
		this.zoomInComponent.leaveFadeIn();
		this.zoomInModeName.leaveFadeIn();
		this.zoomInScoreNumber.leaveFadeIn();
		this.zoomInScoreLabel.leaveFadeIn();
		this.zoomInNextScoreNumber.leaveFadeIn();
	}
	
	protected override void enterFadeOut()
	{
		base.enterFadeOut();
		
		this.zoomInComponent.enterFadeOut();
		this.zoomInModeName.enterFadeOut();
		this.zoomInScoreNumber.enterFadeOut();
		this.zoomInScoreLabel.enterFadeOut();
		this.zoomInNextScoreNumber.enterFadeOut();
	}
	
	protected override void updateFadeOut(float t)
	{
		base.updateFadeOut(t);
		
		// Fade-out also hands the same t to every component, which keeps them in step until the
		// canvas is turned off.
		this.zoomInComponent.updateFadeOut(t);
		this.zoomInModeName.updateFadeOut(t);
		this.zoomInScoreNumber.updateFadeOut(t);
		this.zoomInScoreLabel.updateFadeOut(t);
		this.zoomInNextScoreNumber.updateFadeOut(t);
	}
	
	protected override void leaveFadeOut()
	{
		base.leaveFadeOut();
		
		this.zoomInComponent.leaveFadeOut();
		this.zoomInModeName.leaveFadeOut();
		this.zoomInScoreNumber.leaveFadeOut();
		this.zoomInScoreLabel.leaveFadeOut();
		this.zoomInNextScoreNumber.leaveFadeOut();
		// Disabled only after every component has finished fade-out, so the last frame of the exit
		// animation is still drawn.
		this.canvas.enabled = false;
	}
	
	private void menuEventListener(ConvexEvent e)
	{
		CEMenuEvent menuEvent = e as CEMenuEvent;
		
		// The focused mode is read from the event's mode button and stored on the menu component,
		// which keeps it for later use such as unlock clicks.
		this.zoomInComponent.currentlyFocusedMode = menuEvent.modeButton.mode;		
	}

	protected override void onModeViewUnlockClicked()
	{
		base.onModeViewUnlockClicked();
		
		// Passes the unlock click to the menu component after the base handler has run.
		this.zoomInComponent.onModeViewUnlockClicked();
	}
}
