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

	class Channel
	{
		public List<Registration> registrations = new List<Registration>();
		public Registration[] snapshot;
	}

	private Dictionary<Type, Channel> channels = new Dictionary<Type, Channel>();

	public void registerEventListener(Type eventType, EventListener eventListener)
	{
		if (eventType == null || eventListener == null)
			return;

		Channel channel;
		if (!channels.TryGetValue(eventType, out channel))
		{
			channel = new Channel();
			channels[eventType] = channel;
		}

		Registration registration = new Registration();
		registration.listener = eventListener;
		channel.registrations.Add(registration);
		channel.snapshot = null;
	}

	/// <summary>
	/// Removes the first registration equal to the listener (same target and method); nothing
	/// happens when there is none.
	/// </summary>
	public void unregisterEventListener(Type eventType, EventListener eventListener)
	{
		if (eventType == null || eventListener == null)
			return;

		Channel channel;
		if (!channels.TryGetValue(eventType, out channel))
			return;

		for (int i = 0; i < channel.registrations.Count; ++i)
		{
			if (channel.registrations[i].listener == eventListener)
			{
				remove(channel, i);
				return;
			}
		}
	}

	public void postEvent(ConvexEvent e)
	{
		if (e == null)
			return;

		Channel channel;
		if (!channels.TryGetValue(e.GetType(), out channel))
			return;

		if (channel.snapshot == null)
			channel.snapshot = channel.registrations.ToArray();

		foreach (Registration registration in channel.snapshot)
		{
			if (registration.removed)
				continue;

			// A listener whose object was destroyed without unregistering is dropped.
			UnityEngine.Object target = registration.listener.Target as UnityEngine.Object;
			if (!ReferenceEquals(target, null) && target == null)
			{
				remove(channel, channel.registrations.IndexOf(registration));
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

	private static void remove(Channel channel, int index)
	{
		if (index < 0)
			return;

		channel.registrations[index].removed = true;
		channel.registrations.RemoveAt(index);
		channel.snapshot = null;
	}
}
