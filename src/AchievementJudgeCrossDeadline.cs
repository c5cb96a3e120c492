/*
 * Unlocks when a dodge line event arrives while deathless mode is off. The flag follows the
 * deathless start and end events and is cleared on a new life and at the end of a game.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeCrossDeadline : AchievementJudge {

	private bool deathlessEnabled;

	protected override void judgeDeathlessStart ()
	{
		base.judgeDeathlessStart ();

		deathlessEnabled = true;
	}

	protected override void judgeDeathlessEnd ()
	{
		base.judgeDeathlessEnd ();

		deathlessEnabled = false;
	}

	protected override void judgeCyclosBorn ()
	{
		base.judgeCyclosBorn ();

		deathlessEnabled = false;
	}

	protected override void judgeGameEnded ()
	{
		base.judgeGameEnded ();

		deathlessEnabled = false;
	}

	protected override void judgeDodgeLine (GameObject go)
	{
		base.judgeDodgeLine (go);

		// A dodge during deathless mode does not count.
		if(!deathlessEnabled) {
			unlock();
		}
	}
}
