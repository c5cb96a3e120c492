/*
 * Completes its step when a circle reports the cyclos inside it during the wait, then turns
 * circles off.
 */
using UnityEngine;

public class TutorialBubbleMoveInsideCircle : TutorialBubble {
    protected override void onCyclosWentInsideCircle() {
        base.onCyclosWentInsideCircle();
        if (!this.waitingForGoal) {
            return;
        }

        this.goalAchieved();

        // No circles after this bubble
        postEvent(new CETutorial(CETutorial.Type.DisableCircles));
    }
}
