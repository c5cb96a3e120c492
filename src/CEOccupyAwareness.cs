using UnityEngine;

/// <summary>
/// Reserves a grid cell (the default), a row or a column of the awareness grid for a while.
/// </summary>
public class CEOccupyAwareness : ConvexEvent
{
	public enum AwarenessClass
	{
		Grid,
		Row,
		Column,
	}

	public Mechanic mechanic;
	public Vector3 positionToOccupy;
	public float timeToOccupy;
	public AwarenessClass awarenessClass;
}
