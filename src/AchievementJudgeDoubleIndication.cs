/*
 * Unlocks when the double score value reaches `indication` while double score is enabled.
 */
using System.Xml.Serialization;
using UnityEngine;

public class AchievementJudgeDoubleIndication : AchievementJudge {
	public int indication = 100;

	protected override void judgeModeData ()
	{
		base.judgeModeData ();

		if(modeData.doubleScoreEnabled && modeData.doubleScore >= indication) {
			unlock();
		}
	}
}
