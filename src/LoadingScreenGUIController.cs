/*
 * Runs the loading screen. It flips through child frame images at FPS and turns loading-state
 * events into a percentage label. Start collects every child tagged LoadingScreenAnimationFrame,
 * hides them, sorts them by name and shows the first, then registers for the Loading game state
 * and for CELoadingState events. Each event updates the stored state and four completion flags;
 * once scene loading and all three pool fills are reported, it requests the Intro state. The fade
 * out is overridden to use a cubic alpha curve and to disable the canvas at its end.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LoadingScreenGUIController : GUIController
{
    private CELoadingState loadingState = null;

    public float FPS = 20;
    private float frameDuration
    {
        get { return 1f / FPS; }
    }
    private List<Image> animationFrames = new List<Image>();

    private int _currentActiveFrame = -1;
    /// <summary>
    /// Setting this hides the previously shown frame, if any, and shows the new one. The value -1
    /// means no frame is shown yet.
    /// </summary>
    private int currentActiveFrame
    {
        get { return _currentActiveFrame; }
        set
        {
            if (currentActiveFrame >= 0)
            {
                animationFrames[_currentActiveFrame].enabled = false;
            }
            _currentActiveFrame = value;
            animationFrames[_currentActiveFrame].enabled = true;
        }
    }
    private float timeSpentInFrame = 0f;

    public Text t = null;
    protected override void Start()
    {
        base.Start();
        foreach (LoadingScreenAnimationFrame f in
            GetComponentsInChildren<LoadingScreenAnimationFrame>())
        {
            Image i = f.GetComponent<Image>();
            i.enabled = false;
            animationFrames.Add(i);
        }

        // Frames play in string order of their names, so the names must sort in playback order:
        // "Frame10" sorts before "Frame2".
        animationFrames.Sort((a, b) => a.name.CompareTo(b.name));
        currentActiveFrame = 0;

        activeStates.Add(GameState.Loading);

        registerEventListeners();
    }

    protected override StateController.TransitionType currentTransitionType
    {
        get { return StateController.TransitionType.Full; }
    }

    private void registerEventListeners()
    {
        registerEventListener(typeof(CELoadingState), loadingStateEventListener, false);
    }

    private bool loadedAllScenes, loadedMechanics, loadedSpecialFX, loadedSoundFX;
    private float percentCompleted
    {
        get
        {
            if (loadingState == null)
            {
                return 0f;
            }
            // Before the first scene reports, and whenever no total is known, the percentage is 0.
            if (loadingState.type == CELoadingState.Type.LoadingStart)
            {
                return 0f;
            }
            if(loadingState.totalTasks <= 0)
            {
                return 0f;
            }
            // The three pool fills count as three extra tasks. With 10 scene tasks all done and
            // only mechanics filled, the result is 100 × 11/13, about 84.6, shown as 85.
            int total = loadingState.totalTasks + 3;
            int completed = loadingState.tasksCompleted;
            if (loadedMechanics)
            {
                completed += 1;
            }
            if (loadedSpecialFX)
            {
                completed += 1;
            }
            if (loadedSoundFX)
            {
                completed += 1;
            }

            return 100f * Mathf.Clamp01((float)completed / total);
        }
    }
    private void loadingStateEventListener(ConvexEvent e)
    {
        // An event without a task total keeps the totals of the one before, so pools filled after
        // the last scene still raise the percentage.
        CELoadingState lastState = loadingState;
        loadingState = e as CELoadingState;
        if (lastState != null && loadingState.totalTasks == 0)
        {
            loadingState.tasksCompleted = lastState.tasksCompleted;
            loadingState.totalTasks = lastState.totalTasks;
        }
        if (loadingState.type == CELoadingState.Type.LoadingEnd)
        {
            loadedAllScenes = true;
        }

        if (loadingState.type == CELoadingState.Type.FilledMechanicPools)
        {
            loadedMechanics = true;
        }

        if (loadingState.type == CELoadingState.Type.FilledSpecialFXPools)
        {
            loadedSpecialFX = true;
        }

        if (loadingState.type == CELoadingState.Type.FilledSoundFXPools)
        {
            loadedSoundFX = true;
        }

        // Events that carry no total and have no earlier total to copy leave the label unchanged.
        if (loadingState.totalTasks != 0)
        {
            t.text = "Loading : " + (int)Mathf.Round(percentCompleted) + "%";
        }

        // The four reports may arrive in any order; the request is made once the last of them is
        // in.
        if (loadedAllScenes && loadedMechanics && loadedSpecialFX && loadedSoundFX)
        {
            requestGameState(GameState.Intro, 0.75f, false);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Uses unscaled time, so the animation ignores Time.timeScale. At FPS 20 each frame shows
        // for 0.05 s.
        timeSpentInFrame += Time.unscaledDeltaTime;
        if (timeSpentInFrame >= frameDuration)
        {
            // Resetting to zero instead of subtracting frameDuration discards any overshoot, so
            // the actual rate ends up slightly below FPS.
            timeSpentInFrame = 0f;
            currentActiveFrame = (currentActiveFrame + 1) % animationFrames.Count;
        }
    }

    protected override void enterFadeIn()
    {
        base.enterFadeIn();
    }

    protected override void updateFadeIn(float t)
    {
        base.updateFadeIn(t);
    }

    protected override void leaveFadeIn()
    {
        base.leaveFadeIn();
    }

    protected override void enterFadeOut()
    {
        base.enterFadeOut();
        canvasGroup.alpha = 1;
    }

    protected override void updateFadeOut(float t)
    {
        base.updateFadeOut(t);
        // Set after the base call, so this cubic curve wins over any alpha the base sets. At t =
        // 0.5, alpha is 0.125.
        canvasGroup.alpha = Mathf.Pow(1 - t, 3);
    }

    protected override void leaveFadeOut()
    {
        base.leaveFadeOut();
        canvasGroup.alpha = 0;
        canvas.enabled = false;
    }
}
