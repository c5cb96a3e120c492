/*
 * Counts string center events in a row and unlocks at `times`. An off-center event, the start of a
 * mode or the end of a game resets the count.
 */
using System.Xml.Serialization;
using UnityEngine;

public class AchievementJudgeStringCenter : AchievementJudge {
	private int counter;
	public int times = 1;
	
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

	protected override void judgeStringCenter ()
	{
		base.judgeStringCenter ();

		counter ++;

		if(counter >= times) {
			unlock();
		}
	}

	protected override void judgeStringOffCenter ()
	{
		base.judgeStringOffCenter ();

		counter = 0;
	}
}
