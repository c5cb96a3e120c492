/// <summary>
/// Asks the achievement controller to record progress for an achievement (0 reveals, 100 unlocks).
/// </summary>
public class CEAchievement : ConvexEvent
{
	public AchievementType achievementType;
	public bool setAchievementProgress;
	public int achievementProgress;

	public CEAchievement(AchievementType achievementType, bool setAchievementProgress, int achievementProgress)
	{
		this.achievementType = achievementType;
		this.setAchievementProgress = setAchievementProgress;
		this.achievementProgress = achievementProgress;
	}
}
