/*
 * Events are plain objects that collect distinct ConvexResponse entries, which can be added after
 * creation; CERegistration is an event carrying a listener together with the event type it was
 * registered for.
 */
using System.Collections.Generic;
using UnityEngine;

public class CERegistration : ConvexEvent
{
	public System.Type eventType;
	public Messenger.EventListener eventListener;

	public CERegistration(System.Type eventType, Messenger.EventListener eventListener)
	{
		this.eventType = eventType;
		this.eventListener = eventListener;
	}
}

public abstract class ConvexResponse
{
	protected ConvexResponse()
	{}
}

public class ConvexEvent
{
	private List<ConvexResponse> responses;

	public ConvexEvent()
	{
		responses = new List<ConvexResponse>();
	}

	public void AddResponse(ConvexResponse response)
	{
		if(responses.Contains(response))
			return;
		responses.Add(response);
	}

	public List<ConvexResponse> Responses {get {return responses;}}
}
