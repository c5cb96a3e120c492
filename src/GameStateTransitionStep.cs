/// <summary>
/// Steps of a state change in order; RapidChangeFromNone skips the unload.
/// </summary>
public enum GameStateTransitionStep {
    None,

    Begin,

    FadeOutCurrentState,
    Intermediate,
    FadeInNextState,

    End,

    RapidChangeFromNone, // state is none and going directly to another state with no data to unload
    Multiple,

    Max,
}
