using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for GUI elements: finds the Text, RectTransform and Button on its own object. Any of them
/// may be missing and is then left null.
/// </summary>
public class GUIObject : GameEntity
{
	public Text textLabel;
	public RectTransform rectTransform;
	public Button button;

	protected override void Awake()
	{
		textLabel = GetComponent<Text>();
		rectTransform = GetComponent<RectTransform>();
		button = GetComponent<Button>();

		base.Awake();
	}
}
