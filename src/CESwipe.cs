/// <summary>
/// A swipe gesture on the menu.
/// </summary>
public class CESwipe : ConvexEvent
{
	public enum Type
	{
		Left,
		Right,
		Up,
		Down,
	}

	public Type type;

	public CESwipe(Type type)
	{
		this.type = type;
	}
}
