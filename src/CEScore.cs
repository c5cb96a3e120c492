/// <summary>
/// Points to add to the running score; may be negative.
/// </summary>
public class CEScore : ConvexEvent
{
	public int points;

	public CEScore(int points)
	{
		this.points = points;
	}
}
