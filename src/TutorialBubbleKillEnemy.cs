/*
 * Completes its step once enough distinct tutorial enemies have been reported killed.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialBubbleKillEnemy : TutorialBubble {
    public int numberOfEnemiesToWaitFor = 2;
    List<GameObject> gameObjectsKilled = new List<GameObject>();

    protected override void onCyclosKilledEnemy(GameObject go) {
        base.onCyclosKilledEnemy(go);
        // Each enemy counts once, and only objects with a TutorialEnemy component count; kills
        // before the wait starts also count.
        if (this.gameObjectsKilled.Contains(go)) {
            return;
        }
        TutorialEnemy te = go.GetComponent<TutorialEnemy>();
        if (te != null) {
            this.gameObjectsKilled.Add(go);
            if (this.gameObjectsKilled.Count >= numberOfEnemiesToWaitFor) {
                this.goalAchieved();
            }
        }
    }
}
