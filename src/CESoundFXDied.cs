using UnityEngine;

/// <summary>
/// A sound effect object finished playing and can go back to its pool.
/// </summary>
public class CESoundFXDied : ConvexEvent
{
	public GameObject fxGO;

	public CESoundFXDied(GameObject fxGO)
	{
		this.fxGO = fxGO;
	}
}
