/*
 * Base for components that change SpawnChannel settings in Awake, before the channels' Start. It
 * changes one named channel, or every SpawnChannel on the same GameObject when none is named.
 * Subclasses override applyModifications.
 */
using UnityEngine;

public class SpawnModifier : GameEntity
{
    public SpawnChannel singleSpawnChannel;

    protected override void Awake()
    {
        if(singleSpawnChannel != null)
        {
            applyModifications(singleSpawnChannel);
        }
        else
        {
            // GetComponents searches only this GameObject, not its children.
            SpawnChannel[] components = GetComponents<SpawnChannel>();
            foreach (SpawnChannel s in components)
            {
                applyModifications(s);
            }
        }
        base.Awake();
    }
    protected virtual void applyModifications(SpawnChannel s)
    {

    }
    protected override void Start()
    {
        base.Start();
    }
}
