/*
 * Base for menu objects: on Awake it registers a CEMenuEvent listener, which stores each event in
 * menuEvent and then passes it to the overridable onMenuEvent.
 */
using UnityEngine;

public class MenuEntity : GameEntity
{
	protected CEMenuEvent menuEvent;
	
	protected override void Awake ()
	{
		base.Awake();
		registerEventListeners();
	}
	
	private void registerEventListeners()
	{
		registerEventListener(typeof(CEMenuEvent), menuEventListener, false);
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	private void menuEventListener(ConvexEvent e)
	{
		menuEvent = e as CEMenuEvent;
		onMenuEvent(menuEvent);
	}
	
	protected virtual void onMenuEvent(CEMenuEvent e)
	{
	}
}
