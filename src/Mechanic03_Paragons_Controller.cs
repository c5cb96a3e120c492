/*
 * Holds no behaviour of its own; Awake and Start only call the base class.
 */
using UnityEngine;

public class Mechanic03_Paragons_Controller : MessageBehaviour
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
	#endregion
}
