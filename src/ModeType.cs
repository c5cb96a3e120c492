/// <summary>
/// Modes in implicit order; the tutorial is 9 and Rambler 10, values that LeaderboardType depends
/// on.
/// </summary>
public enum ModeType {
    None,

    Mode001_MainMode,
    Mode002_ReactorMode,
    Mode003_SpikeCluster,
    Mode004_Lines,
    Mode005_Paragon,
    Mode006_TimeLimit,
    Mode007_Quadron,
    Mode008_Rams,

    Mode000_Tutorial,

	Mode009_Rambler,
	
	Max,
}
