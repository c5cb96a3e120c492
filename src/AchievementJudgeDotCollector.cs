/*
 * Counts collections since the mode started, of any mechanic type, and unlocks when `dotCount` is
 * reached. The count resets at the end of a game.
 */
using System.Xml.Serialization;
using UnityEngine;

public class AchievementJudgeDotCollector : AchievementJudge {
	private int counter;

	public int dotCount = 20;

	protected override void judgeModeStart ()
	{
		base.judgeModeStart ();

		counter = 0;
	}

	protected override void judgeGameEnded ()
	{
		base.judgeGameEnded ();

		counter = 0;
	}

	protected override void judgeCyclosCollected (MechanicType mechanicType)
	{
		base.judgeCyclosCollected (mechanicType);

		counter ++;

		if(counter >= dotCount) {
			unlock();
		}
	}
}
