using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delivers every posted event at once to the listeners registered for its exact type, in
/// registration order. Each post walks a snapshot, so listeners may post, register and unregister
/// while it runs; a listener unregistered during a post is skipped, one registered during it waits
/// for the next post. Listeners on inactive objects are called too.
/// </summary>
public class Messenger
{
	public delegate void EventListener(ConvexEvent e);

	public static readonly Messenger instance = new Messenger();

	class Registration
	{
		public EventListener listener;
		public bool removed;
	}

	private Dictionary<Type, List<Registration>> registrations = new Dictionary<Type, List<Registration>>();

	public void registerEventListener(Type eventType, EventListener eventListener)
	{
		List<Registration> list;
		if (!registrations.TryGetValue(eventType, out list))
		{
			list = new List<Registration>();
			registrations[eventType] = list;
		}

		Registration registration = new Registration();
		registration.listener = eventListener;
		list.Add(registration);
	}

	/// <summary>
	/// Removes the first registration equal to the listener (same target and method); nothing
	/// happens when there is none.
	/// </summary>
	public void unregisterEventListener(Type eventType, EventListener eventListener)
	{
		List<Registration> list;
		if (!registrations.TryGetValue(eventType, out list))
			return;

		Registration registration = list.Find(r => r.listener == eventListener);
		if (registration != null)
			remove(list, registration);
	}

	public void postEvent(ConvexEvent e)
	{
		if (e == null)
			return;

		List<Registration> list;
		if (!registrations.TryGetValue(e.GetType(), out list))
			return;

		foreach (Registration registration in list.ToArray())
		{
			if (registration.removed)
				continue;

			// A listener whose object was destroyed without unregistering is dropped.
			UnityEngine.Object target = registration.listener.Target as UnityEngine.Object;
			if (!ReferenceEquals(target, null) && target == null)
			{
				remove(list, registration);
				continue;
			}

			try
			{
				registration.listener(e);
			}
			catch (Exception exc)
			{
				Debug.LogError("Exception in event listener for " + e.GetType().Name + ": " + exc);
			}
		}
	}

	private static void remove(List<Registration> list, Registration registration)
	{
		registration.removed = true;
		list.Remove(registration);
	}
}
