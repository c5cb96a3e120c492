using System.Collections.Generic;

/// <summary>
/// Points paid for unlocking achievements, set in the inspector: one global bonus and overrides
/// for single achievements. achievementBonuses is filled from them by ControllerAchievementUnlock.
/// </summary>
[System.Serializable]
public class CEAchievementUnlockData : ConvexEvent
{
	[System.Serializable]
	public class AchievementBonusOverride
	{
		public AchievementType achievementType;
		public int bonus;
	}

	public int globalAchievementBonus = 100;
	public AchievementBonusOverride[] _achievementBonusOverrides = new AchievementBonusOverride[0];

	public Dictionary<AchievementType, int> achievementBonuses = new Dictionary<AchievementType, int>();
}
