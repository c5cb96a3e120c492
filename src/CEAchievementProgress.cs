/// <summary>
/// Posted when the stored progress of an achievement rises.
/// </summary>
public class CEAchievementProgress : ConvexEvent
{
	public AchievementType achievementType;
	public int progress;

	public CEAchievementProgress(AchievementType achievementType, int progress)
	{
		this.achievementType = achievementType;
		this.progress = progress;
	}
}
