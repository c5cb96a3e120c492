/*
 * Unlocks when deathless mode and double score are on at the same time. The check runs whenever
 * either one turns on.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeDeathlessDouble : AchievementJudge {
	private bool deathless;
	private bool doubleScore;

	private void check() {
		if(deathless && doubleScore) {
			unlock();
		}
	}

	protected override void judgeCyclosBorn ()
	{
		base.judgeCyclosBorn ();

		// A new life ends deathless mode, but double score is cleared only by its end event or the
		// end of a game.
		deathless = false;
	}

	protected override void judgeGameEnded ()
	{
		base.judgeGameEnded ();

		doubleScore = false;
	}

	protected override void judgeDeathlessStart ()
	{
		base.judgeDeathlessStart ();

		deathless = true;

		// Checking on both start events catches either order, for example double score first and
		// then deathless.
		check();
	}

	protected override void judgeDeathlessEnd ()
	{
		base.judgeDeathlessEnd ();
		deathless = false;

	}

	protected override void judgeDoublePointsStart ()
	{
		base.judgeDoublePointsStart ();

		doubleScore = true;

		check();
	}

	protected override void judgeDoublePointsEnd ()
	{
		base.judgeDoublePointsEnd ();

		doubleScore = false;
	}
}
