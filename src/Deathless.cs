/*
 * A collectable that, when collected, plays its effect and starts the deathless countdown through
 * setDeathless, if cyclos is set.
 */
using UnityEngine;

public class Deathless : Collectable {
	public override MechanicType type { get { return MechanicType.Deathless; } }

	protected override void onPicked () {
		base.onPicked();
	}

	protected override void onCollected () {
		base.onCollected();

		playSpecialFX(SpecialFXType.DeathlessCollected);

		if (cyclos != null) {
			cyclos.setDeathless();
		}
	}
}
