/*
 * Counts killed Quadrons that never attacked and unlocks at `count`. The count resets on a new
 * life, at the end of a game and when any quadron fry begins.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeQuadronNoFire : AchievementJudge {
	public int count = 2;

	private int counter;

	protected override void judgeSpawnableKilled (Spawnable s)
	{
		base.judgeSpawnableKilled (s);

		if(s.type == MechanicType.Quadron) {
			var quadron = s as Quadron;
			
			// A quadron that attacked does not reset the count. It just does not add to it.
			if(!quadron.hasAttacked) {
				counter ++;
				
				if(counter >= count) {
					unlock();
				}
			}
		}
	}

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

		// A fry starting breaks the run of non-attacking kills.
		counter = 0;
	}
}
