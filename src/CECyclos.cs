using UnityEngine;

/// <summary>
/// Broadcasts the player every frame.
/// </summary>
public class CECyclos : ConvexEvent
{
	public Transform transform;
	public Cyclos cyclosComponent;
}
