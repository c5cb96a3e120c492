/*
 * Counts deaths since the mode started and, when a game ends in the time limit mode, unlocks if
 * there was at most one.
 */
using System.Xml.Serialization;
using UnityEngine;

public class AchievementJudgeTimeLimitNoDie : AchievementJudge {
	private int deathCount;

	protected override void judgeCyclosJustDied ()
	{
		base.judgeCyclosJustDied ();
		deathCount ++;
	}

	protected override void judgeModeStart ()
	{
		base.judgeModeStart ();

		deathCount = 0;
	}

	protected override void judgeGameEnded ()
	{
		base.judgeGameEnded ();

		if(modeData == null) {
			return;
		}

		if(modeData.type != ModeType.Mode006_TimeLimit) {
			return;
		}

		// Zero or one death passes, and two fail. Game end events from other modes return early,
		// so they cannot unlock.
		if(deathCount <= 1) {
			unlock();
		}
	}
}
