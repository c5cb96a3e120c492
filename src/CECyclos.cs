using UnityEngine;

/// <summary>
/// Broadcasts the player's cyclos every frame.
/// </summary>
public class CECyclos : ConvexEvent
{
	public Transform transform;
	public Cyclos cyclosComponent;
}
