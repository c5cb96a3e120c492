/*
 * Shows the frame rate, rounded from Time.smoothDeltaTime, as the label text. Values below 40 turn
 * red, and a zero smoothed delta shows 0.
 */
using UnityEngine;

public class LabelFPS : GUIObject
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {
        int fps = 0;
        if (Time.smoothDeltaTime > 0)
        {
            // Adding 0.5 before the cast rounds to nearest: a delta of 0.016 gives 62.5 + 0.5,
            // shown as 63.
            fps = (int)(1f / Time.smoothDeltaTime + 0.5f);
        }

        if (fps < 40)
        {
            textLabel.color = Color.red;
        }
        else
        {
            textLabel.color = Color.white;
        }

        textLabel.text = string.Empty + fps;
    }
}
