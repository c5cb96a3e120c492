/// <summary>
/// Top-level screens and phases the game can be in, with None as 0 and Max last.
/// </summary>
public enum GameState {
    None,
		
    Startup,
    Loading,

    Overview,
    ModeView,
    Mode,
    Pause,
    Options,
    Rackup,
    Stats,
    Tutorial,
    Confirmation,

    OverviewPageSlide,
    Intro,
    SubmitCoupon,

    Credits,

    Max
}
