/// <summary>
/// A GUI button was clicked.
/// </summary>
public class CEGameButton : ConvexEvent
{
	public GameButtonType type;

	public CEGameButton(GameButtonType type)
	{
		this.type = type;
	}
}
