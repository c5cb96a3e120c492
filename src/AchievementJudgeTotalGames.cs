/*
 * Unlocks from saved data once the total number of games played reaches `games`.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeTotalGames : AchievementJudge {
	public int games = 5;

	protected override void Start() {
		base.Start ();
	}

	protected override void judgePersistence ()
	{
		base.judgePersistence ();

		if(persistenceData.totalPlayCount >= games) {
			unlock();
		}
	}
}
