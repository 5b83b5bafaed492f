/*
 * Routes game events by their exact type through a lazily created singleton. AddListener wraps
 * each typed handler in an untyped delegate that casts the event. It stores that wrapper in
 * delegateLookup so RemoveListener can find and detach it, then chains the wrapper onto the
 * multicast delegate for T. Raise looks up only the event's runtime type, so a handler registered
 * for a base class such as GameEvent is not called for its subclasses.
 */
using System;
using System.Collections.Generic;
public class Events
{
	private delegate void EventDelegate(GameEvent e);
	public delegate void EventDelegate<in T>(T e) where T : GameEvent;

	Dictionary<Type, EventDelegate> delegates = new Dictionary<Type, EventDelegate>();

	private static Events _instanceInternal = null;

	public static Events Instance
	{
		get
		{
			if (_instanceInternal == null)
			{
				_instanceInternal = new Events();
			}
			return _instanceInternal;
		}
	}

	Dictionary<Delegate, EventDelegate> delegateLookup = new Dictionary<Delegate, EventDelegate>();

	public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		// A handler that is already registered is ignored, so each Raise calls it at most once.
		if (delegateLookup.ContainsKey(del)) return;

		EventDelegate internalDelegate = (e) => del((T)e);
		delegateLookup[del] = internalDelegate;

		EventDelegate tempDel;
		if (delegates.TryGetValue(typeof(T), out tempDel))
		{
			delegates[typeof(T)] = tempDel += internalDelegate;
		}
		else
		{
			delegates[typeof(T)] = internalDelegate;
		}
	}

	public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		EventDelegate internalDelegate;
		if (delegateLookup.TryGetValue(del, out internalDelegate))
		{
			EventDelegate tempDel;
			if (delegates.TryGetValue(typeof(T), out tempDel))
			{
				tempDel -= internalDelegate;
				// When the last handler is removed the type's entry is dropped, so Raise finds
				// nothing.
				if (tempDel == null)
				{
					delegates.Remove(typeof(T));
				}
				else
				{
					delegates[typeof(T)] = tempDel;
				}
			}

			delegateLookup.Remove(del);
		}
	}

	public void Raise(GameEvent e)
	{
		EventDelegate del;
		if (delegates.TryGetValue(e.GetType(), out del))
		{
			del.Invoke(e);
		}
	}
}
