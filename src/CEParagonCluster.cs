/// <summary>
/// Size of a paragon's local group.
/// </summary>
public class CEParagonCluster : ConvexEvent
{
	public int count;

	public CEParagonCluster(int count)
	{
		this.count = count;
	}
}
