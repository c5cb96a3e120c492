/*
 * A Dot collectable: on collection it adds an effect, a tutorial event, and its scorePoints to the
 * Cyclos when one exists.
 */
using UnityEngine;

public class Dot : Collectable
{
	#region Overrided Properties
	public override MechanicType type {
		get {
			return MechanicType.Dot;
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
		playSpecialFX(SpecialFXType.DotCollected);
		postEvent(new CETutorial(CETutorial.Type.CyclosCollectedDot));
		
		if (cyclos != null)
			cyclos.accumulatePoints(scorePoints);
	}
	#endregion
}
