/// <summary>
/// Kinds of confirmation prompt, with None as 0 and Max closing the list.
/// </summary>
public enum ConfirmationType {
    None,

    WelcomeTutorial,
    ResetGame,
    Quit,

    Max,
}
