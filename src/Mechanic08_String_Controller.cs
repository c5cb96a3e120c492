using UnityEngine;

// String mechanic

public class Mechanic08_String_Controller : ControllerBase
{
	Every everyString;
	
	#region Monobehaviour messages
	protected override void Awake ()
	{
		base.Awake ();
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		
		// Spawn timing comes from Every with 1 and 1 as its arguments.
		everyString = new Every(1.0f, 1.0f);
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
		
		// Checked before the timer, so ticks while bounds are missing are not consumed.
		if(levelBounds == null)
			return;
		
		if(everyString.isTriggered)
			spawnString();
	}
	#endregion

	#region String mechanics
	void spawnString()
	{
		// Get a random border position
		Vector3 position;
		// A failed boundary lookup skips this spawn instead of retrying.
		if(!getRandomPositionBoundary(out position))
			return;
		
		// Spawn string
		spawnMechanic(MechanicType.String, position);	
 	}
	#endregion
}
