/*
 * Shows the mode's displayTime as minutes, seconds and hundredths across three child labels found
 * by name during Awake. The object is active only while the time mode counts down or up. Update
 * shows dashes for other modes and does nothing without mode data.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelInGameTimer : GUIObject
{
    private GUIObject minutes = null;
    private GUIObject seconds = null;
    private GUIObject cents = null;

    protected override void Awake()
    {
        // The child labels are looked up before base.Awake runs.
        findComponents();
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void onModeDataChanged()
    {
        base.onModeDataChanged();
        if (modeData.timeMode == CEModeData.TimeMode.CountDown ||
            modeData.timeMode == CEModeData.TimeMode.CountUp)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (modeData == null)
        {
            return;
        }

        if (modeData.timeMode != CEModeData.TimeMode.CountDown &&
            modeData.timeMode != CEModeData.TimeMode.CountUp)
        {
            minutes.textLabel.text = "--:";
            seconds.textLabel.text = "--";
            cents.textLabel.text = ":--";
            return;
        }

        // With displayTime 125.678: minute is 2, the remainder is 5.678, second is 5, and cent is
        // 67, truncated rather than rounded. This displays as "2:", "05", ":67".
        int minute = (int)modeData.displayTime / 60;
        float secondsRemaining = modeData.displayTime - 60 * minute;

        int second = (int)secondsRemaining;
        secondsRemaining -= second;
        int cent = (int)(secondsRemaining * 100);

        minutes.textLabel.text = string.Empty + minute + ":";
        seconds.textLabel.text = format2Digits(second);
        cents.textLabel.text = ":" + format2Digits(cent);
    }

    private void findComponents()
    {
        GUIObject[] labels = GetComponentsInChildren<GUIObject>();
        foreach (GUIObject label in labels)
        {
            // Matching is a case-insensitive substring test, and each label is checked against all
            // three names, so a later match overwrites an earlier one.
            if (label.name.ToLower().Contains("minute"))
            {
                minutes = label;
            }
            if (label.name.ToLower().Contains("second"))
            {
                seconds = label;
            }
            if (label.name.ToLower().Contains("cent"))
            {
                cents = label;
            }
        }

        if (minutes == null)
        {
            Debug.LogError("Failed to find minutes label");
            // Debug.Break pauses the editor so the missing label is noticed.
            Debug.Break();
        }

        if (seconds == null)
        {
            Debug.LogError("Failed to find seconds label");
            Debug.Break();
        }

        if (cents == null)
        {
            Debug.LogError("Failed to find cents label");
            Debug.Break();
        }
    }

    /// <summary>
    /// Pads a single digit with a leading zero: 7 becomes 07, while 42 stays 42.
    /// </summary>
    private string format2Digits(int d)
    {
        if (d < 10)
        {
            return "0" + d;
        }
        return string.Empty + d;
    }
}
