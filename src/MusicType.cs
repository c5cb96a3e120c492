/// <summary>
/// The two music tracks, menu and in-game, after None.
/// </summary>
public enum MusicType {
    None,

    Music001_Menu,
    Music002_Game,
}
