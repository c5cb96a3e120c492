/*
 * Unlocks when the player object's x position reaches `-distance` or less.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeGoWest : AchievementJudge {
	public float distance = 80.0f;

	void Update() {
		if(cyclos == null) {
			return;
		}

		var pos = cyclos.transform.position;

		if(pos.x <= -distance) {
			unlock();
		}
	}
}
