/*
 * Runs one tutorial prompt through a per-frame state machine: fade in from a stretched scale, wait
 * for a goal, show an optional tick, then fade out and deactivate. Setting state only queues the
 * next state; updateStateMachine applies it on the next Update, calling the old state's leave hook
 * before the new one's enter hook. Subclasses override the WaitForGoal hooks and call goalAchieved
 * when their condition holds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialBubble : TutorialObject {
    /// <summary>
    /// Posted when the goal wait begins; exitPostTutorialEvent is posted when the Success state
    /// ends.
    /// </summary>
    public CETutorial.Type postTutorialEvent;
    public CETutorial.Type exitPostTutorialEvent;
    private enum State {
        None,
        FadeIn,
        WaitForGoal,
        Success,
        FadeOut,
        Max,
    }

    public RectTransform rectTransform;

    protected CanvasGroup canvasGroup;

    public float fadeDuration = 0.75f;
    public float tickDuration = 0.6f;
    public Vector3 scale = new Vector3(4f, 0.75f, 1f);

    /// <summary>
    /// True only while in WaitForGoal; subclasses use it to ignore events that arrive at other
    /// times.
    /// </summary>
    protected bool waitingForGoal = false;

    Image tick;

    /// <summary>
    /// Reads return the current state, but writes only queue the next one, so a read right after a
    /// write still returns the old state.
    /// </summary>
    private State state {
        get { return this._state; }
        set { this._nextState = value; }
    }

    private State _state = State.None;
    private State _nextState = State.None;

    protected override void Awake() {
        base.Awake();
        this.rectTransform = this.GetComponent<RectTransform>();
        if (this.rectTransform == null) {
            Debug.LogError("Failed to find rect transform on TutorialBubble");
            return;
        }
        this.canvasGroup = this.GetComponent<CanvasGroup>();
        if (this.canvasGroup == null) {
            Debug.LogError("Failed to find canvas group on TutorialBubble");
            return;
        }
        Transform t = this.transform.Find("Tick");
        if (t != null) {
            this.tick = t.GetComponent<Image>();
            this.tick.color = new Color(1f, 1f, 1f, 0f);
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
    }

    protected override void Start() {
        base.Start();
        // The result includes this component, so any count other than 1 means another bubble
        // component is on this object or below it; Debug.Break pauses the editor.
        TutorialBubble[] bubs = this.GetComponentsInChildren<TutorialBubble>();
        if (bubs.Length != 1) {
            Debug.LogError("More than one bubble components: " + bubs.Length);
            Debug.Break();
        }
    }

    void Update() {
        this.updateStateMachine();
    }

    /// <summary>
    /// Reset to 0 on each transition and advanced after each update, so a state's first update sees
    /// 0.
    /// </summary>
    float secondsInState = 0f;

    protected override void onBubbleStart(TutorialBubble bubble) {
        // BubbleStart is broadcast to every tutorial object, so only the addressed bubble reacts.
        if (bubble == this) {
            this.canvasGroup.alpha = 0f;
            this.state = State.FadeIn;
        }
    }

    protected virtual void enterFadeIn() {
        this.canvasGroup.alpha = 0f;
    }

    protected virtual void updateFadeIn() {
        if (this.secondsInState >= this.fadeDuration) {
            this.state = State.WaitForGoal;
            return;
        }
        // Ease-in: with fadeDuration 0.75 at 0.375 s, f is 0.25, giving alpha 0.25 and scale x
        // 3.25.
        float f = Mathf.Clamp01(this.secondsInState / this.fadeDuration);
        f = Mathf.Pow(f, 2f);
        this.canvasGroup.alpha = f;
        this.rectTransform.localScale = Vector3.Lerp(this.scale, Vector3.one, f);
    }

    protected virtual void leaveFadeIn() {
        // Snaps to the final values, since the last fade frame usually stops short of f = 1.
        this.canvasGroup.alpha = 1f;
        this.rectTransform.localScale = Vector3.one;
    }

    protected virtual void enterWaitForGoal() {
        this.waitingForGoal = true;
        postEvent(new CETutorial(this.postTutorialEvent));
    }

    protected virtual void updateWaitForGoal() {

    }

    protected virtual void leaveWaitForGoal() {
        this.waitingForGoal = false;
    }

    protected virtual void enterSuccess() {
        if (this.tick != null) {
            this.tick.color = new Color(1f, 1f, 1f, 0f);
        }
    }

    protected virtual void updateSuccess() {
        if (this.tick == null) {
            this.state = State.FadeOut;
            return;
        }
        // The tick reaches full alpha at a fifth of tickDuration (0.12 s for 0.6) and then holds
        // until tickDuration passes.
        if (this.secondsInState > this.tickDuration) {
            this.state = State.FadeOut;
            return;
        }
        float f = Mathf.Clamp01(5f * this.secondsInState / this.tickDuration);
        f = Mathf.Pow(f, 2f);
        this.tick.color = new Color(1f, 1f, 1f, f);
    }

    protected virtual void leaveSuccess() {
        postEvent(new CETutorial(this.exitPostTutorialEvent));
        if (this.tick != null) {
            this.tick.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    protected virtual void enterFadeOut() {
        this.canvasGroup.alpha = 1f;
        // Posting BubbleEnd here lets the controller start the next bubble while this one is still
        // fading out.
        postEvent(new CETutorial(CETutorial.Type.BubbleEnd, this));
    }

    protected virtual void updateFadeOut() {
        if (this.secondsInState >= this.fadeDuration) {
            this.state = State.None;
            return;
        }
        float f = Mathf.Clamp01(this.secondsInState / this.fadeDuration);
        // Ease-out: at half of fadeDuration f is 0.75, so alpha is 0.25 and the scale is three
        // quarters of the way back to the stretched scale (x 3.25).
        f = 1f - Mathf.Pow(1f - f, 2f);
        this.canvasGroup.alpha = 1f - f;
        this.rectTransform.localScale = Vector3.Lerp(this.scale, Vector3.one, 1f - f);
    }

    protected virtual void leaveFadeOut() {
        this.canvasGroup.alpha = 0f;
        this.gameObject.SetActive(false);
    }

    private void updateStateMachine() {
        // At most one transition per frame; a state set during updateState is applied on the next
        // frame.
        if (this._nextState != this._state) {
            this.leaveState(this._state);
            this.enterState(this._nextState);
            this._state = this._nextState;
            this.secondsInState = 0f;
        }
        this.updateState(this._state);
        this.secondsInState += Time.deltaTime;
    }

    private void enterState(State s) {
        switch (s) {
            case State.FadeIn: this.enterFadeIn(); break;
            case State.WaitForGoal: this.enterWaitForGoal(); break;
            case State.Success: this.enterSuccess(); break;
            case State.FadeOut: this.enterFadeOut(); break;
        }
    }
    private void updateState(State s) {
        switch (s) {
            case State.FadeIn: this.updateFadeIn(); break;
            case State.WaitForGoal: this.updateWaitForGoal(); break;
            case State.Success: this.updateSuccess(); break;
            case State.FadeOut: this.updateFadeOut(); break;
        }
    }
    private void leaveState(State s) {
        switch (s) {
            case State.FadeIn: this.leaveFadeIn(); break;
            case State.WaitForGoal: this.leaveWaitForGoal(); break;
            case State.Success: this.leaveSuccess(); break;
            case State.FadeOut: this.leaveFadeOut(); break;
        }
    }

    /// <summary>
    /// Queues Success regardless of the current state; callers decide when a goal counts.
    /// </summary>
    protected void goalAchieved() {
        this.state = State.Success;
    }
}
