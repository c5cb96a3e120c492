/*
 * Completes its step after waitSeconds elapse in the wait state, using its own countdown.
 */
using UnityEngine;

public class TutorialBubbleTimeLimit : TutorialBubble {
    public float waitSeconds = 2f;
    float secondsRemaining;

    protected override void OnEnable() {
        base.OnEnable();
    }

    protected override void Start() {
        base.Start();
    }

    protected override void enterWaitForGoal() {
        base.enterWaitForGoal();
        this.secondsRemaining = this.waitSeconds;
    }

    protected override void updateWaitForGoal() {
        base.updateWaitForGoal();
        // The first decrement happens in the same frame the wait starts, so with waitSeconds 2 the
        // goal is queued once frame times sum to 2.
        this.secondsRemaining -= Time.deltaTime;
        if (this.secondsRemaining <= 0f) {
            this.goalAchieved();
        }
    }

    protected override void leaveWaitForGoal() {
        base.leaveWaitForGoal();
    }
}
