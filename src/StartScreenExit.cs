/*
 * Shows or hides its object to match each CEStartScreen event's enable flag. The object starts
 * hidden once Start has registered the listener.
 */
using UnityEngine;

public class StartScreenExit : GameEntity
{
	#region Monobehaviour messages
	protected override void Start ()
	{
		base.Start ();
		
		registerEventListeners();
		
		gameObject.SetActive(false);
	}
	#endregion
	
	#region Convex Messenger
	void registerEventListeners()
	{
		registerEventListener(typeof(CEStartScreen), startScreenEventListener, false);
	}

	void startScreenEventListener (ConvexEvent e)
	{
		CEStartScreen startScreenEvent = e as CEStartScreen;
		
		gameObject.SetActive(startScreenEvent.enable);
	}
	#endregion
}
