using UnityEngine;

// Cyclos mechanic

public class Mechanic00_Cyclos_Controller : ControllerBase
{
	#region Monobehaviour messages
	protected override void Awake ()
	{
		base.Awake ();
	}

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
		
		// Space asks for the Cyclos to be killed, through the event system rather than directly.
		if(Input.GetKeyDown(KeyCode.Space))
			postEvent(new CEGameEvent(CEGameEvent.Type.RequestKillCyclos));
	}
	#endregion
}
