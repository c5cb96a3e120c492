/*
 * Shows the life count next to an icon, and hides both when mode data says lives are not
 * displayed. updateFromModeData runs from Awake, Start, mode start and every mode-data change. It
 * returns early while mode data, the icon or the text label is missing, so early calls do nothing
 * until data arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelLives : GUIObject
{
    private Image livesImage;
    protected override void Awake()
    {
        base.Awake();
        // The first Image on this object or its children serves as the icon.
        livesImage = GetComponentInChildren<Image>();
        if (livesImage == null)
        {
            Debug.LogError("Failed to find lives image");
            Debug.Break();
        }
        updateFromModeData();
    }

    protected override void Start()
    {
        base.Start();
        updateFromModeData();
    }

    protected override void onModeStart()
    {
        base.onModeStart();
        updateFromModeData();
    }

    protected override void onModeDataChanged()
    {
        base.onModeDataChanged();
        updateFromModeData();
    }

    private void updateFromModeData()
    {
        if (modeData == null)
        {
            return;
        }

        if (livesImage == null || textLabel == null)
        {
            return;
        }

        if (!modeData.displayLives)
        {
            livesImage.enabled = false;
            textLabel.enabled = false;
        }
        else
        {
            livesImage.enabled = true;
            textLabel.enabled = true;
            textLabel.text = string.Empty + modeData.lifeCount;
        }
    }
}
