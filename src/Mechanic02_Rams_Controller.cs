using UnityEngine;

// Rams mechanic

public class Mechanic02_Rams_Controller : ControllerBase
{
	Every everyRam;
	
	#region Monobehaviour messages
	protected override void Awake ()
	{
		base.Awake ();
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();

		// Spawn timing comes from Every with 3 and 0.1 as its arguments.
		everyRam							= new Every(3.0f, 0.1f);
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
		
		// Trigger ram at any corner, outside camera bounds
		if(everyRam.isTriggered)
			spawnRam();
	}
	#endregion

	#region ConvexMessenger event handling
	protected override void onGameEvent (CEGameEvent e)
	{
		// Passes every game event to the base handler unchanged.
		base.onGameEvent (e);
	}
	#endregion

	#region Ram mechanics
	/// <summary>
	/// Rams always spawn from a position given by getOffBoundsSpawnPosition, with no failure check.
	/// </summary>
	void spawnRam()
	{
		// Get a spawn position
		Vector3 ramSpawnPosition = getOffBoundsSpawnPosition();
		
		// Spawn the ram
		spawnMechanic(MechanicType.Ram, ramSpawnPosition);
	}
	#endregion
}
