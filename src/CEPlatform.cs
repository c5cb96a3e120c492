/// <summary>
/// A platform key, such as the Android back button.
/// </summary>
public class CEPlatform : ConvexEvent
{
	public enum Type
	{
		Escape,
	}

	public Type type;

	public CEPlatform(Type type)
	{
		this.type = type;
	}
}
