using UnityEngine;

/// <summary>
/// A special effect object finished and can go back to its pool.
/// </summary>
public class CESpecialFXDied : ConvexEvent
{
	public GameObject fxGO;

	public CESpecialFXDied(GameObject fxGO)
	{
		this.fxGO = fxGO;
	}
}
