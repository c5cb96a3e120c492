/// <summary>
/// Build configurations, from single-mode and overview tests to beta and the full game.
/// </summary>
public enum GameConfiguration {
	None,
	
	ModeTest,
	OverviewTest,
	Beta,
	FullGame,

	Max,
}
