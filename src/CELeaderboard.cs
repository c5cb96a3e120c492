/// <summary>
/// A score to report to a leaderboard.
/// </summary>
public class CELeaderboard : ConvexEvent
{
	public LeaderboardType type;
	public int score;

	public CELeaderboard(LeaderboardType type, int score)
	{
		this.type = type;
		this.score = score;
	}
}
