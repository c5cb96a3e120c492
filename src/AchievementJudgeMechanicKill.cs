/*
 * Unlocks on the first real kill of a spawnable whose type matches `mechanicType`.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeMechanicKill : AchievementJudge {
	public MechanicType mechanicType;

	protected override void judgeSpawnableKilled (Spawnable s)
	{
		base.judgeSpawnableKilled (s);

		if(s.type == mechanicType) {
			unlock();
		}
	}
}
