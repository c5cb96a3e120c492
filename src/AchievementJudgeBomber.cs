/*
 * Counts spawnables blasted since the last detonator blast within one life and unlocks when the
 * count reaches `kills`.
 */
using System.Xml.Serialization;
using UnityEngine;

public class AchievementJudgeBomber : AchievementJudge {
	public int kills = 2;

	private int count;

	protected override void judgeDetonatorBlast ()
	{
		base.judgeDetonatorBlast ();

		// Each new detonator blast starts a fresh count, so blasts are not added together.
		count = 0;
	}

	protected override void judgeBlastedSpawnable (Spawnable s)
	{
		base.judgeBlastedSpawnable (s);

		count++;

		if(count >= kills) {
			unlock();
		}
	}

	protected override void judgeCyclosBorn ()
	{
		base.judgeCyclosBorn ();

		// A new life or a death also clears the count.
		count = 0;
	}

	protected override void judgeCyclosJustDied ()
	{
		base.judgeCyclosJustDied ();

		count = 0;
	}
}
