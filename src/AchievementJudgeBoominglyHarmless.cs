/*
 * Unlocks when a detonator blast passes `blastDuration` seconds without blasting any spawnable. A
 * blasted spawnable, a new life or the end of a game cancels the pending result.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeBoominglyHarmless : AchievementJudge {
	private bool started;
	private float lastBlastTime;

	public float blastDuration = 3.0f;

	protected override void judgeCyclosBorn ()
	{
		base.judgeCyclosBorn ();
		started = false;
	}

	protected override void judgeGameEnded ()
	{
		base.judgeGameEnded ();
		started = false;
	}

	protected override void judgeDetonatorBlast ()
	{
		base.judgeDetonatorBlast ();

		started = true;
		lastBlastTime = Time.time;
	}

	protected override void judgeBlastedSpawnable (Spawnable s)
	{
		base.judgeBlastedSpawnable (s);

		started = false;
	}

	void Update() {
		// With a blast at 10 s and a duration of 3, this fires after 13 s. It unlocks only if
		// nothing was blasted in between, then clears the flag so it fires once.
		if(Time.time - lastBlastTime > blastDuration) {
			if(started) {
				unlock();
			}

			started = false;
		}
	}
}
