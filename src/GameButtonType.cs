/// <summary>
/// Identifies each clickable button, with the screen it belongs to in its name prefix. Values are
/// implicit and sequential, so adding a member anywhere but just before Max shifts every later
/// value.
/// </summary>
public enum GameButtonType {
    None,

    ModeViewPlay,

    OverviewBack,
    OverviewOptions,
    OverviewLeaderboards,

    OptionsBack,
    OptionsRestart,
    OptionsQuit,

    InGamePause,

    OptionsStats,
    OptionsResetGame,
    OptionsTutorial,
    OptionsCredits,

    StatsBack,

    ModeViewUnlock,

    ConfirmationYes,
    ConfirmationNo,

    RackupReplay,
    RackupReturn,

    TutorialSkip,

    OverviewAchievements,
    OverviewNextPage,
    OverviewPreviousPage,
    OverviewFullVersion,

    ModeviewBuyButton,

    StartScreenExit,
    StartScreenTapArea,

    OptionsCoupon,

    Max,
}
