/// <summary>
/// Posted when an additive level load is requested.
/// </summary>
public class CELevelLoaded : ConvexEvent
{
	public string levelName;

	public CELevelLoaded(string levelName)
	{
		this.levelName = levelName;
	}
}
