/*
 * Animates the double-score label through Inactive, FadeIn, Active and FadeOut. It is driven by
 * doubleScoreEnabled in the mode data and by death and game-over events. Assigning state only
 * records a request; Update applies it at most once per frame, running the leave hook, then the
 * enter hook, then the new state's update. Code that reads state in the same frame therefore still
 * sees the applied, older state. While active, the label blinks and plays warning sounds during
 * the last warningSeconds. After a failure it leaves in red, twice as slowly, and slides the
 * opposite way.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelDoubleScore : GUIObject
{
    public SoundFXType[] warningSound;

    public float fadeDuration = 1f;
    public float warningSeconds = 2f;
    public float warningRPM = 80f;
    public float warningHertz = 2f;

    private Vector3 initialPosition;
    /// <summary>
    /// Its anchored position is the off-screen point the label slides in from and normally slides
    /// back out to. Start reads it.
    /// </summary>
    public RectTransform targetTransform = null;
    private Vector3 targetPosition;


    /// <summary>
    /// Latched from modeData, unless a fade out already runs, and cleared only when a fade out
    /// completes. The red, longer, mirrored exit is therefore used once per failure.
    /// </summary>
    private bool doubleScoreFailed = false;

    private enum State
    {
        None,
        Inactive,
        FadeIn,
        Active,
        FadeOut,
        Max,
    }

    private State _state;
    /// <summary>
    /// Reads return the applied state, while writes only set _nextState. If several writes happen
    /// in one frame, only the last takes effect.
    /// </summary>
    private State state
    {
        get { return _state; }
        set { _nextState = value; }
    }
    private State _nextState;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        initialPosition = rectTransform.anchoredPosition;
        targetPosition = targetTransform.anchoredPosition;
        Color c = textLabel.color;
        c.a = 0f;
        textLabel.color = c;
        // This goes through the request path, so Inactive is actually entered on the first Update.
        // The initial None state has no leave hook.
        state = State.Inactive;
    }

    private bool doubleScoreEnabled;
    void Update()
    {
        // The new state's update runs in the same frame the state is entered.
        if (_nextState != _state)
        {
            leaveState(_state);
            enterState(_nextState);
            _state = _nextState;
        }

        updateState(_state);
    }

    private void onDoubleScoreStart()
    {
        // A start from Inactive or from a running fade out restarts the fade in. A pending or
        // running FadeIn, or Active, is left unchanged.
        if (state == State.Inactive || state == State.FadeOut)
        {
            state = State.FadeIn;
        }

        // A restart while Active clears the warning timer, so a fresh one is built the next time
        // the warning window is reached.
        if (state == State.Active)
        {
            everyWarning = null;
        }
    }

    /// <summary>
    /// Looks at the requested state, so a stop in the frame the fade in was asked for ends it too.
    /// </summary>
    private void onDoubleScoreStop()
    {
        if (_nextState == State.FadeIn || _nextState == State.Active)
        {
            state = State.FadeOut;
        }
    }

    protected override void onModeDataChanged()
    {
        base.onModeDataChanged();

        if (modeData.doubleScoreFailed && state != State.FadeOut)
        {
            doubleScoreFailed = true;
        }

        // Compared with the cached flag, so only a change in doubleScoreEnabled starts or stops
        // the label.
        checkDoubleScore();
        if (doubleScoreEnabled)
        {
            // The text is refreshed only while double score is on, so the last value stays visible
            // during the fade out.
            textLabel.text = string.Empty + modeData.doubleScore;
        }
    }

    private void checkDoubleScore()
    {
        if (modeData.doubleScoreEnabled != doubleScoreEnabled)
        {
            doubleScoreEnabled = modeData.doubleScoreEnabled;
            if (doubleScoreEnabled)
            {
                onDoubleScoreStart();
            }
            else
            {
                onDoubleScoreStop();
            }
        }
    }
    /// <summary>
    /// Reads and writes only the alpha channel of the label colour, keeping its RGB.
    /// </summary>
    private float alpha
    {
        get { return textLabel.color.a; }
        set
        {
            Color c = textLabel.color;
            c.a = value;
            textLabel.color = c;
        }
    }

    protected override void onCyclosJustDied(
        GameObject responsibleObject, MechanicType responsibleMechanicType)
    {
        base.onCyclosJustDied(responsibleObject, responsibleMechanicType);
        // A death ends the display early. The switch reads the applied state, so a FadeIn
        // requested but not yet applied this frame is left to run.
        switch (state)
        {
            case State.Inactive:
                break;

            case State.FadeIn:
            case State.Active:
                state = State.FadeOut;
                break;

            case State.FadeOut:
                break;
        }
    }

    protected override void onGameOver()
    {
        base.onGameOver();
        // Game over follows the same rule as a death.
        switch (state)
        {
            case State.Inactive:
                break;

            case State.FadeIn:
            case State.Active:
                state = State.FadeOut;
                break;

            case State.FadeOut:
                break;
        }
    }

    private void enterState(State s)
    {
        switch (s)
        {
            case State.Inactive:
                enterInactive();
                break;

            case State.FadeIn:
                enterFadeIn();
                break;

            case State.Active:
                enterActive();
                break;

            case State.FadeOut:
                enterFadeOut();
                break;
        }
    }

    private void updateState(State s)
    {
        switch (s)
        {
            case State.Inactive:
                updateInactive();
                break;

            case State.FadeIn:
                updateFadeIn();
                break;

            case State.Active:
                updateActive();
                break;

            case State.FadeOut:
                updateFadeOut();
                break;
        }
    }

    private void leaveState(State s)
    {
        switch (s)
        {
            case State.Inactive:
                leaveInactive();
                break;

            case State.FadeIn:
                leaveFadeIn();
                break;

            case State.Active:
                leaveActive();
                break;

            case State.FadeOut:
                leaveFadeOut();
                break;
        }
    }

    private void enterInactive()
    {
        alpha = 0f;
    }

    private void updateInactive()
    {
        
    }

    private void leaveInactive()
    {

    }

    private float fadeSecondsRemaining;
    private void enterFadeIn()
    {
        alpha = 0f;
        fadeSecondsRemaining = fadeDuration;
        // The label enters from targetPosition and moves to initialPosition, fading in linearly.
        rectTransform.anchoredPosition = targetPosition;
    }

    private void updateFadeIn()
    {
        // Uses scaled time, so the fade halts while Time.timeScale is zero.
        fadeSecondsRemaining -= Time.deltaTime;
        if (fadeSecondsRemaining <= 0f)
        {
            state = State.Active;
            return;
        }
        // With fadeDuration 1 and 0.25 s remaining, t is 0.75: alpha is 0.75 and the label is
        // three quarters of the way in.
        float t = Mathf.Clamp(1f - fadeSecondsRemaining / fadeDuration, 0f, 1f);
        alpha = t;
        rectTransform.anchoredPosition = Vector3.Lerp(targetPosition, initialPosition, t);
    }

    private void leaveFadeIn()
    {
        alpha = 1f;
        rectTransform.anchoredPosition = initialPosition;
    }

    private void enterActive()
    {
        everyWarning = null;
    }

    private Every everyWarning;
    private void updateActive()
    {
        alpha = 1f;
        if (modeData.doubleScoreSecondsRemaining > warningSeconds)
        {
            return;
        }

        // warningTime counts up from 0 once the remaining time falls below warningSeconds. At
        // warningHertz 2, alpha cycles 0.5, 1, 0.5, 0 every half second.
        float warningTime = Mathf.Max(0, warningSeconds - modeData.doubleScoreSecondsRemaining);
        alpha = Mathf.Clamp01(Mathf.Sin(2 * Mathf.PI * warningHertz * warningTime) * 0.5f + 0.5f);

        if (everyWarning == null)
        {
            // Built lazily on the first warning frame, with an interval of 60/warningRPM seconds:
            // 0.75 s at the default of 80.
            everyWarning = new Every(60f / warningRPM);
        }
        if (everyWarning.isTriggered)
        {
            playRandomSoundFX(warningSound);
        }
    }

    private void leaveActive()
    {
        everyWarning = null;
    }

    private void enterFadeOut()
    {
        alpha = 1f;
        fadeSecondsRemaining = fadeDuration;
        rectTransform.anchoredPosition = initialPosition;
        if (doubleScoreFailed)
        {
            textLabel.color = new Color(1f, 0f, 0f, 1f);
            // Doubles fadeDuration itself, not just the countdown, so updateFadeOut computes t
            // over the longer span. leaveFadeOut halves it back.
            fadeSecondsRemaining = fadeDuration = 2f * fadeDuration;
        }
    }

    private void updateFadeOut()
    {
        fadeSecondsRemaining -= Time.deltaTime;
        if (fadeSecondsRemaining <= 0f)
        {
            state = State.Inactive;
            return;
        }
        float t = Mathf.Clamp(1f - fadeSecondsRemaining / fadeDuration, 0f, 1f);
        // Quartic ease: at half time t is 0.0625, so the label lingers, then fades and leaves
        // quickly.
        t = Mathf.Pow(t, 4);
        alpha = 1f - t;
        Vector3 endPosition = targetPosition;
        if (doubleScoreFailed)
        {
            // Mirrors targetPosition through initialPosition: initial (0, 0) and target (0, 100)
            // give (0, -100).
            endPosition = 2f * initialPosition - targetPosition;
        }
        rectTransform.anchoredPosition = Vector3.Lerp(initialPosition, endPosition, t);
    }

    private void leaveFadeOut()
    {
        alpha = 0f;
        rectTransform.anchoredPosition = targetPosition;
        if (doubleScoreFailed)
        {
            // Restores a white, invisible colour and the normal duration, then clears the failure
            // latch.
            textLabel.color = new Color(1f, 1f, 1f, 0f);
            fadeDuration = fadeDuration / 2f;
            doubleScoreFailed = false;
        }
        // Posts the current mode data again once the exit finishes.
        postEvent(modeData);
    }
}
