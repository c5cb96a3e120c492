/*
 * Spawns a Quadron mechanic at a uniformly random point inside the level bounds each time its
 * Every timer triggers. Nothing spawns until levelBounds is available.
 */
using UnityEngine;

// Quadra mechanic

public class Mechanic05_Quadra_Controller : ControllerBase
{
	Every everyQuadron;
	
	#region Monobehaviour messages
	protected override void Awake ()
	{
		base.Awake ();
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		
		everyQuadron = new Every(5.0f, 1.0f);
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
		
		if(everyQuadron.isTriggered)
			spawnQuadron();
	}
	#endregion

	#region Quadron mechanics
	void spawnQuadron()
	{
		if(levelBounds == null)
			return;
		
		// z is fixed at 0 whatever depth the bounds have.
		Vector3 quadronSpawnPosition		= new Vector3(Random.Range(levelBounds.min.x, levelBounds.max.x), Random.Range(levelBounds.min.y, levelBounds.max.y), 0.0f);	
		spawnMechanic(MechanicType.Quadron, quadronSpawnPosition);	
 	}
	#endregion
}
