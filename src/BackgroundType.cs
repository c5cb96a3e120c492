/// <summary>
/// Background choices; BG14edro comes after BGsphere, so its value follows BGsphere's.
/// </summary>
public enum BackgroundType {
    None,
    BG6edro,
    BG8edro,
    BG12edro,
    BG20edro,
    BG24edro,
    BG32edro,
    BG80edro,
    BGsphere,

    BG14edro,

    Max,
}
