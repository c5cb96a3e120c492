/*
 * Shows a "+points" popup for each unlocked achievement. Unlocks wait in a short queue, and Update
 * takes the next one whenever the popup is idle. Each popup runs through FadeIn, Stay and FadeOut.
 * Start derives three positions: an off-screen start from initialPosition, a resting point from
 * the overlay's own anchored position, and an exit mirrored beyond the rest. As a result the popup
 * slides in, holds, and keeps sliding the same way out. Every phase timer advances with unscaled
 * time, so the popup keeps animating even when Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AchievementOverlay : GameEntity
{
    public Text pointsText = null;
    /// <summary>
    /// Its anchored position is the off-screen point the popup enters from. Start reads it, so it
    /// must be assigned before Start runs.
    /// </summary>
    public RectTransform initialPosition = null;

    private CanvasGroup canvasGroup = null;

    private Vector3 startPosition = Vector3.zero;
    private Vector3 screenPosition = Vector3.zero;
    private Vector3 endPosition = Vector3.zero;

    /// <summary>
    /// Each of the three phases lasts this long, so a full popup cycle takes three times this
    /// value: 3 seconds at the default of 1.
    /// </summary>
    public float transitionSeconds = 1f;

    private Text debugText = null;

    private float lastStateSwitchTime;

    private State _state;
    /// <summary>
    /// Assigning the current state does nothing. Otherwise the old state's leave hook runs before
    /// the new value is stored, and the new state's enter hook runs after it, so enter hooks have
    /// the last word on alpha and position.
    /// </summary>
    private State state
    {
        get { return _state; }
        set
        {
            if (value != _state)
            {
                lastStateSwitchTime = Time.realtimeSinceStartup;
                leaveState(_state);
                _state = value;
                enterState(_state);
            }
        }
    }

    /// <summary>
    /// Caps the queue of pending popups. An unlock beyond the cap is merged into the queued event
    /// with the smallest bonus, so its points are not lost.
    /// </summary>
    public int maximumQueue = 2;
    private List<DeferredEvent> deferredEvents = new List<DeferredEvent>();

    /// <summary>
    /// Update treats None and Max alike as idle, and neither has enter, update or leave hooks.
    /// </summary>
    private enum State
    {
        None,
        FadeIn,
        Stay,
        FadeOut,
        Max
    }
    
    protected override void Start()
    {
        base.Start();

        debugText = GetComponent<Text>();
        if (debugText == null)
        {
            loge("No Debug Text Component");
        }
        debugText.enabled = false;

        canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            loge("Failed to find canvas group");
        }

        if (pointsText == null)
        {
            loge("No points text");
        }

        if (initialPosition == null)
        {
            loge("No initial position");
        }

        screenPosition = GetComponent<RectTransform>().anchoredPosition;
        startPosition = initialPosition.anchoredPosition;

        // The exit mirrors the start through the resting point: with start (0, -200) and rest (0,
        // 50), the exit is 50 + 250 = (0, 300), so the popup keeps moving in its entry direction.
        endPosition = screenPosition + (screenPosition - startPosition);

        // The popup waits hidden at its start position until the first unlock is shown.
        GetComponent<RectTransform>().anchoredPosition = startPosition;
        canvasGroup.alpha = 0f;
    }

    /// <summary>
    /// Linear scan for the smallest bonus. On a tie the earliest event wins, and an empty queue
    /// yields null.
    /// </summary>
    private DeferredEvent leastPointsDeferredEvent
    {
        get
        {
            if (deferredEvents.Count == 0)
            {
                return null;
            }

            DeferredEvent result = deferredEvents[0];
            foreach (DeferredEvent e in deferredEvents)
            {
                if (e.bonus < result.bonus)
                {
                    result = e;
                }
            }

            return result;
        }
    }

    private class DeferredEvent
    {
        public int bonus;
        public string description;

        public DeferredEvent(int bonus, string description)
        {
            this.bonus = bonus;
            this.description = description;
        }

        /// <summary>
        /// Folds another unlock into this one: bonuses add up and descriptions are joined by a
        /// newline, so bonuses of 50 and 20 become a single event worth 70.
        /// </summary>
        public void add(DeferredEvent e)
        {
            bonus += e.bonus;
            description += "\n" + e.description;
        }
    }

    protected override void onAchievementUnlocked(AchievementType t)
    {
        base.onAchievementUnlocked(t);

        log("UNLOCKED ACHIEVEMENT: " + t);

        // Without persistence data there is no bonus table to read, so the unlock produces no
        // popup.
        if (persistenceData == null)
        {
            return;
        }
        
        // The bonus comes from the per-achievement table, and the description is the achievement's
        // name as text.
        DeferredEvent de = new DeferredEvent(persistenceData.achievementUnlockData.achievementBonuses[t], string.Empty + t);
        if (deferredEvents.Count < maximumQueue)
        {
            deferredEvents.Add(de);
        }
        else
        {
            // With the queue full, the new unlock merges into the smallest queued event. For
            // example, with a cap of 2 holding 100 and 30, a new 20 leaves 100 and 50.
            leastPointsDeferredEvent.add(de);
        }
    }

    void Update()
    {
        // While a cycle runs, only the current state advances. The next event is dequeued only
        // after FadeOut has returned the state to None.
        if (state != State.None && state != State.Max)
        {
            updateState(state);
        }
        else if (deferredEvents.Count > 0)
        {
            DeferredEvent de = deferredEvents[0];
            deferredEvents.RemoveAt(0);
            // Only the accumulated bonus is written to pointsText.
            pointsText.text = "+" + de.bonus;
            // Entering FadeIn resets the popup to hidden at its start position and plays the
            // unlock sound.
            state = State.FadeIn;
        }
    }

    private float fadeInSeconds;
    private void enterFadeIn()
    {
        canvasGroup.alpha = 0f;
        GetComponent<RectTransform>().anchoredPosition = startPosition;
        playSoundFX(SoundFXType.AchievementUnlock);
        fadeInSeconds = 0f;
    }

    private void updateFadeIn()
    {
        fadeInSeconds += Time.unscaledDeltaTime;
        // The state switch happens before this frame's pose is drawn. Because t is clamped to 1,
        // the lines below write the same full alpha and resting position that the leave and enter
        // hooks just set.
        if (fadeInSeconds >= transitionSeconds)
        {
            state = State.Stay;
        }
        float t = Mathf.Clamp01(fadeInSeconds / transitionSeconds);
        // Cubic ease-in for both alpha and travel: at half time each is 0.125, so the popup
        // appears late and speeds onto the screen.
        canvasGroup.alpha = Mathf.Pow(t, 3f);
        GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(startPosition, screenPosition, Mathf.Pow(t, 3));
    }

    private void leaveFadeIn()
    {
        canvasGroup.alpha = 1f;
        GetComponent<RectTransform>().anchoredPosition = screenPosition;
    }

    private float staySeconds;
    private void enterStay()
    {
        canvasGroup.alpha = 1f;
        GetComponent<RectTransform>().anchoredPosition = screenPosition;
        staySeconds = 0f;
    }

    /// <summary>
    /// Holds the popup fully visible at rest for transitionSeconds before fading out.
    /// </summary>
    private void updateStay()
    {
        staySeconds += Time.unscaledDeltaTime;
        
        if (staySeconds >= transitionSeconds)
        {
            state = State.FadeOut;  
        }
    }

    private void leaveStay()
    {
        canvasGroup.alpha = 1f;
        GetComponent<RectTransform>().anchoredPosition = screenPosition;
    }

    private float fadeOutSeconds;
    private void enterFadeOut()
    {
        canvasGroup.alpha = 1f;
        GetComponent<RectTransform>().anchoredPosition = screenPosition;
        fadeOutSeconds = 0f;
    }

    private void updateFadeOut()
    {
        fadeOutSeconds += Time.unscaledDeltaTime;
        float t = Mathf.Clamp01(fadeOutSeconds / transitionSeconds);
        // When the phase ends, leaveFadeOut moves the popup to its start position. The lines below
        // then overwrite that with alpha 0 at endPosition, where it stays hidden until the next
        // enterFadeIn resets it.
        if (fadeOutSeconds >= transitionSeconds)
        {
            state = State.None;
        }
        // Cubic ease-out: alpha is (1-t)^3 and travel is 1-(1-t)^3. At half time alpha is 0.125
        // and 87.5% of the path to the exit is covered.
        canvasGroup.alpha = Mathf.Pow((1f - t), 3f);
        GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(
            screenPosition, endPosition, 1f - Mathf.Pow((1f - t), 3));
    }

    private void leaveFadeOut()
    {
        canvasGroup.alpha = 0f;
        GetComponent<RectTransform>().anchoredPosition = startPosition;
    }

    private void enterState(State s)
    {
        switch (s)
        {
            case State.FadeIn:
                enterFadeIn();
                break;

            case State.Stay:
                enterStay();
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
            case State.FadeIn:
                updateFadeIn();
                break;

            case State.Stay:
                updateStay();
                break;

            case State.FadeOut:
                updateFadeOut();
                break;
        }
    }

    /// <summary>
    /// The first change, from None, runs no leave hook.
    /// </summary>
    private void leaveState(State s)
    {
        switch (s)
        {
            case State.FadeIn:
                leaveFadeIn();
                break;

            case State.Stay:
                leaveStay();
                break;

            case State.FadeOut:
                leaveFadeOut();
                break;
        }
    }
}
