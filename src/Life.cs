/*
 * A collectable reporting the Life type that plays the DeathlessCollected effect after the shared
 * collection events.
 */
using UnityEngine;

public class Life : Collectable
{
	#region Overrided Properties
	public override MechanicType type {
		get {
			return MechanicType.Life;
		}
	}
	#endregion
	
	#region Overrided Methods
	protected override void onPicked()
	{
		base.onPicked();
	}
	
	protected override void onCollected()
	{
		base.onCollected();
		playSpecialFX(SpecialFXType.DeathlessCollected);
	}
	#endregion
}
