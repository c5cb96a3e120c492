using UnityEngine;

// CRMechanic answers a CEMechanic request with the mechanic the pool spawned

public class CRMechanic : ConvexResponse
{
	/// <summary>
	/// Holds the mechanic object taken from the pool.
	/// </summary>
	public GameObject mechanic;
	
	public CRMechanic(GameObject mechanic) {
		this.mechanic	= mechanic;
	}
}
