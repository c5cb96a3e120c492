/*
 * Unlocks when a killed Reactor's current score points equal its full score points, and logs both
 * values.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeMaximumReactor : AchievementJudge {
	protected override void judgeSpawnableKilled (Spawnable s)
	{
		base.judgeSpawnableKilled (s);

		if(s.type == MechanicType.Reactor) {
			var reactor = s as Reactor;

			log(string.Empty + reactor.currentScorePoints + " / " + reactor.scorePoints);

			if(s.currentScorePoints == reactor.scorePoints) {
				unlock();
			}
		}
	}
}
