/*
 * Overrides attack, warning, fry and inactive settings on each spawned Quadron passed to
 * spawnListener. Other mechanic types are ignored, and nothing happens while this component is
 * disabled.
 */
using UnityEngine;

public class SpawnModifierQuadronParams : SoawnModifierSpawnListener
{
    public int attackCount = 3;
    public float warningDuration = 3f;
    public float fryDuration = 5f;
    public float inactiveDuration = 3f;

    protected override void spawnListener(Spawnable s)
    {
        if(!enabled)
        {
            return;
        }
        base.spawnListener(s);
        if(s.type != MechanicType.Quadron)
        {
            return;
        }
        Quadron q = (Quadron)s;
        q.overrideSettings = true;
        q.overrideAttackCount = attackCount;
        // attacksRemaining is set too, so the Quadron starts with the overridden count.
        q.attacksRemaining = attackCount;
        q.overrideInactiveDuration = inactiveDuration;
        q.overrideWarningDuration = warningDuration;
        q.overrideFryDuration = fryDuration;
    }
}
