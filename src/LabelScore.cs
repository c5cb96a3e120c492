/*
 * Copies modeData.score into the label on each mode-data change. The one exception is the change
 * that turns double score off, which is skipped and leaves the previous score shown until the next
 * change.
 */
using UnityEngine;

public class LabelScore : GUIObject
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void onModeDataChanged()
    {
        base.onModeDataChanged();
        checkDoubleScore();

        // The flag is set by onDoubleScoreStop inside the checkDoubleScore call just above, so the
        // change that ends double score is the one that goes unshown.
        if (waitUntilNextScore)
        {
            waitUntilNextScore = false;
            return;
        }

        textLabel.text = string.Empty + modeData.score;
    }

    private bool doubleScoreEnabled;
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

    private void onDoubleScoreStart()
    {
    }

    private bool waitUntilNextScore;
    private void onDoubleScoreStop()
    {
        waitUntilNextScore = true;
    }
}
