/// <summary>
/// Asks the game-state controller for a state change. A pop takes its target from the pushed
/// stack and keeps the default duration unless one is set.
/// </summary>
public class CEGameStateRequest : ConvexEvent
{
	public GameState requestedState = GameState.None;
	public float transitionDuration = 0.5f;
	public bool push;
	public bool pop;
	public bool reset;
	public GameState resetState = GameState.None;
	public bool screenFlash;

	public CEGameStateRequest(GameState requestedState, float transitionDuration)
	{
		this.requestedState = requestedState;
		this.transitionDuration = transitionDuration;
	}

	public CEGameStateRequest(bool pop)
	{
		this.pop = pop;
	}
}
