using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuController : StateController
{
	////////////////////////////////////////
	// Variables
	////////////////////////////////////////
	public GameObject starEffect;
	
	// The modeButtons which are focusable in the menu.
	ModeButton[] modeButtons;
	
	// The camera we'll be orbiting.
	Camera menuCamera;
	float initialLargeFOV;
	
	// Warning! Don't set the resolution in the editor, I learned the hard way
	float currentResolutionX;
	float currentResolutionY;
	
	// We apply a different y-offset to make it look better.
	public Vector2 yOffset = Vector2.zero;
	public float getYOffset()
	{
		float answer = ModeButton.getParameterBasedOnAspect(yOffset);
		
		if (currentlyFocusedModeButton != null)
		{
			answer += ModeButton.getParameterBasedOnAspect(currentlyFocusedModeButton.YOffsetWhenZoomingInToThisButton);
		}
		
		return answer;
	}
	
	// parents of the Mode Buttons
	Transform modeButtonsParent;
	
	////////////////////////////////////////
	// Handling Touch
	////////////////////////////////////////
	class PointerData
	{
		public bool down = false;
		
		public Vector3 startPosition;
		public Vector3 finalDeviation;
		
		public Vector3 position;
		public Vector3 maxDeviation = Vector3.zero;
	}
	
	PointerData[] pointers = new PointerData[10];
	
	public float swipeThreshold = 10;
	public float swipeRatio = 2;
	
	////////////////////////////////////////
	// Positioning and orbiting.
	////////////////////////////////////////
	
	// Initial Mouse Position that we grab when we go into Orbiting
	Vector3 initialMousePosition;
	
	// Zooming In & Out between ModeView+Overview and ModeView+Mode
	public float zoomInDuration = 1.0f;
	float zoomOutDuration
	{
		get { return zoomInDuration; }
	}
	
	// from position and direction
	Vector3 positionBeforeZoomIn;
	Vector3 directionBeforeZoomIn;
	
	// to position and direction
	Vector3 positionAfterZoomIn;
	Vector3 directionAfterZoomIn;
	
	// State
	ModeButton currentlyFocusedModeButton;
	
	////////////////////////////////////////
	// Deep Zooming In & Out between ModeView+Overview and Mode
	////////////////////////////////////////
	
	// from position and direction
	Vector3 positionBeforeDeepZoomIn;
	Vector3 directionBeforeDeepZoomIn;
	
	// to position and direction
	Vector3 positionAfterDeepZoomIn;
	Vector3 directionAfterDeepZoomIn;
	
	////////////////////////////////////////
	// Boilerplate
	////////////////////////////////////////
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start ()
	{
		base.Start();
	
		for (int p = 0; p < 10; ++p)
		{
			pointers[p] = new PointerData();
		}
	
		activeStates.Add(GameState.Overview);
		activeStates.Add(GameState.Intro);
		
		inactiveStates.Add(GameState.Mode);
		inactiveStates.Add(GameState.Rackup);
		inactiveStates.Add(GameState.Pause);
		inactiveStates.Add(GameState.Tutorial);
	
		Object[] modeButtonObjects = FindObjectsOfType(typeof(ModeButton));
		if (modeButtonObjects == null || modeButtonObjects.Length == 0)
		{
			Debug.LogError("failed to find mode button objects");
			Debug.Break();
		}
		
		modeButtons = new ModeButton[modeButtonObjects.Length];
		
		for (int m = 0; m < modeButtonObjects.Length; ++m)
		{
			modeButtons[m] = modeButtonObjects[m] as ModeButton;
		}
		
		if (zoomInDuration <= 0)
		{
			Debug.LogError("Zoom In Duration is invalid: " + zoomInDuration);
			zoomInDuration = 5;
		}
		
		// bind world
		menuCamera = gameObject.GetComponent<Camera>();
		if (menuCamera == null)
		{
			Debug.LogError("Failed to find camera component");
			Debug.Break();
		}
		
		initialLargeFOV = menuCamera.fieldOfView;
		
		checkResolution();
	}
	
	protected override void onReturnToMenuPressed()
	{
		base.onReturnToMenuPressed();
		
		unloadScenes();
	}
	
	////////////////////////////////////////
	// Touch handling
	////////////////////////////////////////
	void pointerDown(int p)
	{
		if (p >= 10)
			return;
		
		pointers[p].startPosition = pointers[p].position;
		pointers[p].maxDeviation = Vector3.zero;
		pointers[p].down = true;
	}
	
	void pointerPosition(int p, Vector3 position)
	{
		if (p >= 10)
			return;
		
		pointers[p].position = position;
		if (pointers[p].down)
		{
			Vector3 deviation = pointers[p].position - pointers[p].startPosition;
			if (Mathf.Abs(deviation.x) > Mathf.Abs(pointers[p].maxDeviation.x))
			{
				pointers[p].maxDeviation.x = deviation.x;
			}
			
			if (Mathf.Abs(deviation.y) > Mathf.Abs(pointers[p].maxDeviation.y))
			{
				pointers[p].maxDeviation.y = deviation.y;
			}
		}
	}
	
	void pointerUp(int p)
	{
		if (p >= 10)
			return;

		pointers[p].finalDeviation = pointers[p].position - pointers[p].startPosition;
		pointers[p].down = false;
		bool found = false;
		
		if (Mathf.Abs(pointers[p].finalDeviation.x) >= swipeThreshold ||
			Mathf.Abs(pointers[p].finalDeviation.y) >= swipeThreshold)
		{
			if (Mathf.Abs(pointers[p].finalDeviation.x) >= Mathf.Abs(pointers[p].maxDeviation.y) * swipeRatio)
			{
				found = true;
				if (pointers[p].finalDeviation.x < 0)
				{
					this.postEvent(new CESwipe(CESwipe.Type.Left));
				}
				else
				{
					this.postEvent(new CESwipe(CESwipe.Type.Right));
				}
			}
			else if (Mathf.Abs(pointers[p].finalDeviation.y) >= Mathf.Abs(pointers[p].maxDeviation.x) * swipeRatio)
			{
				found = true;
				if (pointers[p].finalDeviation.y < 0)
				{
					this.postEvent(new CESwipe(CESwipe.Type.Down));
				}
				else
				{
					this.postEvent(new CESwipe(CESwipe.Type.Up));
				}
			}
		}
		
		if (!found && gameState != null && gameState.areWeInState(GameState.Overview))
		{
			raycastForPrimitive(pointers[p].position);
		}
	}
	
	void raycastForPrimitive(Vector3 pointerPosition)
	{
		Ray r = menuCamera.ScreenPointToRay(pointerPosition);
		RaycastHit rh;
		if (Physics.Raycast(r, out rh))
		{
			ModeButton modeButton = rh.collider.GetComponent<ModeButton>();
			if (modeButton != null)
			{
				onModeButtonTap(modeButton);
			}
		}
	}
	
	
	////////////////////////////////////////
	// Utilities
	////////////////////////////////////////
	void checkResolution(bool force = false)
	{
		if (force == false)
		{
			if (currentResolutionX == menuCamera.pixelRect.width)
			{
				if (currentResolutionY == menuCamera.pixelRect.height)
				{
					return;
				}
			}
		}
		
		currentResolutionX = menuCamera.pixelRect.width;
		currentResolutionY = menuCamera.pixelRect.height;
		
		if (currentResolutionY >= currentResolutionX)
		{
			menuCamera.fieldOfView = initialLargeFOV;
		}
		else
		{
			menuCamera.fieldOfView = initialLargeFOV * currentResolutionY / currentResolutionX;
		}
	}
	
	void handleInput()
	{
#if !UNITY_EDITOR
		foreach (Touch t in Input.touches)
		{
			pointerPosition(t.fingerId, new Vector3(t.position.x, t.position.y));
			if (t.phase == TouchPhase.Began)
			{
				pointerDown(t.fingerId);
			}
			else if (t.phase == TouchPhase.Ended)
			{
				pointerUp(t.fingerId);
			}
		}
#endif
	}
	
	////////////////////////////////////////
	// Main Loop
	////////////////////////////////////////	
	protected override void Update ()
	{
		base.Update();
		
		handleInput();
		checkResolution();
		
		if (gameState == null)
			return;
			
		if (gameState.transition)
			return;
		
		switch (gameState.currentState)
		{
			case GameState.Overview:
				updateOverview();
				break;
			
			case GameState.ModeView:
				updateModeView();
				break;
		}
	}
	
	IEnumerator loadMode()
	{
		yield return Application.LoadLevelAsync("" + currentlyFocusedModeButton.mode);
	}

	
	////////////////////////////////////////
	// Events
	////////////////////////////////////////
	protected override void onModeViewPlayClicked ()
	{
		base.onModeViewPlayClicked ();
		stopMusic(MusicType.Music001_Menu);
		pushGameState(GameState.Mode, 0.7f, true);
	}
	
	protected override void onOverviewBackClicked ()
	{
		base.onOverviewBackClicked ();
		if (gameState.areWeInState(GameState.ModeView))
		{
			popGameState(0.5f);
		}
	}
	
	protected override void onPlatformEscape()
	{
		base.onPlatformEscape();
		
		if (gameState.areWeInState(GameState.ModeView))
		{
			popGameState(0.5f);
		}		
	}
	
	protected override void onStateTransitionBegin()
	{
		base.onStateTransitionBegin();
		
		if (gameState.currentState == GameState.Overview &&
			gameState.nextState == GameState.ModeView)
		{
			enterZoomingIn();
		}
		
		if (gameState.currentState == GameState.ModeView &&
			gameState.nextState == GameState.Overview)
		{
			enterZoomingOut();
		}
		
		//-----------
		
		if (gameState.currentState == GameState.ModeView &&
			gameState.nextState == GameState.Mode)
		{
			enterDeepZoomingIn();
		}
		
		if (gameState.currentState == GameState.Mode ||
		    gameState.currentState == GameState.Pause ||
			gameState.currentState == GameState.Rackup)
		{
			if (gameState.nextState == GameState.ModeView)
			{
				enterDeepZoomingOut();
			}
		}

		if (gameState.currentState == GameState.Pause ||
			gameState.currentState == GameState.Rackup)
		{
			if (gameState.nextState == GameState.Overview)
			{
				enterDeepZoomingOutToOverview();
			}
		}
	}
	
	protected override void onStateTransitionUpdate()
	{
		base.onStateTransitionUpdate();
		
		if (gameState.currentState == GameState.Overview &&
			gameState.nextState == GameState.ModeView)
		{
			updateZoomingIn();
		}
		
		if (gameState.currentState == GameState.ModeView &&
			gameState.nextState == GameState.Overview)
		{
			updateZoomingOut();
		}
		
		//-----------
		
		if (gameState.currentState == GameState.ModeView &&
			gameState.nextState == GameState.Mode)
		{
			updateDeepZoomingIn();
		}
		
		if (gameState.currentState == GameState.Mode ||
		    gameState.currentState == GameState.Pause ||
			gameState.currentState == GameState.Rackup)
		{
			if (gameState.nextState == GameState.ModeView)
			{
				updateDeepZoomingOut();
			}
		}
		
		if (gameState.currentState == GameState.Pause ||
			gameState.currentState == GameState.Rackup)
		{
			if (gameState.nextState == GameState.Overview)
			{
				updateDeepZoomingOutToOverview();
			}
		}
	}
	
	protected override void onStateTransitionIntermediate()
	{		
		base.onStateTransitionIntermediate();
		
		// Special case
		if (gameState.currentState == GameState.ModeView &&
			gameState.nextState == GameState.Mode)
		{
			Application.LoadLevel("" + currentlyFocusedModeButton.mode);
		}
		if (gameState.currentState == GameState.Overview &&
			gameState.nextState == GameState.Tutorial)
		{
			Application.LoadLevel("" + ModeType.Mode000_Tutorial);
		}
		
	}
	
	protected override void onStateTransitionEnd()
	{
		base.onStateTransitionEnd();
		
		if (gameState.currentState == GameState.Overview &&
			gameState.nextState == GameState.ModeView)
		{
			leaveZoomingIn();
		}
		
		if (gameState.currentState == GameState.ModeView &&
			gameState.nextState == GameState.Overview)
		{
			leaveZoomingOut();
		}
		
		//-----------
		
		if (gameState.currentState == GameState.ModeView &&
			gameState.nextState == GameState.Mode)
		{
			leaveDeepZoomingIn();
		}
		
		if (gameState.currentState == GameState.Mode ||
		    gameState.currentState == GameState.Pause ||
			gameState.currentState == GameState.Rackup)
		{
			if (gameState.nextState == GameState.ModeView)
			{
				leaveDeepZoomingOut();
			}
		}
		
		if (gameState.currentState == GameState.Pause ||
			gameState.currentState == GameState.Rackup)
		{
			if (gameState.nextState == GameState.Overview)
			{
				leaveDeepZoomingOutToOverview();
			}
		}
	}
	
	void updateOverview()
	{
	}
	
	private void onModeButtonTap(ModeButton modeButton)
	{
		// Reaction to touching a mode button
		currentlyFocusedModeButton = modeButton;
		
		postEvent(new CEMenuEvent(CEMenuEvent.Type.ModeButtonClicked, modeButton));
		pushGameState(GameState.ModeView, 0.5f);
	}
	
	////////////////////////////////////////
	// Mode Button Camera Animations
	////////////////////////////////////////
	void enterZoomingIn()
	{
		positionBeforeZoomIn = this.transform.position;
		directionBeforeZoomIn = this.transform.forward;
		
		// We want to go towards the modeButton the same direction straight.
		directionAfterZoomIn = currentlyFocusedModeButton.transform.position - this.transform.position;
		directionAfterZoomIn.Normalize();
		
		positionAfterZoomIn = currentlyFocusedModeButton.transform.position
			- currentlyFocusedModeButton.getCameraCloseUpDistance() * directionAfterZoomIn;
		
		positionAfterZoomIn += new Vector3(0, getYOffset(), 0);
		
		CEMenuEvent e = new CEMenuEvent(CEMenuEvent.Type.EnterZoomIn, currentlyFocusedModeButton);
		e.modeButtonDisplacement = currentlyFocusedModeButton.getDisplacementWhenZoomingIn();
		postEvent(e);
	}
	
	void updateZoomingIn()
	{
		float t = gameState.transitionCompletion;
		postEvent(new CEMenuEvent(CEMenuEvent.Type.ZoomingIn, currentlyFocusedModeButton, t));
		
		float weight = 1 - Mathf.Pow(1 - t, 3);
		this.transform.position = Vector3.Lerp(
			positionBeforeZoomIn,
			positionAfterZoomIn,
			weight);

		this.transform.forward = Vector3.Slerp(
			directionBeforeZoomIn,
			directionAfterZoomIn,
			weight);
		
	}
	
	void leaveZoomingIn()
	{
		this.transform.position = positionAfterZoomIn;
		this.transform.forward = directionAfterZoomIn;
		postEvent(new CEMenuEvent(CEMenuEvent.Type.LeaveZoomIn, currentlyFocusedModeButton));
	}
	
	void enterModeView()
	{
		postEvent(new CEMenuEvent(CEMenuEvent.Type.EnterModeView, currentlyFocusedModeButton));
	}
	
	void updateModeView()
	{
		Vector3 desiredPositionAfterZoomIn = currentlyFocusedModeButton.transform.position
			- currentlyFocusedModeButton.getCameraCloseUpDistance() * directionAfterZoomIn;
		
		desiredPositionAfterZoomIn += new Vector3(0, getYOffset(), 0);
		
		this.transform.position = Vector3.Lerp(this.transform.position, desiredPositionAfterZoomIn,
			Time.unscaledDeltaTime * 5);
	}
	
	void leaveModeView()
	{
		postEvent(new CEMenuEvent(CEMenuEvent.Type.EnterModeView, currentlyFocusedModeButton));
	}
	
	void enterZoomingOut()
	{
		CEMenuEvent e = new CEMenuEvent(CEMenuEvent.Type.EnterZoomOut, currentlyFocusedModeButton);
		e.modeButtonDisplacement = currentlyFocusedModeButton.getDisplacementWhenZoomingIn();
		postEvent(e);
	}
	
	void updateZoomingOut()
	{
		float t = gameState.transitionCompletion;
		postEvent(new CEMenuEvent(CEMenuEvent.Type.ZoomingOut, currentlyFocusedModeButton, t));
		
		float weight = 1 - Mathf.Pow(1 - t, 3);
		this.transform.position = Vector3.Lerp(
			positionAfterZoomIn,
			positionBeforeZoomIn,
			weight);

		this.transform.forward = Vector3.Slerp(
			directionAfterZoomIn,
			directionBeforeZoomIn,
			weight);
	}
	
	void leaveZoomingOut()
	{
		this.transform.position = positionBeforeZoomIn;
		this.transform.forward = directionBeforeZoomIn;
		
		postEvent(new CEMenuEvent(CEMenuEvent.Type.LeaveZoomOut, currentlyFocusedModeButton));
		currentlyFocusedModeButton = null;
	}
	
	void enterDeepZoomingIn()
	{
		positionBeforeDeepZoomIn = this.transform.position;
		directionBeforeDeepZoomIn = this.transform.forward;
		
		// We want to go towards the modeButton the same direction straight.
		directionAfterDeepZoomIn = currentlyFocusedModeButton.transform.position - this.transform.position;
		directionAfterDeepZoomIn.Normalize();
		
		positionAfterDeepZoomIn = currentlyFocusedModeButton.transform.position;
		
		directionAfterDeepZoomIn = (positionAfterDeepZoomIn - this.transform.position).normalized;
	}
	
	void updateDeepZoomingIn()
	{
		float t = gameState.transitionCompletion;
		
		float weight = 1 - Mathf.Pow(1 - t, 3);
		this.transform.position = Vector3.Lerp(
			positionBeforeDeepZoomIn,
			positionAfterDeepZoomIn,
			weight);

		this.transform.forward = Vector3.Slerp(
			directionBeforeDeepZoomIn,
			directionAfterDeepZoomIn,
			weight);
	}
	
	void leaveDeepZoomingIn()
	{
		this.transform.position = positionAfterDeepZoomIn;
		this.transform.forward = directionAfterDeepZoomIn;
	}
	
	void enterDeepZoomingOut()
	{
		// do nothing
	}
	
	void updateDeepZoomingOut()
	{
		float t = gameState.transitionCompletion;
		
		float weight = Mathf.Pow(t, 3);
		this.transform.position = Vector3.Lerp(
			positionAfterDeepZoomIn,
			positionBeforeDeepZoomIn,
			weight);

		this.transform.forward = Vector3.Slerp(
			directionAfterDeepZoomIn,
			directionBeforeDeepZoomIn,
			weight);
	}
	
	void leaveDeepZoomingOut()
	{
		this.transform.position = positionBeforeDeepZoomIn;
		this.transform.forward = directionBeforeDeepZoomIn;
	}
	
	void enterDeepZoomingOutToOverview()
	{
		this.transform.forward = directionBeforeZoomIn;
		
		CEMenuEvent e = new CEMenuEvent(CEMenuEvent.Type.EnterZoomOut, currentlyFocusedModeButton);
		e.modeButtonDisplacement = currentlyFocusedModeButton.getDisplacementWhenZoomingIn();
		postEvent(e);
	}
	
	void updateDeepZoomingOutToOverview()
	{
		float t = gameState.transitionCompletion;

		float weight = Mathf.Pow(t, 3);
		this.transform.position = Vector3.Lerp(
			positionAfterDeepZoomIn,
			positionBeforeZoomIn,
			weight);
		
		postEvent(new CEMenuEvent(CEMenuEvent.Type.ZoomingOut, currentlyFocusedModeButton, t));
	}
	
	void leaveDeepZoomingOutToOverview()
	{
		this.transform.position = positionBeforeZoomIn;
		this.transform.forward = directionBeforeZoomIn;
		
		postEvent(new CEMenuEvent(CEMenuEvent.Type.LeaveZoomOut, currentlyFocusedModeButton));
		currentlyFocusedModeButton = null;
	}
	
	
	////////////////////////////////////////
	// Fading In and out happens in base class.	
	protected override void enterFadeIn()
	{
		// Do specific logic here.
		base.enterFadeIn();
		
		startMusic(MusicType.Music001_Menu);
		
		starEffect.SetActive(true);
		menuCamera.enabled = true;
	}
	
	protected override void leaveFadeOut()
	{
		// Do specific logic here.
		base.leaveFadeOut();
		
		starEffect.SetActive(false);
		menuCamera.enabled = false;
	}
}
