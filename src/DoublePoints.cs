/*
 * A collectable reporting the DoublePoints type; collecting it plays the DeathlessCollected effect
 * after the shared collection events.
 */
using UnityEngine;

public class DoublePoints : Collectable
{
	public float duration = 10.0f;
	
	#region Overrided Properties
	public override MechanicType type {
		get {
			return MechanicType.DoublePoints;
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
