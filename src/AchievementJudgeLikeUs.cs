/*
 * Unlocks as soon as a LikeUs game event reaches an active judge.
 */
using System.Xml.Serialization;
using UnityEngine;

public class AchievementJudgeLikeUs : AchievementJudge {
	protected override void judgeLikeUs ()
	{
		base.judgeLikeUs ();

		unlock();
	}
}
