using UnityEngine;

// CRMechanic collects information from a mechanic that just died

public class CRMechanic : ConvexResponse
{
	/// <summary>
	/// Holds the mechanic object handed over when it dies.
	/// </summary>
	public GameObject mechanic;
	
	public CRMechanic(GameObject mechanic) {
		this.mechanic	= mechanic;
	}
}
