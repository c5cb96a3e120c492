/*
 * A collectable of the Clock mechanic type whose collection plays the DeathlessCollected effect,
 * with picking left entirely to the base class.
 */
using UnityEngine;

public class Clock : Collectable {

    public float secondsToAdd = 5;

    public override MechanicType type {
        get {
            return MechanicType.Clock;
        }
    }

    protected override void onPicked ()
    {
        base.onPicked ();
    }

    protected override void onCollected ()
    {
        base.onCollected ();
        playSpecialFX (SpecialFXType.DeathlessCollected);
    }

}
