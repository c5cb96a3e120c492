/*
 * When a game ends in the main mode, unlocks if at least `seconds` have passed since the mode's
 * start time.
 */
using System.Xml.Serialization;
using UnityEngine;

public class AchievementJudgeMainModeSurvival : AchievementJudge {
	public float seconds = 10;
	
	protected override void judgeGameEnded ()
	{
		base.judgeGameEnded ();

		if(modeData == null) {
			return;
		}

		if(modeData.type != ModeType.Mode001_MainMode) {
			return;
		}

		if(Time.time - modeData.startTime >= seconds) {
			unlock();
		}
	}
}
