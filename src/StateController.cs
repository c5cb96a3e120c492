/*
 * Base for controllers that are active only in certain game states. At each transition phase
 * reported by the base class, it first checks whether this controller's activity flips between the
 * current and next state. Only then does it call the enter, update and leave fade hooks, timed by
 * the transition type a subclass returns. It also posts confirmation requests and routes yes or no
 * answers to overridable handlers that carry the ConfirmationType.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateController : ControllerBase 
{
    /// <summary>
    /// Rapid runs enter and leave together at the intermediate step. Partial animates a fade-out
    /// only while the current state fades out, and a fade-in only while the next state fades in,
    /// using stepCompletion. Full animates both across the whole transition using
    /// transitionCompletion.
    /// </summary>
    protected enum TransitionType
    {
        Rapid,
        Full,
        Partial
    }
    /// <summary>
    /// Filled by subclasses; a state listed in inactiveStates overrides any active match.
    /// </summary>
    protected List<GameState> activeStates = new List<GameState>();
    protected List<GameState> inactiveStates = new List<GameState>();

	protected override void Start ()
	{
		base.Start();
	    registerEventListeners();
    }

    private void registerEventListeners()
    {
        registerEventListener(typeof(CEConfirmationResult), confirmationResultEventListener);
    }

    /// <summary>
    /// Checks in a fixed order. Any inactive pushed or current state gives false. Then popping back
    /// to an active next state, an active pushed state, or an active state among
    /// statesLostInMultiple gives true. Otherwise the current state decides.
    /// </summary>
    protected bool areWeActive
    {
        get
        {
            //always inactive if we are in any inactive states
            foreach(GameState pushedState in gameState.pushedStates)
            {
                if (inactiveStates.Contains(pushedState)) return false;
            }
            if (inactiveStates.Contains(gameState.currentState)) return false;


            //activated if we are at an active state we've popped to
            if (gameState.poppedState && activeStates.Contains(gameState.nextState)) return true;

            //activated if one of the states we've been pushed from is active
            foreach(GameState pushedState in gameState.pushedStates)
            {
                if (activeStates.Contains(pushedState)) return true;
            }

            foreach(GameState lostState in gameState.statesLostInMultiple)
            {
                if (activeStates.Contains(lostState)) return true;
            }

            return activeStates.Contains(gameState.currentState);
        }
    }

    /// <summary>
    /// Uses the same precedence as areWeActive but judges against nextState.
    /// </summary>
    protected bool willWeBeActive
    {
        get
        {
            foreach(GameState pushedState in gameState.pushedStates)
            {
                if (inactiveStates.Contains(pushedState)) return false;
            }
            if (inactiveStates.Contains(gameState.nextState)) return false;


            //will be active if we are pushing to an active state
            foreach(GameState pushedState in gameState.pushedStates)
            {
                if (activeStates.Contains(pushedState)) return true;
            }

            return activeStates.Contains(gameState.nextState);
        }
    }

    /// <summary>
    /// False when activity is unchanged, so every phase handler below returns early and no hook
    /// runs.
    /// </summary>
    protected bool transitionConcernsUs
    {
        get
        {
            return areWeActive != willWeBeActive;
        }
    }

    private bool mustFadeIn
    {
        get
        {
            return !areWeActive && willWeBeActive;
        }
    }

    private bool mustFadeOut
    {
        get
        {
            return areWeActive && !willWeBeActive;
        }
    }

    protected virtual TransitionType currentTransitionType
    {
        get
        {
            return TransitionType.Rapid;
        }
    }

    protected override void onStateTransitionBegin()
    {
        base.onStateTransitionBegin();
        if (!transitionConcernsUs) return;
        // Partial does not enter its fade-in here; it waits for the intermediate step.
        if (mustFadeIn && currentTransitionType == TransitionType.Full)
        {
            enterFadeIn();
        }
        // Trace for a Partial fade-out: enterFadeOut runs here, updateFadeOut runs with
        // stepCompletion during onFadeOutCurrentState, and leaveFadeOut runs at the intermediate
        // step.
        if (mustFadeOut && currentTransitionType != TransitionType.Rapid)
        {
            enterFadeOut();
        }
    }

    protected override void onFadeOutCurrentState()
    {
        base.onFadeOutCurrentState();
        if (!transitionConcernsUs) return;
        if (mustFadeIn && currentTransitionType == TransitionType.Full)
        {
            updateFadeIn(gameState.transitionCompletion);
        }

        if (mustFadeOut)
        {
            if (currentTransitionType == TransitionType.Partial)
            {
                updateFadeOut(gameState.stepCompletion);
            }
            else if (currentTransitionType == TransitionType.Full)
            {
                updateFadeOut(gameState.transitionCompletion);
            }
        }
    }

    protected override void onStateTransitionIntermediate()
    {
        base.onStateTransitionIntermediate();
        if (!transitionConcernsUs) return;
        if (mustFadeIn)
        {
            switch(currentTransitionType)
            {
                case TransitionType.Full:
                updateFadeIn(gameState.transitionCompletion);
                break;

                case TransitionType.Partial:
                enterFadeIn();
                break;

                case TransitionType.Rapid:
                enterFadeIn();
                leaveFadeIn();
                break;
            }
        }
        if (mustFadeOut)
        {
            switch(currentTransitionType)
            {
                case TransitionType.Full:
                updateFadeOut(gameState.transitionCompletion);
                break;

                case TransitionType.Partial:
                leaveFadeOut();
                break;

                case TransitionType.Rapid:
                enterFadeOut();
                leaveFadeOut();
                break;
            }
        }
    }

    protected override void onFadeInNextState()
    {
        base.onFadeInNextState();
        if (!transitionConcernsUs) return;
        if (mustFadeIn)
        {
            if (currentTransitionType == TransitionType.Partial)
            {
                updateFadeIn(gameState.stepCompletion);
            }
            else if (currentTransitionType == TransitionType.Full)
            {
                updateFadeIn(gameState.transitionCompletion);
            }
        }
        if (mustFadeOut && currentTransitionType == TransitionType.Full)
        {
            updateFadeOut(gameState.transitionCompletion);
        }
    }

    protected override void onStateTransitionEnd()
    {
        base.onStateTransitionEnd();
        if (!transitionConcernsUs) return;
        if (mustFadeIn && currentTransitionType != TransitionType.Rapid)
        {
            leaveFadeIn();
        }
        if (mustFadeOut && currentTransitionType == TransitionType.Full)
        {
            leaveFadeOut();
        }
    }

    /// <summary>
    /// Does not check transitionConcernsUs, so the pair of hooks matching current activity runs
    /// even when activity did not change.
    /// </summary>
    protected override void onStateTransitionRapidChange()
    {
        base.onStateTransitionRapidChange();
        if (areWeActive)
        {
            enterFadeIn();
            leaveFadeIn();
        }
        else
        {
            enterFadeOut();
            leaveFadeOut();
        }
    }

    /// <summary>
    /// The hooks are empty here and subclasses override them; the update hooks receive
    /// stepCompletion or transitionCompletion from gameState as t.
    /// </summary>
    protected virtual void enterFadeIn()
    {
    }

    protected virtual void updateFadeIn(float t)
    {
    }

    protected virtual void leaveFadeIn()
    {
    }

    protected virtual void enterFadeOut()
    {
    }

    protected virtual void updateFadeOut(float t)
    {
    }

    protected virtual void leaveFadeOut()
    {
    }

    /// <summary>
    /// Every StateController registers this listener, so overrides receive the type and can act
    /// only on the dialogs they asked for.
    /// </summary>
    private void confirmationResultEventListener(ConvexEvent e)
    {
    	CEConfirmationResult confirmationResult = e as CEConfirmationResult;
        if (confirmationResult.yes)
        {
            onConfirmationYes(confirmationResult.type);
        }
        else
        {
            onConfirmationNo(confirmationResult.type);
        }
    }

    /// <summary>
    /// The answer comes back through the result listener as onConfirmationYes or onConfirmationNo.
    /// </summary>
    protected void displayConfirmation(ConfirmationType t)
    {
        postEvent(new CEConfirmation(t));
    }

    protected virtual void onConfirmationYes(ConfirmationType type)
    {
        
    }

    protected virtual void onConfirmationNo(ConfirmationType type)
    {
        
    }
}
