/*
 * Pages through a row of child transforms by sliding this object until the chosen page's x lands
 * at 0. Swipes and the overview next and previous buttons request a page change. A change is
 * accepted only when Idle, in the Overview game state, and not past either end. The state property
 * runs the old state's leave hook and the new state's enter hook on each change. Switching pushes
 * the OverviewPageSlide game state, and finishing pops it and hides every page except the current
 * one. Entering Idle posts a CEPager event with the page index and count.
 */
using UnityEngine;

public class Pager : ControllerBase
{
	public Transform[] pages;
	public float switchDuration		= 1.0f;

	// Types
	enum State {
		None = 0,
		
		Idle,
		SwitchPage,
		
		Max
	};
	
	// State machine fields
	State _state = State.None;
	
	int nextPage = -1;
	int currentPage;
	float switchSeconds;
	Vector3 initialPosition;
	Vector3 finalPosition;
	
	void deactivateAllPagesExceptCurrent() {
		for(int i=0; i<pages.Length; i++) {
			if(i==currentPage)
				continue;
			pages[i].gameObject.SetActive(false);
		}
	}

	void activateAllPages() {
		foreach(Transform t in pages) {
			t.gameObject.SetActive(true);
		}
	}

	#region Monobehaviour messages
	protected override void Start ()
	{
		base.Start ();

		activateAllPages();
		
		// Activating first and then deactivating leaves only page 0 active, because currentPage is
		// still its default of 0.
		deactivateAllPagesExceptCurrent();
		
		if(pages == null || pages.Length == 0) {
			Debug.LogError("No pages specified");
		}

		currentPage			= 0;
		// Assigning Idle through the property runs enterIdle, which posts the first page event.
		state				= State.Idle;
		
		registerEventListeners();
	}
	
	void registerEventListeners()
	{
		registerEventListener(typeof(CESwipe), swipeEventListener, false);
	}

	protected override void Update ()
	{
		base.Update ();
		
		updateState(state);
	}
	#endregion

	#region ConvexMessenger evet handling
	void swipeEventListener(ConvexEvent e)
	{
		CESwipe swipeEvent = e as CESwipe;
		if(swipeEvent.type == CESwipe.Type.Right)
			gotoPrevPage();
		if(swipeEvent.type == CESwipe.Type.Left)
			gotoNextPage();
	}
	#endregion
	
	#region ControllerBase overrides
	protected override void onOverviewNextPageClicked ()
	{
		base.onOverviewNextPageClicked ();
		gotoNextPage();
	}

	protected override void onOverviewPreviousPageClicked ()
	{
		base.onOverviewPreviousPageClicked ();
		gotoPrevPage();
	}
	#endregion
	
	void gotoNextPage()
	{
		if(state != State.Idle)
			return;
		
		if(!gameState.areWeInState(GameState.Overview))
			return;
		
		if(currentPage < pages.Length - 1) {
			nextPage 		= currentPage + 1;
			state			= State.SwitchPage;
		}
	}
	
	void gotoPrevPage()
	{
		if(state != State.Idle)
			return;
		
		if(!gameState.areWeInState(GameState.Overview))
			return;
		
		if(currentPage > 0) {
			nextPage		= currentPage - 1;
			state			= State.SwitchPage;
		}
	}
	
	#region State machine methods
	void enterIdle ()
	{
		postEvent(new CEPager(currentPage, pages.Length, false));
	}

	void updateIdle ()
	{
	}

	void leaveIdle ()
	{
	}

	void enterSwitchPage ()
	{
		// Every page is shown during the slide so the incoming page is visible while it moves.
		activateAllPages();
		
		pushGameState(GameState.OverviewPageSlide, 0.0f, false);
		switchSeconds = 0.0f;

		// Example: with the target page at world x 10 and this object at x 0, pageDelta is
		// (-10,0,0), so the pager ends at x -10 and puts the page at x 0; y and z are unchanged.
		Vector3 pageOffset		= pages[nextPage].position;
		Vector3 finalPageOffset	= pageOffset;
		finalPageOffset.x		= 0.0f;
		Vector3 pageDelta		= finalPageOffset - pageOffset;

		finalPosition			= transform.position + pageDelta;
		initialPosition			= transform.position;
	}

	void updateSwitchPage ()
	{
		switchSeconds			+= Time.smoothDeltaTime;

		// On the frame the duration is reached, setting Idle runs leaveSwitchPage, which snaps to
		// finalPosition.
		if(switchSeconds >= switchDuration) {
			state				= State.Idle;
			return;
		}
		
		float t					= Mathf.Clamp01(switchSeconds/switchDuration);
		// Cubic ease-out: t = 0.5 becomes 1 - 0.125 = 0.875, so most of the travel happens early.
		t						= 1.0f - Mathf.Pow(1.0f - t, 3);
		
		transform.position		= Vector3.Lerp(initialPosition, finalPosition, t);
	}

	void leaveSwitchPage ()
	{
		transform.position		= finalPosition;
		
		// Move to the next page
		currentPage				= nextPage;
		deactivateAllPagesExceptCurrent();
		
		popGameState(0.0f, false);
	}
	#endregion
	

	State state {
		get {
			return _state;
		}
		
		set {
			// Assigning the current state again is ignored, so the hooks run only on a real
			// change.
			if(_state != value)
			{
				// Leave/enter states
				leaveState(_state);
				_state = value;
				enterState(_state);
			}
		}
	}
	
	#region State machine core
	void enterState(State s) {
		switch(s) {
			case State.Idle:		enterIdle(); break;
			case State.SwitchPage:	enterSwitchPage(); break;
		}
	}

	void updateState(State s) {
		switch(s) {
			case State.Idle:		updateIdle(); break;
			case State.SwitchPage:	updateSwitchPage(); break;
		}
	}
	
	void leaveState(State s) {
		switch(s) {
			case State.Idle:		leaveIdle(); break;
			case State.SwitchPage:	leaveSwitchPage(); break;
		}
	}
	#endregion
}
