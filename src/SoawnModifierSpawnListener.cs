using UnityEngine;

/// <summary>
/// Spawn modifier that adds spawnListener to each channel it modifies.
/// </summary>
public class SoawnModifierSpawnListener : SpawnModifier 
{
	public SoawnModifierSpawnListener(){}
    
	protected override void applyModifications (SpawnChannel s)
	{
		base.applyModifications (s);

        s.addSpawnListener(spawnListener);
	}

    // This is presumably where you will doo your custom modification to spawnables
    // to make it so they spawn with altered behavior like speed, direction, etc.
    protected virtual void spawnListener(Spawnable s)
    {
    }
}
