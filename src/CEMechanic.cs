using UnityEngine;

/// <summary>
/// Asks the mechanic pool for a mechanic at a position; the pool answers with one CRMechanic.
/// </summary>
public class CEMechanic : ConvexEvent
{
	public MechanicType type;
	public Vector3 position;

	public CEMechanic(MechanicType type, Vector3 position)
	{
		this.type = type;
		this.position = position;
	}
}
