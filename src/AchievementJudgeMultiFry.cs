/*
 * Counts quadron fries that are running at the same time and unlocks when an ending fry sees at
 * least `count` of them.
 */
using System.Xml.Serialization;
using UnityEngine;

public class AchievementJudgeMultiFry : AchievementJudge {
	private int counter;

	public int count = 2;

	protected override void judgeCyclosBorn ()
	{
		base.judgeCyclosBorn ();

		counter = 0;
	}

	protected override void judgeGameEnded ()
	{
		base.judgeGameEnded ();

		counter = 0;
	}

	protected override void judgeQuadronFryBegin ()
	{
		base.judgeQuadronFryBegin ();

		counter ++;
	}

	protected override void judgeQuadronFryEnd ()
	{
		base.judgeQuadronFryEnd ();

		// The check runs before the decrement. With count 2, two begins give 2, and the first end
		// unlocks.
		if(counter >= count) {
			unlock();
		}

		counter --;
	}
}
