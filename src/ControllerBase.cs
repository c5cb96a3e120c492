/*
 * Base for the game's controllers. On first Awake it loads the shared "Common" scene additively,
 * then it subscribes to spawnable, level, registration, button, game-state and platform events.
 * Incoming events are unpacked and fanned out to empty virtual hooks for subclasses to override.
 * Each Update it reads the latest CEGameState and calls the matching enter, transition-start and
 * transition-step hooks. It also tracks pause entry and exit and wraps game-state requests, music
 * and low-pass changes as posted events.
 */
using System;
using UnityEngine;

public class ControllerBase : GameEntity
{
    /// <summary>
    /// The last CEGameState received. It stays null until the game-state event arrives, and Update
    /// logs and pauses the editor every frame until then.
    /// </summary>
    protected CEGameState   gameState;
    /// <summary>
    /// Static, so the Common scene load in initialize runs once per application run, not once per
    /// controller.
    /// </summary>
    private static bool     gameIsInitialized = false;  
    /// <summary>
    /// Name of the scene open when the first controller woke. It is used to avoid loading a scene
    /// additively on top of itself.
    /// </summary>
    protected static string firstLoadedScene  = string.Empty;
    public static bool      areWeInBeta = false;

	// note that base levels are loaded first! This allows connecting controllers with game objects in the base level.
    protected override void Awake()
    {
        // Runs before base.Awake, so the Common scene load is requested before this controller's
        // own setup.
        initialize();

        base.Awake();

        registerEventListeners();
    }
    
    /*
     * Don't use these events in a controller, as this may lead to race conditions with objects that are loaded from the 
     * level.
     */
    private void registerEventListeners()
    {
        registerEventListener(typeof(CESpawnable),            spawnableEventListener);
        registerEventListener(typeof(CELevelLoaded),          levelLoadedEventListener);
        registerEventListener(typeof(CERegistration),         registrationEventListener);
        registerEventListener(typeof(CEGameButton),           gameButtonEventListener);
        // The game-state listener is the only one registered with the extra flag set.
        registerEventListener(typeof(CEGameState),            gameStateEventListener, true);
        registerEventListener(typeof(CEPlatform),             platformEventListener);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected virtual void Update()
    {
        updateGameState();
    }

    private void  updateGameState()
    {
        // Without a game state no hook can run, so the editor is paused and the frame skipped.
        if ( gameState == null )
        {
            Debug.LogError("CONTROLLER NOT CONNECTED: " + GetType().Name + " On Object: " + name );
            Debug.Break();
            return;
        }

        // The hooks run in a fixed order each frame: first entry into the current state, then the
        // start of a transition to the next state, then the current transition step.
        if ( gameState.justEntered )
        {
            onEnterGameState(gameState.currentState);
        }

        if ( gameState.justStartedTransition )
        {
            onSwitchToGameStateStarted(gameState.nextState);
        }

        // Each step value reaches exactly one hook. Any value not listed here reaches none.
        switch ( gameState.transitionStep )
        {
            case GameStateTransitionStep.Begin:
                onStateTransitionBegin();
                break;

            case GameStateTransitionStep.FadeOutCurrentState:
                onFadeOutCurrentState();
                break; 
            
            case GameStateTransitionStep.Intermediate:
                onStateTransitionIntermediate();
                break;

            case GameStateTransitionStep.FadeInNextState:
                onFadeInNextState();
                break;

            case GameStateTransitionStep.End:
                onStateTransitionEnd();
                break;

            case GameStateTransitionStep.RapidChangeFromNone:
                onStateTransitionRapidChange();
                break;
        }
    }

    private void spawnableEventListener(ConvexEvent e)
    {
        // Each spawnable event type maps to one hook. Death also passes the killed flag, and
        // unlisted types are ignored.
        CESpawnable spawnableEvent = e as CESpawnable;

        switch (spawnableEvent.type)
        {
            case CESpawnable.Type.AddToScene:
                onSpawnableAddToScene(spawnableEvent.spawnable);
                break;

            case CESpawnable.Type.Birth:
                onSpawnableBirth(spawnableEvent.spawnable);
                break;
                
            case CESpawnable.Type.Death:
                onSpawnableDeath(spawnableEvent.spawnable, spawnableEvent.killed);
                break;

            case CESpawnable.Type.Killed:
                onSpawnableKilled(spawnableEvent.spawnable);
                break;

            case CESpawnable.Type.Retire:
                onSpawnableRetire(spawnableEvent.spawnable);
                break;

            default:
                break;
        }
    }

    private void levelLoadedEventListener(ConvexEvent e)
    {
        CELevelLoaded levelLoadedEvent = e as CELevelLoaded;

        onLevelLoaded(levelLoadedEvent.levelName);
    }

    private void registrationEventListener(ConvexEvent e)
    {
        CERegistration registrationEvent = e as CERegistration;

        // An exception thrown by a subclass's registration hook is logged, and the application is
        // asked to quit.
        try
        {
            onEventListenerRegistration(registrationEvent.eventType, registrationEvent.eventListener);
        }
        catch ( Exception exc )
        {			
			Debug.LogError("12345: Exception Caught in event listener!");
			Debug.LogError("" + exc);
			Application.Quit();
        }
    }
    
    private void gameButtonEventListener(ConvexEvent e)
    {
        CEGameButton gameButtonEvent = e as CEGameButton;

        onGameButton(gameButtonEvent.type);
    }

    /// <summary>
    /// Static and shared by every controller. Each controller type is added the first time its
    /// game-state listener runs.
    /// </summary>
    private static System.Collections.Generic.HashSet<Type> initializedControllers = new System.Collections.Generic.HashSet<Type>();

	// Controllers can only work in principle when their game state event listener was called.
	// This is checked here:
    protected static bool isControllerInitialized(System.Type controllerType)
    {
        return initializedControllers.Contains(controllerType);
    }
    
    // These methods are overridden in child classes
    protected virtual void onSpawnableAddToScene(Spawnable s) {}
    protected virtual void onSpawnableBirth(Spawnable s) {}
    protected virtual void onSpawnableDeath(Spawnable s, bool killed) {}
    protected virtual void onSpawnableKilled(Spawnable s) {}
    protected virtual void onSpawnableRetire(Spawnable s) {}

    private static void initialize()
    {
        if ( gameIsInitialized == true ) { return; }

        // Recorded before the additive load, so loadInitialLevelAdditive can tell whether Common
        // is already the open scene.
        firstLoadedScene = Application.loadedLevelName;

		// Initialization of standard objects in common-scene.
		loadInitialLevelAdditive("Common");
	
        // The flag is set after the load request, so a second Awake returns before loading Common
        // again.
        gameIsInitialized = true;
    }
    
    protected static void loadInitialLevelAdditive(string levelName)
    {
        // If the game was started from the named scene, loading it again would duplicate its
        // objects, so the load is skipped.
        if (firstLoadedScene == levelName) { return; }
        
        Application.LoadLevelAdditive(levelName);
    }
    
    protected void loadLevelAdditive(string levelName)
    {
        // The additive load finishes on a later frame, so listeners of the CELevelLoaded posted
        // next receive it before the new level's objects exist.
        Application.LoadLevelAdditive(levelName);
        
        postEvent(new CELevelLoaded(levelName));
    }
    
    // These methods are overridden in child classes
    protected virtual void onLevelLoaded(string levelName){}
    protected virtual void onEventListenerRegistration(Type type, Messenger.EventListener eventListener) {}
    
    // methods for overriding
    protected virtual void onGameButton(GameButtonType t)
    {
        // Button types with no case here call no hook.
        switch ( t )
        {
			case GameButtonType.ModeViewPlay:                onModeViewPlayClicked(); break;
			case GameButtonType.OverviewBack:                onOverviewBackClicked(); break;
			case GameButtonType.OverviewLeaderboards:        onOverviewLeaderboardsClicked(); break;
			case GameButtonType.OverviewOptions:             onOverviewOptionsClicked(); break;
			case GameButtonType.OptionsBack:                 onOptionsBackClicked(); break;
			case GameButtonType.OptionsRestart:              onOptionsRestartClicked(); break;
			case GameButtonType.OptionsQuit:                 onOptionsQuitClicked(); break;
			case GameButtonType.InGamePause:                 onInGamePauseClicked(); break;
			case GameButtonType.OptionsStats:                onOptionsStatsClicked(); break;
			case GameButtonType.OptionsResetGame:            onOptionsResetGameClicked(); break;
			case GameButtonType.OptionsTutorial:             onOptionsTutorialClicked(); break;
			case GameButtonType.OptionsCredits:              onOptionsCreditsClicked(); break;
			case GameButtonType.StatsBack:                   onStatsBackClicked(); break;
			case GameButtonType.ModeViewUnlock:              onModeViewUnlockClicked(); break;
			case GameButtonType.ConfirmationYes:             onConfirmationYesClicked(); break;
			case GameButtonType.ConfirmationNo:              onConfirmationNoClicked(); break;
			case GameButtonType.RackupReplay:                onRackupReplayClicked(); break;
			case GameButtonType.RackupReturn:                onRackupReturnClicked(); break;
			case GameButtonType.TutorialSkip:                onTutorialSkipClicked(); break;
			case GameButtonType.OverviewAchievements:        onOverviewAchievementsClicked(); break;
			case GameButtonType.OverviewNextPage:            onOverviewNextPageClicked(); break;
			case GameButtonType.OverviewPreviousPage:        onOverviewPreviousPageClicked(); break;
			case GameButtonType.OverviewFullVersion:         onOverviewFullVersionClicked(); break;
			case GameButtonType.ModeviewBuyButton:           onModeviewBuyButtonClicked(); break;
			case GameButtonType.StartScreenExit:             onStartScreenExitClicked(); break;
			case GameButtonType.StartScreenTapArea:          onStartScreenTapAreaClicked(); break;
			case GameButtonType.OptionsCoupon:               onOptionsCouponClicked(); break;
        }
    }

    protected virtual void onModeViewPlayClicked() {}
    protected virtual void onOverviewBackClicked() {}
    protected virtual void onOverviewLeaderboardsClicked() {}
    protected virtual void onOverviewAchievementsClicked() {}
    protected virtual void onOverviewNextPageClicked() {}
    protected virtual void onOverviewPreviousPageClicked() {}
    protected virtual void onOverviewFullVersionClicked() {}
    protected virtual void onModeviewBuyButtonClicked() {}
	protected virtual void onStartScreenExitClicked() {}
	protected virtual void onStartScreenTapAreaClicked() {}
	protected virtual void onOptionsCouponClicked() {}
    protected virtual void onOverviewOptionsClicked() {}
    protected virtual void onOptionsBackClicked() {}
    protected virtual void onOptionsRestartClicked() {}
    protected virtual void onOptionsQuitClicked() {}
    protected virtual void onInGamePauseClicked() {}
    protected virtual void onOptionsStatsClicked() {}
    protected virtual void onOptionsResetGameClicked() {}
    protected virtual void onOptionsTutorialClicked() {}
    protected virtual void onOptionsCreditsClicked() {}
    protected virtual void onStatsBackClicked() {}
    protected virtual void onModeViewUnlockClicked() {}
    protected virtual void onConfirmationYesClicked() {}
    protected virtual void onConfirmationNoClicked() {}
    protected virtual void onRackupReplayClicked() {}
    protected virtual void onRackupReturnClicked() {}
    protected virtual void onTutorialSkipClicked() {}

    // handling game state switching
    protected virtual void  gameStateEventListener(ConvexEvent e)
    {
        // Every game-state event replaces the stored state, which Update reads on the following
        // frames.
        gameState = e as CEGameState;

        initializedControllers.Add(GetType());
    }
    
    /// <summary>
    /// Set while this controller is in pause. It makes onEnterPause fire once per pause rather than
    /// on every transition that involves pause.
    /// </summary>
    bool pause = false;

    private void  platformEventListener(ConvexEvent e)
    {
        CEPlatform platformEvent = e as CEPlatform;

        // Only the Escape platform event reaches a hook.
        switch(platformEvent.type)
        {
            case  CEPlatform.Type.Escape:
                onPlatformEscape();
                break;
        }
    }

    protected virtual void onPlatformEscape() {}

    /// <summary>
    /// Enters pause when the next state is Pause or Pause sits on the pushed-state stack. When
    /// neither holds, the flag is cleared without calling onLeavePause, which only
    /// onStateTransitionEnd calls.
    /// </summary>
    protected virtual void onStateTransitionBegin()
    {
        if ( gameState.nextState == GameState.Pause || gameState.pushedStates.Contains(GameState.Pause) )
        {
            if ( pause == false )
            {
                pause = true;
                onEnterPause();
            }
        }
        else
        {
            if ( pause == true )
            {
                pause = false;
            }
        }
    }

    protected virtual void  onFadeOutCurrentState()
    {
        // The fade-out, intermediate and fade-in steps all funnel into onStateTransitionUpdate
        // unless a subclass overrides them individually.
        onStateTransitionUpdate();
    }
    
    protected virtual void onStateTransitionIntermediate()
    {
        onStateTransitionUpdate();
    }

    protected virtual void onFadeInNextState()
    {
        onStateTransitionUpdate();
    }

    protected virtual void onStateTransitionUpdate()
    {
    }
    
    protected virtual void onStateTransitionEnd()
    {
        // handle leaving the pause state.
        if ( gameState.currentState == GameState.Pause && !gameState.isStatePushed(GameState.Pause) )
        {
            // Called when a transition ends with Pause as the current state and Pause is not
            // pushed.
            onLeavePause();
        }
    }

    protected virtual void onStateTransitionRapidChange() {}

    // called the first frame we arrive in a state.
    protected virtual void onEnterGameState(GameState s){}

    // called when a transition to the next state starts.
    protected virtual void onSwitchToGameStateStarted(GameState s){}

    // requesting a game state
    protected void requestGameState(GameState request, float transitionDuration = 0.5f, bool screenFlash = false)
    {
        // A plain request; the push, pop and reset variants below set flags on the same request
        // type.
        CEGameStateRequest r = new CEGameStateRequest(request, transitionDuration);
        
        r.screenFlash = screenFlash;

        postEvent(r);
    }

    /// <summary>
    /// Sets push on the request, so the requested state is entered with the push flag rather than
    /// as a plain switch.
    /// </summary>
    protected void  pushGameState(GameState requestedState, float transitionDuration = 0.5f, bool screenFlash = false)
    {
        CEGameStateRequest r = new CEGameStateRequest(requestedState, transitionDuration);

        r.push = true;
        r.screenFlash = screenFlash;

        postEvent(r);
    }

    protected void popGameState(float transitionDuration = 0.5f, bool screenFlash = false)
    {
        // A pop request built by the bool constructor, with duration and flash then set
        // explicitly.
        CEGameStateRequest r = new CEGameStateRequest(true);

        r.transitionDuration = transitionDuration;
        r.screenFlash = screenFlash;

        postEvent(r);
    }

    protected void popGameStateReset(GameState s)
    {
        // Only reset and resetState are set, so duration and screen flash keep whatever the
        // request constructor assigns.
        CEGameStateRequest r = new CEGameStateRequest(true);

        r.reset = true;
        r.resetState = s;

        postEvent(r);
    }

    // general purpose state methods
    protected virtual void onEnterPause() {}
    protected virtual void onLeavePause() {}
    
    protected void unloadScenes()
    {
        // A non-additive asynchronous load of the "BLANK" scene, which replaces the scenes
        // currently loaded.
        Application.LoadLevelAsync("BLANK");
    }

    protected void startMusic(MusicType t)
    {
        // Music start and stop share one event type, told apart by its bool flag.
        postEvent(new CEMusic(t, true));
    }

    protected void stopMusic(MusicType t)
    {
        postEvent(new CEMusic(t, false));
    }

    protected void enableLowPass(bool enable)
    {
        postEvent(new CELowPass(enable));
    }
}
