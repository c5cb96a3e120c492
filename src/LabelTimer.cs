/*
 * Shows the seconds since the level loaded, with one decimal.
 */
using UnityEngine;

public class LabelTimer : GUIObject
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
        // Rounds to tenths using integers: 12.36 s gives t10 = 124, shown as 12.4.
        int t10 = (int)(Time.timeSinceLevelLoad * 10f + 0.5f);
        textLabel.text = string.Empty + (t10 / 10) + "." + (t10 % 10);
    }
}
