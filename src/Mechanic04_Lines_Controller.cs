using UnityEngine;

// Lines mechanic

public class Mechanic04_Lines_Controller : ControllerBase
{
	Every everyLine;
	
	#region Monobehaviour messages
	protected override void Awake ()
	{
		base.Awake();
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		// Spawn timing comes from Every with 2 and 0.5 as its arguments.
		everyLine = new Every(2.0f, 0.5f);
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
		
		if(everyLine.isTriggered)
			spawnLine();
	}
	#endregion
	
	#region Line mechanics
	void spawnLine()
	{
		// Get a spawn position
		Vector3 spawnPosition;
		// No spawn happens this tick when no off-bounds position is found; 0.2 is passed through
		// unchanged.
		if(!getOffBoundsSpawnPositionNoCorners(0.2f, out spawnPosition))
			return;
		
		// Spawn the mechanic
		GameObject mechanic = spawnMechanic(MechanicType.Line, spawnPosition);
		
		if(mechanic == null)
			return;
	}
	#endregion
}
