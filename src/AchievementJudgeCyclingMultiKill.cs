/*
 * Unlocks after `count` cycled enemies of `mechanicType` in one quick chain. Each cycled enemy
 * restarts the timing, and a gap that is too long resets the chain.
 */
using System.Xml.Serialization;
using UnityEngine;

public class AchievementJudgeCyclingMultiKill : AchievementJudge {
	public MechanicType mechanicType;
	public int count = 2;

	private float lastKillTime;
	private int killCount;

	protected override void judgeCyclosBorn ()
	{
		base.judgeCyclosBorn ();

		reset ();
	}

	protected override void judgeGameEnded ()
	{
		base.judgeGameEnded ();

		reset ();
	}

	void reset() {
		lastKillTime = 0.0f;
		killCount = 0;
	}

	float period {
		get {
			if(cyclos == null) {
				return 1.0f;
			}
			else {
				return cyclos.period;
			}
		}
	}

	protected override void judgeCycledEnemy (Spawnable s)
	{
		base.judgeCycledEnemy (s);

		// The allowed gap is 0.75 of the player's period. With a period of 2 s, kills more than
		// 1.5 s apart start a new chain.
		if(Time.time - lastKillTime > cyclos.period * 0.75f) {
			reset();
		}
		
		lastKillTime = Time.time;

		// Every cycled enemy extends the timing, but only the configured type adds to the count.
		if(s.type == mechanicType) {
			killCount ++;
			if(killCount >= count) {
				unlock();
			}
		}
	}
}
