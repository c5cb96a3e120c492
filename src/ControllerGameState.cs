/*
 * Runs the game's top-level state machine. On Start it picks a configuration from the beta flag or
 * the first loaded scene, then loads a fixed list of scenes additively. Until the required
 * controllers report that they are initialized, it posts its CEGameState every frame. After that,
 * the first frame seeds nextState for the configuration, and each later frame moves through the
 * transition steps, timed by transitionSeconds. CEGameStateRequest events set nextState, can push
 * or pop a stack of states, and set the transition duration; listeners read currentState,
 * nextState and the completion values from the shared state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ControllerGameState : ControllerBase
{
	/// <summary>
	/// The one CEGameState this controller changes; it is posted during startup and passed directly
	/// to each new CEGameState listener.
	/// </summary>
	public CEGameState state = new CEGameState();
	public int targetFrameRate = 50;
	/// <summary>
	/// Copied into GameEntity.LOG_ENABLED only in Start, so changing it later has no effect on that
	/// flag.
	/// </summary>
	public bool logging = true;

	private List<string> scenesToLoad = new List<string>();
	private bool firstUpdate = true;
	/// <summary>
	/// Full length of a transition: fade-out ends at half of it and fade-in at all of it. Each
	/// accepted request overwrites it with its transitionDuration.
	/// </summary>
	private float transitionSeconds = 0.5f;

	protected override void Start()
	{
		GameEntity.LOG_ENABLED = logging;

		base.Start();

		// Listeners are registered before the state is first posted; scene loading comes last.
		registerEventListeners();
		postEvent(state);

		DontDestroyOnLoad(gameObject);

		gameInitialization();
	}

	static void initializeOrientation()
	{
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;

		Screen.orientation = ScreenOrientation.AutoRotation;
	}

	void registerEventListeners()
	{
		registerEventListener(typeof(CEGameStateRequest), gameStateRequestEventListener);
	}

	/// <summary>
	/// True only when the mechanic pool, persistence and options GUI controllers are initialized,
	/// plus the menu controller in OverviewTest.
	/// </summary>
	bool allControllersInitialized
	{
		get
		{
			if (!isControllerInitialized(typeof(ControllerMechanicPool)))
			{
				return false;
			}
			if (!isControllerInitialized(typeof(ControllerPersistence)))
			{
				return false;
			}
			if (!isControllerInitialized(typeof(OptionsGUIController)))
			{
				return false;
			}
			if (state.gameConfiguration == GameConfiguration.OverviewTest &&
				!isControllerInitialized(typeof(MenuController)))
			{
				return false;
			}
			return true;
		}
	}

	protected override void Update()
	{
		base.Update();

		if (!allControllersInitialized)
		{
			// The state machine does not run while waiting, so no state is chosen until every
			// required controller is ready.
			postEvent(state);
			return;
		}

		// Runs once, on the first frame after all controllers are ready, which is not necessarily
		// the first Update.
		if (firstUpdate)
		{
			onFirstUpdate();
			firstUpdate = false;
		}

		updateStateMachine();
	}

	void gameInitialization()
	{
		log(" --- Game initialization --- ");

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Must run before the scene list is built, because ModeMenu and the choice of loading path
		// both depend on the configuration.
		detectStartupGameState();

		scenesToLoad.Add("001_InGame");
		scenesToLoad.Add("002_ZoomInGUI");
		scenesToLoad.Add("003_Rackup");
		scenesToLoad.Add("004_Overview");
		scenesToLoad.Add("005_Options");
		scenesToLoad.Add("006_Stats");
		scenesToLoad.Add("007_Fader");
		scenesToLoad.Add("008_Confirmation");
		scenesToLoad.Add("009_GlobalOverlay");
		scenesToLoad.Add("010_CouponCode");
		scenesToLoad.Add("011_Credits");
		if (state.gameConfiguration == GameConfiguration.FullGame ||
			state.gameConfiguration == GameConfiguration.Beta)
		{
			scenesToLoad.Add("ModeMenu");
		}

		if (state.gameConfiguration == GameConfiguration.FullGame)
		{
			// FullGame loads one scene per frame and reports progress; the other configurations
			// load every scene within this call.
			StartCoroutine(loadAllScenesAsync());
		}
		else
		{
			loadAllScenes();
		}

		initializeOrientation();

		Application.targetFrameRate = targetFrameRate;
	}

	void detectStartupGameState()
	{
		// The beta flag overrides scene-based detection; a first scene matching no case leaves the
		// configuration as it was.
		if (areWeInBeta)
		{
			state.gameConfiguration = GameConfiguration.Beta;

			return;
		}
		if (firstLoadedScene == "LoadingScreen")
		{
			state.gameConfiguration = GameConfiguration.FullGame;
		}
		else if (firstLoadedScene == "ModeMenu")
		{
			state.gameConfiguration = GameConfiguration.OverviewTest;
		}
		else
		{
			foreach (ModeType mt in System.Enum.GetValues(typeof(ModeType)))
			{
				// ModeTest applies when the first scene's name equals a ModeType member name.
				if (firstLoadedScene == mt.ToString())
				{
					state.gameConfiguration = GameConfiguration.ModeTest;
					break;
				}
			}
		}
	}

	void loadAllScenes()
	{
		postEvent(new CELoadingState(CELoadingState.Type.LoadingStart, 0, 0));

		foreach (string sceneName in scenesToLoad)
		{
			loadInitialLevelAdditive(sceneName);
		}

		postEvent(new CELoadingState(CELoadingState.Type.LoadingEnd, 0, 0));
	}

	IEnumerator loadAllScenesAsync()
	{
		postEvent(new CELoadingState(CELoadingState.Type.LoadingStart, 0, 0));
		for(int i = 0; i < scenesToLoad.Count; ++i)
		{
			loadInitialLevelAdditive(scenesToLoad[i]);
			// In FullGame the list holds 12 scenes (11 numbered plus ModeMenu), so progress goes
			// 1/12 through 12/12.
			postEvent(new CELoadingState(CELoadingState.Type.LoadingProgress, i + 1, scenesToLoad.Count));
			yield return null;
		}
		postEvent(new CELoadingState(CELoadingState.Type.LoadingEnd, 0, 0));
	}

	protected override void onEventListenerRegistration(System.Type type, Messenger.EventListener eventListener)
	{
		base.onEventListenerRegistration(type, eventListener);

		if (type == typeof(CEGameState))
		{
			// A new CEGameState listener gets the current state at once instead of waiting for the
			// next post.
			eventListener(state);
		}
	}

	void onFirstUpdate()
	{
		// Beta has no case, so both states stay as they are.
		switch (state.gameConfiguration)
		{
		case GameConfiguration.FullGame:
			transitionStep = GameStateTransitionStep.None;
			state.currentState = GameState.None;
			state.nextState = GameState.Loading;
			break;
		case GameConfiguration.OverviewTest:
			transitionStep = GameStateTransitionStep.None;
			state.currentState = GameState.None;
			state.nextState = GameState.Overview;
			break;
		case GameConfiguration.ModeTest:
			transitionStep = GameStateTransitionStep.None;
			state.currentState = GameState.None;
			state.nextState = GameState.Mode;
			break;
		}
	}

	/// <summary>
	/// The setter restarts frameInStep and timeInStep on every step change; assigning
	/// state.transitionStep directly skips this reset.
	/// </summary>
	GameStateTransitionStep transitionStep
	{
		get { return state.transitionStep; }
		set
		{
			state.frameInStep = 0;
			state.timeInStep = 0.0f;
			state.transitionStep = value;
		}
	}

	GameState initialGameState
	{
		get
		{
			switch (state.gameConfiguration)
			{
			case GameConfiguration.FullGame:
				return GameState.Loading;
			case GameConfiguration.OverviewTest:
				return GameState.Overview;
			case GameConfiguration.ModeTest:
				return GameState.Mode;
			}
			return GameState.None;
		}
	}

	void updateStateMachine()
	{
		// Unscaled time keeps transitions independent of timeScale. A frame of 0.07 s or more
		// counts as zero, so one long frame cannot jump a fade ahead.
		float dt = Time.unscaledDeltaTime;
		if (dt >= 0.07f)
		{
			dt = 0.0f;
		}
		state.timeInStep += dt;
		state.timeInTransition += dt;
		++state.frameInStep;

		// With transitionSeconds 0.5, stepCompletion reaches 1 after 0.25 s in a step, and
		// transitionCompletion reaches 1 after 0.5 s.
		state.stepCompletion = Mathf.Clamp01(state.timeInStep / (transitionSeconds * 0.5f));
		state.transitionCompletion = Mathf.Clamp01(state.timeInTransition / transitionSeconds);

		switch (transitionStep)
		{
		case GameStateTransitionStep.None:
		case GameStateTransitionStep.Multiple:
			if (state.currentState != state.nextState)
			{
				// Leaving None skips the fades: currentState switches at once and
				// RapidChangeFromNone lasts a single frame.
				if (state.currentState == GameState.None)
				{
					state.currentState = state.nextState;
					transitionStep = GameStateTransitionStep.RapidChangeFromNone;
				}
				else
				{
					transitionStep = GameStateTransitionStep.Begin;
				}
			}
			else if(state.currentState == GameState.Startup) 
			{
				// When both states are Startup, the configuration's initial state replaces them
				// with no transition.
				state.currentState = state.nextState = initialGameState;
				transitionStep = GameStateTransitionStep.None;
			}
			break;
		case GameStateTransitionStep.Begin:
			// Begin lasts one frame and zeroes the transition clock, so both fade thresholds are
			// measured from here.
			transitionStep = GameStateTransitionStep.FadeOutCurrentState;

			state.timeInTransition = 0.0f;
			state.transitionCompletion = 0.0f;
			break;
		case GameStateTransitionStep.FadeOutCurrentState:
			if (state.timeInTransition >= 0.5f * transitionSeconds)
			{
				// Intermediate lasts exactly one frame, between the end of fade-out and the start
				// of fade-in.
				transitionStep = GameStateTransitionStep.Intermediate;
			}
			break;
		case GameStateTransitionStep.Intermediate:
			transitionStep = GameStateTransitionStep.FadeInNextState;
			break;
		case GameStateTransitionStep.FadeInNextState:
			if (state.timeInTransition >= transitionSeconds)
			{
				transitionStep = GameStateTransitionStep.End;
			}
			break;
		case GameStateTransitionStep.End:
			transitionStep = GameStateTransitionStep.None;
			// currentState takes the new value only here, so it differs from nextState during the
			// whole fade.
			state.currentState = state.nextState;
			state.statesLostInMultiple.Clear(); // clear the multiple state list
			break;
		case GameStateTransitionStep.RapidChangeFromNone:
			transitionStep = GameStateTransitionStep.None;
			break;
		}
	}

	void gameStateRequestEventListener(ConvexEvent e)
	{
		CEGameStateRequest stateRequest = e as CEGameStateRequest;

		// Requests arriving mid-transition are dropped with a warning, not queued.
		if(state.transitionStep != GameStateTransitionStep.None && state.transitionStep != GameStateTransitionStep.Multiple)
		{
			Debug.LogWarning("Ignoring state request: " + stateRequest.requestedState + ", because we are currently in transition");
			return;
		}

		// A pending change that has not begun is overwritten; the overwritten target is recorded
		// and the list is cleared at End.
		if (state.currentState != state.nextState)
		{
			// transitioning already, become multiple
			state.transitionStep = GameStateTransitionStep.Multiple;
			state.statesLostInMultiple.Add(state.nextState);
		}

		if (stateRequest.push)
		{
			// Push saves the state being left; with pop also set, it is pushed before the top
			// entry is popped.
			state.pushedStates.Push(state.currentState);
		}

		state.poppedState = false;
		if (stateRequest.pop)
		{
			if (state.pushedStates.Count <= 0)
			{
				Debug.LogWarning("Ignoring state pop: stack is empty");
				// Returning here leaves nextState unchanged, but any push and Multiple bookkeeping
				// above has already happened.
				return;
			}

			stateRequest.requestedState = state.pushedStates.Pop();
			state.poppedState = true;
		}

		state.nextState = stateRequest.requestedState;

		// This duration also applies to later transitions until another request changes it.
		transitionSeconds = stateRequest.transitionDuration;

		state.lastTransitionRequest = stateRequest;

		if (stateRequest.reset)
		{
			// Reset overwrites currentState directly. If it equals the requested state no
			// transition follows, and if it is None the change is immediate.
			state.currentState = stateRequest.resetState;
		}

		log(state.serialized);
	}
}
