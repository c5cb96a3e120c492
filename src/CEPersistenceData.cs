using System.Collections.Generic;

/// <summary>
/// Saved progress and settings. The totals are worked out from the dictionaries when read.
/// Enemies are the mechanics of the enemy layers; power-ups are the collectables, whose pickups
/// are recorded as kills.
/// </summary>
public class CEPersistenceData : ConvexEvent
{
	public Dictionary<ModeType, int> modeBestScores = new Dictionary<ModeType, int>();
	public Dictionary<ModeType, bool> unlockedModes = new Dictionary<ModeType, bool>();
	public Dictionary<ModeType, int> modePlayCount = new Dictionary<ModeType, int>();
	public Dictionary<ModeType, float> modePlayTime = new Dictionary<ModeType, float>();

	public Dictionary<MechanicType, int> kills = new Dictionary<MechanicType, int>();
	public Dictionary<MechanicType, int> deaths = new Dictionary<MechanicType, int>();
	public Dictionary<MechanicType, int> spawns = new Dictionary<MechanicType, int>();

	public Dictionary<AchievementType, int> achievementProgress = new Dictionary<AchievementType, int>();

	public int pointsSpentToUnlockModes;
	public bool firstRun;
	public int musicVolume;
	public int sfxVolume;
	public bool vibration;

	public CEAchievementUnlockData achievementUnlockData;

	public static bool isEnemy(MechanicType t)
	{
		switch (t)
		{
		case MechanicType.Reactor:
		case MechanicType.Ram:
		case MechanicType.Paragon:
		case MechanicType.Line:
		case MechanicType.Quadron:
		case MechanicType.Spiral:
		case MechanicType.Spike:
			return true;
		}
		return false;
	}

	private static bool isPowerup(MechanicType t)
	{
		switch (t)
		{
		case MechanicType.Dot:
		case MechanicType.Deathless:
		case MechanicType.Clock:
		case MechanicType.Life:
		case MechanicType.DoublePoints:
			return true;
		}
		return false;
	}

	/// <summary>
	/// The sum of the best scores of all modes.
	/// </summary>
	public int totalModeScore
	{
		get { return sum(modeBestScores.Values); }
	}

	/// <summary>
	/// The bonuses of every unlocked achievement (progress 100 or more).
	/// </summary>
	public int totalAchievementBonus
	{
		get
		{
			if (achievementUnlockData == null)
				return 0;

			int total = 0;
			foreach (KeyValuePair<AchievementType, int> p in achievementProgress)
			{
				int bonus;
				if (p.Value >= 100 && achievementUnlockData.achievementBonuses.TryGetValue(p.Key, out bonus))
					total += bonus;
			}
			return total;
		}
	}

	/// <summary>
	/// Everything earned: best scores plus achievement bonuses. Points spent on unlocking modes
	/// are kept apart in pointsSpentToUnlockModes.
	/// </summary>
	public int totalScore
	{
		get { return totalModeScore + totalAchievementBonus; }
	}

	public float totalPlayTime
	{
		get
		{
			float total = 0;
			foreach (float time in modePlayTime.Values)
				total += time;
			return total;
		}
	}

	public int totalPlayCount
	{
		get { return sum(modePlayCount.Values); }
	}

	public int totalKillsOfEnemies
	{
		get { return sum(kills, isEnemy); }
	}

	/// <summary>
	/// How often the player was killed by an enemy.
	/// </summary>
	public int totalDeathsOfEnemies
	{
		get { return sum(deaths, isEnemy); }
	}

	public int totalSpawnsOfEnemies
	{
		get { return sum(spawns, isEnemy); }
	}

	public int totalCollectsOfPowerups
	{
		get { return sum(kills, isPowerup); }
	}

	public int totalSpawnsOfPowerups
	{
		get { return sum(spawns, isPowerup); }
	}

	/// <summary>
	/// The ratio counts once the player has been killed by an enemy at least once.
	/// </summary>
	public bool isKDRatioUnlocked
	{
		get { return totalDeathsOfEnemies > 0; }
	}

	/// <summary>
	/// Enemy kills per death by an enemy; 0 while locked.
	/// </summary>
	public float kdRatio
	{
		get
		{
			int d = totalDeathsOfEnemies;
			if (d <= 0)
				return 0;
			return (float)totalKillsOfEnemies / d;
		}
	}

	/// <summary>
	/// The ratio in hundredths, rounded down: 153 stands for 1.53.
	/// </summary>
	public int kdRatioPercent
	{
		get
		{
			int d = totalDeathsOfEnemies;
			if (d <= 0)
				return 0;
			return (int)((long)totalKillsOfEnemies * 100 / d);
		}
	}

	private static int sum(IEnumerable<int> values)
	{
		int total = 0;
		foreach (int v in values)
			total += v;
		return total;
	}

	private static int sum(Dictionary<MechanicType, int> d, System.Predicate<MechanicType> counts)
	{
		int total = 0;
		foreach (KeyValuePair<MechanicType, int> p in d)
		{
			if (counts(p.Key))
				total += p.Value;
		}
		return total;
	}
}
