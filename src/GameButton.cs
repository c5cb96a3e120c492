/// <summary>
/// Posts a CEGameButton with its type when the Button on the same object is clicked.
/// </summary>
public class GameButton : GUIObject
{
	public GameButtonType type;

	protected override void Awake()
	{
		base.Awake();

		button.onClick.AddListener(onClick);
	}

	private void onClick()
	{
		postEvent(new CEGameButton(type));
	}
}
