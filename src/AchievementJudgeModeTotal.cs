/*
 * Unlocks from saved data once the total mode score reaches `total`.
 */
using System.Xml.Serialization;
using UnityEngine;

public class AchievementJudgeModeTotal : AchievementJudge {
	public int total = 100;

	protected override void judgePersistence ()
	{
		base.judgePersistence ();

		if(persistenceData.totalModeScore >= total) {
			unlock();
		}
	}
}
