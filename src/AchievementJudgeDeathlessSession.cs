/*
 * Counts enemy kills made during one deathless span and unlocks at `killCount`.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeDeathlessSession : AchievementJudge {
	private bool deathlessEnabled;
	private int kills;

	public int killCount = 5;

	protected override void judgeCyclosBorn ()
	{
		base.judgeCyclosBorn ();

		kills = 0;
	}

	protected override void judgeGameEnded ()
	{
		base.judgeGameEnded ();

		kills = 0;
	}

	protected override void judgeSpawnableKilled (Spawnable s)
	{
		base.judgeSpawnableKilled (s);

		// Kills outside deathless mode are ignored.
		if(!deathlessEnabled) {
			return;
		}

		if(CEPersistenceData.isEnemy(s.type)) {
			kills ++;
			if(kills >= killCount) {
				unlock();
			}
		}
	}

	protected override void judgeDeathlessStart ()
	{
		base.judgeDeathlessStart ();

		deathlessEnabled = true;

		// The count restarts at each deathless start, so five kills must all fall within one span.
		kills = 0;
	}

	protected override void judgeDeathlessEnd ()
	{
		base.judgeDeathlessEnd ();

		deathlessEnabled = false;

		kills = 0;
	}
}
