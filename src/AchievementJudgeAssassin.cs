/*
 * Unlocks when `kills` enemies are killed by cycling within `seconds` of each other in one life.
 * Kill times are recorded per kill, and a death clears the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class AchievementJudgeAssassin : AchievementJudge {
	public int kills = 2;
	public int seconds = 5;

	private List<float> killTimes = new List<float>();

	protected override void Start() {
		base.Start ();
	}

	protected override void judgeCyclosJustDied ()
	{
		base.judgeCyclosJustDied ();

		killTimes.Clear();
	}

	protected override void judgeKilledSpawnableByCycling (GameObject go)
	{
		base.judgeKilledSpawnableByCycling (go);

		killTimes.Add(Time.time);

		examineKillTimes();
	}

	protected override void judgePersistence ()
	{
		base.judgePersistence ();
	}

	/// <summary>
	/// Each pass drops the oldest time and compares it with the newest. With kills 3 and times [1,
	/// 2, 4], it removes 1 and checks 4 - 1 = 3 &lt;= 5, then stops at two entries. The Count &gt;
	/// 1 condition ensures at least two times when kills is 1 or less.
	/// </summary>
	private void examineKillTimes() {
		while(killTimes.Count >= kills && killTimes.Count > 1) {
			var killTime0 = killTimes[0];
			killTimes.RemoveAt(0);

			var lastKillTime = killTimes[killTimes.Count - 1];

			if(lastKillTime - killTime0 <= seconds) {
				unlock();
			}
		}
	}
}
