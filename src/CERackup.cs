/// <summary>
/// Progress of the travelling text on the rackup screen.
/// </summary>
public class CERackup : ConvexEvent
{
	public enum Type
	{
		TravelTextReachedBestScore,
		TravelTextReachedYourTotal,
	}

	public Type type;

	public CERackup(Type type)
	{
		this.type = type;
	}
}
