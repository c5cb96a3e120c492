/*
 * Base component that registers listeners with the shared Messenger while keeping its own record
 * of each registration, so that OnDestroy can unregister everything still recorded. Posting also
 * goes through Messenger.instance, and registering with notify set posts a CERegistration naming
 * the new listener and its event type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MessageBehaviour : MonoBehaviour
{
	class RegisteredEventListener
	{
		public Type eventType;
		public Messenger.EventListener eventListener;
	}

	private List<RegisteredEventListener> registeredEventListeners = new List<RegisteredEventListener>();

	protected void registerEventListener(Type eventType, Messenger.EventListener eventListener, bool notify = false)
	{
		Messenger.instance.registerEventListener(eventType, eventListener);	
		RegisteredEventListener registration = new RegisteredEventListener();
		registration.eventType = eventType;
		registration.eventListener += eventListener;
		registeredEventListeners.Add(registration);
		if(notify)
		{
			postEvent(new CERegistration(eventType, eventListener));
		}
	}

	protected void unregisterEventListener(Type eventType, Messenger.EventListener eventListener)
	{
		Messenger.instance.unregisterEventListener(eventType, eventListener);
		// Builds a filtered copy instead of removing in place, dropping every record that matches
		// both type and listener.
		List<RegisteredEventListener> newEventListenerList = new List<RegisteredEventListener>();
		foreach(RegisteredEventListener listener in registeredEventListeners)
		{
			if((listener.eventType == eventType) && (listener.eventListener == eventListener))
				continue;
			newEventListenerList.Add(listener);
		}
		registeredEventListeners = newEventListenerList;
	}

	protected void postEvent(ConvexEvent e)
	{
		Messenger.instance.postEvent(e);
	}

	protected virtual void OnDestroy() 
	{
		// Each unregister call swaps registeredEventListeners for a new list, so this loop keeps
		// enumerating the old, unchanged list.
		foreach(RegisteredEventListener reg in registeredEventListeners)
		{
			unregisterEventListener(reg.eventType, reg.eventListener);
		}
		registeredEventListeners.Clear();
	}

	protected virtual void OnEnable() { }
	protected virtual void Awake() { }
	protected virtual void Start() { }
}
