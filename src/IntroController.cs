/*
 * Drives the intro screen and its transition to the overview. A tap outside the exit button
 * requests the Overview state, and back or escape returns to Intro. The base StateController calls
 * the fade hooks. Fade-in brings the camera from the menu position back to its starting position
 * and closes the doors. Fade-out moves the camera to the menu position and opens the doors and
 * streak. The fade-in hooks skip their animation while the game is still Loading. Leaving fade-in
 * posts a start-screen event that enables the start-screen widgets, and entering fade-out posts
 * one that disables them.
 */
using UnityEngine;

public class IntroController : StateController
{
	public IntroDoor upDoor;
	public IntroDoor downDoor;
	public IntroStreak streak;
	
	public Camera menuCamera;
	public Transform cameraMenuPosition;
	public SoundFXType[] inSounds;
	public SoundFXType[] outSounds;
	public float transitionDuration = 1.0f;
	
	Vector3 cameraInitialPosition;
	
	RectTransform exitButton;
	/// <summary>
	/// Reused buffer for GetWorldCorners, which fills four corners; index 0 is bottom-left and
	/// index 2 is top-right.
	/// </summary>
	Vector3[] exitButtonCorners = new Vector3[4];

	#region StateController overrides
	protected override TransitionType currentTransitionType {
		get {
			return TransitionType.Full;
		}
	}
	#endregion
	
	#region Monobehaviour messages
	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		
		discoverExitButton();
		activeStates.Add(GameState.Intro);
		// Captured once at Start; the fade hooks lerp between this position and
		// cameraMenuPosition.
		cameraInitialPosition = menuCamera.transform.position;
	}

	void discoverExitButton ()
	{
		// If no object is found, exitButton keeps its old value; at Start it therefore stays null,
		// and every tap then requests Overview.
		GameObject exitButtonObject = GameObject.Find("ExitButton");
		if(exitButtonObject == null)
			return;
		
		exitButton = exitButtonObject.GetComponent<RectTransform>();
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
		
		handleInput();
	}
	#endregion

	void handleInput() {
		if(gameState == null)
			return;
		
		if(gameState.currentState != GameState.Intro)
			return;
		
		// Only the first touch that began this frame is handled.
		foreach(Touch t in Input.touches)
			if(t.phase == TouchPhase.Began) {
				tap(t.position.x, t.position.y);
				break;
		}
	}
	
	void tap(float x, float y)
	{	
		if(exitButton != null) {
			exitButton.GetWorldCorners(exitButtonCorners);
			Vector2 exitButtonMin = new Vector2(exitButtonCorners[0].x, exitButtonCorners[0].y);
			Vector2 exitButtonMax = new Vector2(exitButtonCorners[2].x, exitButtonCorners[2].y);
			
			// A tap inside the exit button's rectangle does nothing here, so pressing the button
			// does not also start the transition.
			if(x >= exitButtonMin.x && x <= exitButtonMax.x 
				&& y >= exitButtonMin.y && y <= exitButtonMax.y) {
			}
			else {				
				requestGameState(GameState.Overview, transitionDuration, false);
			}
		}
		else {
			requestGameState(GameState.Overview, transitionDuration, false);
		}
	}
	
	#region ControllerBase overrides
	protected override void onOverviewBackClicked ()
	{
		base.onOverviewBackClicked ();
	
		if(gameState.areWeInState(GameState.Overview)) {
			requestGameState(GameState.Intro, transitionDuration, false);
		}
	}
	#endregion
	
	#region StateController overrides
	protected override void enterFadeIn ()
	{
		base.enterFadeIn ();
		
		discoverExitButton();
		startMusic(MusicType.Music001_Menu);
		
		// While Loading, only the music and the exit-button lookup run; the camera and doors are
		// left untouched.
		if(gameState.currentState == GameState.Loading)
			return;
		
		playRandomSoundFX(outSounds);
		menuCamera.transform.position	= cameraMenuPosition.position;
		upDoor.enterClose();
		downDoor.enterClose();
		if(streak != null)
			streak.enterClose();
	}

	protected override void updateFadeIn (float t)
	{
		base.updateFadeIn (t);
		
		if(gameState.currentState == GameState.Loading)
			return;
		
		// SmoothStep eases t, so the camera starts and stops slowly; at t = 0.5 it is exactly
		// halfway.
		menuCamera.transform.position	= Vector3.Lerp(cameraMenuPosition.position, cameraInitialPosition, Mathf.SmoothStep(0.0f, 1.0f, t));
		upDoor.updateClose(t);
		downDoor.updateClose(t);
		if(streak != null)
			streak.updateClose(t);
	}

	protected override void leaveFadeIn ()
	{
		base.leaveFadeIn ();
		
		// Posted before the Loading check, so the start-screen widgets also appear after the first
		// fade-in from Loading.
		postEvent(new CEStartScreen(true));

		if(gameState.currentState == GameState.Loading)
			return;
		
		menuCamera.transform.position = cameraInitialPosition;
		upDoor.leaveClose();
		downDoor.leaveClose();
		if(streak != null)
			streak.leaveClose();
	}
	
	protected override void enterFadeOut ()
	{
		base.enterFadeOut ();
		
		discoverExitButton();
		playRandomSoundFX(inSounds);
		postEvent(new CEStartScreen(false));
		
		menuCamera.transform.position = cameraInitialPosition;
		upDoor.enterOpen();
		downDoor.enterOpen();
		if(streak != null)
			streak.enterOpen();
	}

	protected override void updateFadeOut (float t)
	{
		base.updateFadeOut (t);
		
		menuCamera.transform.position	= Vector3.Lerp(cameraInitialPosition, cameraMenuPosition.position, Mathf.SmoothStep(0.0f, 1.0f, t));
		upDoor.updateOpen(t);
		downDoor.updateOpen(t);
		if(streak != null)
			streak.updateOpen(t);
	}

	protected override void leaveFadeOut ()
	{
		base.leaveFadeOut ();
		
		menuCamera.transform.position = cameraMenuPosition.position;
		upDoor.leaveOpen();
		downDoor.leaveOpen();
		if(streak != null)
			streak.leaveOpen();
	}
	#endregion
	
	protected override void onStartScreenExitClicked ()
	{
		base.onStartScreenExitClicked ();
		
		Application.Quit();
	}

	protected override void onPlatformEscape ()
	{
		base.onPlatformEscape ();
		
		if(gameState == null)
			return;
		
		// Escape quits from Intro and goes back to Intro from Overview.
		if(gameState.areWeInState(GameState.Intro))
			Application.Quit();
		
		if(gameState.areWeInState(GameState.Overview))
			requestGameState(GameState.Intro, transitionDuration, false);
	}
}
