using UnityEngine;

/// <summary>
/// Plays a special effect at a position, optionally turned to face right, or carrying a text
/// argument.
/// </summary>
public class CESpecialFX : ConvexEvent
{
	public SpecialFXType type;
	public Vector3 position;
	public Vector3 right;
	public bool hasRight;
	public string argument = string.Empty;

	public CESpecialFX(Vector3 position, SpecialFXType type, string argument)
	{
		this.position = position;
		this.type = type;
		this.argument = argument;
	}

	public CESpecialFX(Vector3 position, Vector3 right, SpecialFXType type)
	{
		this.position = position;
		this.right = right;
		this.hasRight = true;
		this.type = type;
	}
}
