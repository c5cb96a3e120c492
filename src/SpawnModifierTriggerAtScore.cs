/*
 * Passes score and delta to a channel's setTriggerAtScore in Awake unless score is negative. A
 * score of 0 still applies the delta rule but never triggers, since the channel only tests
 * thresholds above 0.
 */
using UnityEngine;

public class SpawnModifierTriggerAtScore : SpawnModifier
{
    public int score = -1;
    public int scoreDelta = -1;

    protected override void applyModifications(SpawnChannel s)
    {
        base.applyModifications(s);
        if(score < 0)
        {
            return;
        }
        s.setTriggerAtScore(score, scoreDelta);
    }

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();
    }
}
