/*
 * Enumerates game entities and pickups, with None as 0 and Max last.
 */
using System;

public enum MechanicType {
    None,

    Reactor,
    Ram,
    Paragon,
    Line,
    Quadron,
    Spiral,
    String,
    Detonator,
    Spike,

    Dot,

    Deathless,
    Clock,
    Life,
    DoublePoints,

    Max,
}
