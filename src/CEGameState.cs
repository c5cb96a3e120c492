using System.Collections.Generic;
using System.Text;

/// <summary>
/// The shared game-state object, changed in place by ControllerGameState and posted again; the
/// flags below are read from its current fields. It starts in None heading for Loading, so a
/// configuration that does not set its own first state (Beta) still leaves None like FullGame.
/// </summary>
public class CEGameState : ConvexEvent
{
	public GameConfiguration gameConfiguration = GameConfiguration.None;

	public GameState currentState = GameState.None;
	public GameState nextState = GameState.Loading;

	public GameStateTransitionStep transitionStep = GameStateTransitionStep.None;
	public int frameInStep;
	public float timeInStep;
	public float timeInTransition;
	public float stepCompletion;
	public float transitionCompletion;

	public Stack<GameState> pushedStates = new Stack<GameState>();
	public bool poppedState;
	public List<GameState> statesLostInMultiple = new List<GameState>();
	public CEGameStateRequest lastTransitionRequest;

	/// <summary>
	/// True during the first frame with no transition step, i.e. right after arriving in a state.
	/// </summary>
	public bool justEntered
	{
		get { return transitionStep == GameStateTransitionStep.None && frameInStep == 0; }
	}

	public bool justStartedTransition
	{
		get { return transitionStep == GameStateTransitionStep.Begin; }
	}

	/// <summary>
	/// True while a state change is under way or requested and not yet started.
	/// </summary>
	public bool transition
	{
		get { return transitionStep != GameStateTransitionStep.None || currentState != nextState; }
	}

	/// <summary>
	/// True only when settled in the state, not while leaving it or heading for it.
	/// </summary>
	public bool areWeInState(GameState s)
	{
		return currentState == s && nextState == s;
	}

	public bool isStatePushed(GameState s)
	{
		return pushedStates.Contains(s);
	}

	public string serialized
	{
		get
		{
			StringBuilder b = new StringBuilder();
			b.Append("GameState ").Append(gameConfiguration).Append(": ");
			b.Append(currentState).Append(" -> ").Append(nextState);
			b.Append(", step ").Append(transitionStep);
			b.Append(", pushed [").Append(list(pushedStates)).Append("]");
			b.Append(", lost [").Append(list(statesLostInMultiple)).Append("]");
			if (poppedState)
				b.Append(", popped");
			return b.ToString();
		}
	}

	private static string list(IEnumerable<GameState> states)
	{
		StringBuilder b = new StringBuilder();
		foreach (GameState s in states)
		{
			if (b.Length > 0)
				b.Append(", ");
			b.Append(s);
		}
		return b.ToString();
	}
}
