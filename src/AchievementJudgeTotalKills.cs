/*
 * Unlocks from saved data once the total number of enemy kills reaches `kills`.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeTotalKills : AchievementJudge {
	public int kills = 20;

	protected override void Start() {
		base.Start ();
	}

	protected override void judgePersistence ()
	{
		base.judgePersistence ();

		if(persistenceData.totalKillsOfEnemies >= kills) {
			unlock();
		}
	}
}
