/*
 * Unlocks once the saved total play time reaches the configured number of minutes.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeBattleScars : AchievementJudge {
	public int minutes = 5;

	private float secondsRequired {
		get {
			// Converts minutes to seconds, so 5 gives 300.
			return minutes * 60.0f;
		}
	}

	protected override void Start() {
		base.Start ();
	}

	protected override void judgePersistence ()
	{
		base.judgePersistence ();

		if(persistenceData.totalPlayTime >= secondsRequired) {
			unlock();
		}
	}
}
