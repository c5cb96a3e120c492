/// <summary>
/// Every sound effect, grouped by the entity or screen that plays it, numbered implicitly from None
/// at 0.
/// </summary>
public enum SoundFXType {
    None,

    CyclosDie,
    CyclosHitWall,
    CyclosSpawn,
    CyclosTap,
    CyclosWeapon,

    ExplosionLarge01,
    ExplosionLarge02,

    ExplosionMedium01,
    ExplosionMedium02,

    ExplosionSmall01,
    ExplosionSmall02,

    CollectClock,
    CollectDeathless,
    CollectDot,
    CollectDoublePoints,
    CollectLife,
    CollectString,
    DeathlessTimeUp,
    DoublePointsTimeUp,

    DetonatorSpawn,
    DetonatorBlast,

    LineSpawn,
    LineActive,

    ParagonSpawn,
    ParagonLink,

    QuadronSpawn,
    QuadronFryBegin,
    QuadronWarning,

    RamSpawn,
    RanAttack,

    ReactorSpawn,
    ReactorActive,
    ReactorExplosion,

    SpiralSpawn,

    /// <summary>
    /// Menu and screen cues follow the entity groups; ParagonAttack, ParagonLeft and
    /// CollectStringCenter sit here rather than with their groups, so group ranges are not
    /// contiguous.
    /// </summary>
    MenuSelect,
    MenuIn,
    MenuOut,
    MenuIntro,
    RackupScreen,
    ParagonAttack,
    ModeIn,
    ModeOut,
    AchievementUnlock,

    IntroIn,
    IntroOut,

    ParagonLeft,

    CollectStringCenter,

    Max,
}
