using UnityEngine;

/// <summary>
/// Posts a CEGameButton with its type when the Button on the same object is clicked.
/// </summary>
public class GameButton : GUIObject
{
	public GameButtonType type;

	protected override void Awake()
	{
		base.Awake();

		if (button == null)
		{
			Debug.LogError("GameButton without a Button: " + name);
			return;
		}

		button.onClick.AddListener(onClick);
	}

	private void onClick()
	{
		postEvent(new CEGameButton(type));
	}
}
