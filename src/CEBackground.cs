using UnityEngine;

/// <summary>
/// The current background colour, posted every frame.
/// </summary>
public class CEBackground : ConvexEvent
{
	public Color color;

	public CEBackground(Color color)
	{
		this.color = color;
	}
}
