/*
 * Unlocks from saved data once the kill/death ratio is unlocked and reaches `kdRatio`.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeKDRatio : AchievementJudge {
	public float kdRatio = 10.0f;

	protected override void judgePersistence ()
	{
		base.judgePersistence ();

		if(persistenceData.isKDRatioUnlocked) {
			if(persistenceData.kdRatio >= kdRatio) {
				unlock();
			}
		}
	}
}
