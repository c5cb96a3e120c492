/*
 * Recolors this object's material when a background event arrives. The event color is scaled so
 * its brightest channel reaches full intensity.
 */
using UnityEngine;

public class Boundary : GameEntity
{
	protected override void Start()
	{
		base.Start ();
		
		registerEventListeners ();
	}

	private void registerEventListeners()
	{
		registerEventListener (typeof(CEBackground), backgroundEventListener);
	}

	private void backgroundEventListener(ConvexEvent e)
	{
		CEBackground backgroundEvent = e as CEBackground;
		renderer.material.SetColor("_MainColor", processColor(backgroundEvent.color));
	}

	/// <summary>
	/// Example: (0.2, 0.4, 0.1) has max 0.4, so it is multiplied by 2.5 and becomes (0.5, 1, 0.25);
	/// alpha is scaled too. Black returns white, avoiding division by zero.
	/// </summary>
	private Color processColor(Color c)
	{
		float maxColor = Mathf.Clamp01(Mathf.Max(Mathf.Max(c.r, c.g), c.b));

		if (maxColor <= 0)
			return Color.white;

		return c * (1 / maxColor);
	}
}
