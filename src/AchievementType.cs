/// <summary>
/// Lists every achievement as an implicitly numbered enum: None is 0, most families run in five
/// tiers numbered 1 to 5, StringCenter has three tiers, and single achievements follow.
/// </summary>
public enum AchievementType {
    None,

    /// <summary>
    /// Members take consecutive values, so inserting or reordering one renumbers every member after
    /// it.
    /// </summary>
    BattleScars1,
    BattleScars2,
    BattleScars3,
    BattleScars4,
    BattleScars5,

    TotalKills1,
    TotalKills2,
    TotalKills3,
    TotalKills4,
    TotalKills5,

    TotalGames1,
    TotalGames2,
    TotalGames3,
    TotalGames4,
    TotalGames5,

    Pacifist1,
    Pacifist2,
    Pacifist3,
    Pacifist4,
    Pacifist5,

    Assassin1,
    Assassin2,
    Assassin3,
    Assassin4,
    Assassin5,

    Bomber1,
    Bomber2,
    Bomber3,
    Bomber4,
    Bomber5,

    KDRatio1,
    KDRatio2,
    KDRatio3,
    KDRatio4,
    KDRatio5,

    DotCollector1,
    DotCollector2,
    DotCollector3,
    DotCollector4,
    DotCollector5,

    DoubleIndication1,
    DoubleIndication2,
    DoubleIndication3,
    DoubleIndication4,
    DoubleIndication5,

    DeathlessSession1,
    DeathlessSession2,
    DeathlessSession3,
    DeathlessSession4,
    DeathlessSession5,

    ModeTotal1,
    ModeTotal2,
    ModeTotal3,
    ModeTotal4,
    ModeTotal5,

    MainModeSurvival1,
    MainModeSurvival2,
    MainModeSurvival3,
    MainModeSurvival4,
    MainModeSurvival5,

    StringCenter1,
    StringCenter2,
    StringCenter3,

    DeathlessDouble,

    UBounce,
    GoWest,
    MaximumReactor,
    BoominglyHarmless,
    ParagonCluster,
    OneAttackRams,
    CrossDeadline,
    QuadronNoFire,
    MultiFry,
    TimeLimitNoDie,
    KillSpiral,
    LikeUs,

    /// <summary>
    /// Max follows the last achievement, so its value equals the number of members before it.
    /// </summary>
    Max,
}
