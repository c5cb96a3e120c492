/*
 * Registers its own listener for paragon cluster events at Start and unlocks when a cluster's
 * count reaches `clusterCount`.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementJudgeParagonCluster : AchievementJudge {
	public int clusterCount = 5;

	protected override void Start() {
		base.Start ();

		// This listener goes through no active check of its own.
		registerEventListener(typeof(CEParagonCluster), paragonClusterEventListener, false);
	}

	void paragonClusterEventListener(ConvexEvent e) {
		var paragonCluster = e as CEParagonCluster;

		if(paragonCluster.count >= clusterCount) {
			unlock();
		}
	}
}
