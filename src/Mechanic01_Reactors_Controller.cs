using UnityEngine;

// Reactors mechanic

public class Mechanic01_Reactors_Controller : ControllerBase
{
	Every everyReactor;
	
	#region Monobehaviour messages
	protected override void Awake ()
	{
		base.Awake ();
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		
		// Spawn timing comes from Every with 4 and 1 as its arguments.
		everyReactor = new Every(4.0f, 1.0f);
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
		
		// I need both cyclos and level data to proceed
		if(cyclos == null)
			return;

		if(cameraBounds == null)
			return;
		
		if(everyReactor.isTriggered)
			spawnReactor();
	}
	#endregion

	#region Reactor mechanics
	void spawnReactor()
	{
		Vector3 reactorSpawnPosition = findReactorSpawnPosition();
		spawnMechanic(MechanicType.Reactor, reactorSpawnPosition);	
 	}
	#endregion
	
	#region Messasge handling
	protected override void onGameEvent (CEGameEvent e)
	{
	}
	#endregion

	#region Helper methods
	Vector3 findReactorSpawnPosition ()
	{
		Vector3 pos;
		
		// If we can't find a random position, just make it spawn in the Cyclos ahead
		if(!getRandomPositionOnScreen(out pos))
			return cyclos.cyclosCenter;
		
		return pos;
	}
	#endregion
}
