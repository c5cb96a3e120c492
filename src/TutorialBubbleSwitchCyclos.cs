/*
 * Completes its step on a cyclos switch that happens during the wait.
 */
using UnityEngine;

public class TutorialBubbleSwitchCyclos : TutorialBubble {
    protected override void onCyclosSwitched() {
        base.onCyclosSwitched();
        if (this.waitingForGoal == true) {
            this.goalAchieved();
        }
    }
}
