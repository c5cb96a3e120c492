/*
 * Copies enemy-count gating onto channels during Awake. Both flags are always written, the
 * checking flag first, so enabling the forced trigger turns per-spawn checking off again. Negative
 * bounds leave the channel's own bounds untouched.
 */
using UnityEngine;

public class SpawnModifierEnemyCount : SpawnModifier
{
    public bool checkBeforeEverySpawn = false;
    public bool forceTriggerWhenEnemyCountSatisfied = false;
    public int minimumEnemyCount = -1;
    public int maximumEnemyCount = -1;

    protected override void applyModifications(SpawnChannel s)
    {
        base.applyModifications(s);
        s.setCheckEnemyCountBeforeEverySpawn(checkBeforeEverySpawn);
        s.setForceTriggerWhenEnemyCountSatisfied(forceTriggerWhenEnemyCountSatisfied);
        if(minimumEnemyCount >= 0)
        {
            s.setMinimumEnemyCount(minimumEnemyCount);
        }
        if(maximumEnemyCount >= 0)
        {
            s.setMaximumEnemyCount(maximumEnemyCount);
        }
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
