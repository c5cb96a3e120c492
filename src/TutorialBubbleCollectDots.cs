/*
 * Completes its step once the cyclos has collected enough dots, counting down from the dots
 * present when the wait starts.
 */
using UnityEngine;

public class TutorialBubbleCollectDots : TutorialBubble {
    public int dotsToCollect = 5;

    int dotsRemaining = 0;

    protected override void Start() {
        base.Start();
        this.dotsRemaining = this.dotsToCollect;
    }

    protected override void onCyclosCollectedDot() {
        base.onCyclosCollectedDot();
        this.dotsRemaining--;
    }

    protected override void enterWaitForGoal() {
        base.enterWaitForGoal();
        Object[] dots = GameObject.FindObjectsOfType(typeof (Dot));
        if (dots == null) {
            this.dotsRemaining = 0;
            return;
        }
        // Caps the target at the dots in the scene: wanting 5 with 3 present needs 3, and none
        // present completes at once.
        this.dotsRemaining = Mathf.Min(this.dotsToCollect, dots.Length);
    }

    protected override void updateWaitForGoal() {
        base.updateWaitForGoal();
        if (this.dotsRemaining <= 0) {
            this.goalAchieved();
        }
    }
}
