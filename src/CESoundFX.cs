using UnityEngine;

/// <summary>
/// Plays a sound effect at a position.
/// </summary>
public class CESoundFX : ConvexEvent
{
	public SoundFXType type;
	public Vector3 position;

	public CESoundFX(SoundFXType type, Vector3 position)
	{
		this.type = type;
		this.position = position;
	}
}
