/*
 * Controls the in-game HUD canvas. The canvas starts hidden and is registered for the Mode game
 * state. It is shown when a non-tutorial mode starts or when the base fade-in begins, and hidden
 * once the base fade-out ends. The remaining overrides only forward to the base class.
 */
using UnityEngine;

public class InGameGUIController : GUIController
{
    protected override void Start()
    {
        base.Start();
        canvas.enabled = false;
        activeStates.Add(GameState.Mode);
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void onModeStart()
    {
        base.onModeStart();
        // With no mode data, or during the tutorial, the canvas stays hidden at mode start.
        if (modeData != null && modeData.type != ModeType.Mode000_Tutorial)
        {
            canvas.enabled = true;
        }
    }

    protected override void onGameOver()
    {
        base.onGameOver();
    }

    protected override void enterFadeIn()
    {
        base.enterFadeIn();
        canvas.enabled = true;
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
    }

    protected override void updateFadeOut(float t)
    {
        base.updateFadeOut(t);
    }

    protected override void leaveFadeOut()
    {
        base.leaveFadeOut();
        canvas.enabled = false;
    }
}
