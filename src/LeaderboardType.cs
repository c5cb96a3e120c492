/// <summary>
/// Each mode leaderboard reuses its ModeType's integer, so a mode value can be cast directly; Cyan
/// is 10 because the tutorial mode takes 9.
/// </summary>
public enum LeaderboardType {
    None,

    Critical = (int)ModeType.Mode002_ReactorMode, // 2
    Cluster = (int)ModeType.Mode003_SpikeCluster, // 3
    Collider = (int)ModeType.Mode008_Rams, // 8
    Complex = (int)ModeType.Mode005_Paragon, // 5
    Cord = (int)ModeType.Mode004_Lines, // 4
    Continuum = (int)ModeType.Mode007_Quadron, // 7
    Chronos = (int)ModeType.Mode006_TimeLimit, // 6
    Cosmos = (int)ModeType.Mode001_MainMode, // 1
    Cyan = (int)ModeType.Mode009_Rambler, // 10

    /// <summary>
    /// Aggregate boards use values well above any mode.
    /// </summary>
    Total = 100,
    KDRatio = 200,
    Max = 201,
}
