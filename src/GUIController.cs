using UnityEngine;

/// <summary>
/// Base for controllers of a GUI canvas: finds the Canvas and CanvasGroup on its own object. The
/// fade hooks are left to the subclasses.
/// </summary>
public class GUIController : StateController
{
	protected Canvas canvas;
	protected CanvasGroup canvasGroup;

	protected override void Awake()
	{
		base.Awake();

		canvas = GetComponent<Canvas>();
		canvasGroup = GetComponent<CanvasGroup>();
	}
}
