/// <summary>
/// Visual effects to spawn, grouped by the entity that triggers them, with None as 0.
/// </summary>
public enum SpecialFXType {
    None,
    PreSpawn,
    Explosion,

    ReactorDeath,

    CyclosDied,
    CyclosPreSpawn,
    CyclosWeapon,

    RamDeath,

    ParagonDied,
    ParagonLink,
    ParagonPreSpawn,

    LineSpawn,
    LineDied,

    QuadronPreSpawn,
    QuadronDied,
    QuadronLeft,

    SpiralPreSpawn,
    SpiralDied,

    StringDied,

    PointsCollected,

    DetonatorPrespawn,
    Blast,

    SpikeDied,

    DotCollected,
    DeathlessCollected,

    /// <summary>
    /// Played by TutorialEnemy when it is reported killed.
    /// </summary>
    TutorialDummy,

    HitWall,

	Max,
}
