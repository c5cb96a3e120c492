/// <summary>
/// One cell, row or column of the awareness grid. A value type: change it in place in its array
/// or store the changed copy back.
/// </summary>
public struct AwarenessCell
{
	public Mechanic mechanic;
	public float timeRemaining;
	public bool hasNeighbours;

	/// <summary>
	/// Free to spawn in: nothing occupies it and no neighbour is occupied.
	/// </summary>
	public bool isFree
	{
		get { return mechanic == null && !hasNeighbours; }
	}
}
