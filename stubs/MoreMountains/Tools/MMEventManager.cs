// Stand-in for MoreMountains Tools' event system (MMEventManager, MMEventListener, EventRegister and the MM event structs): events reach every listener of their type.
using System;
using System.Collections.Generic;

namespace MoreMountains.Tools
{
	/// <summary>Base of every listener, so listeners of all event types can share one table.</summary>
	public interface MMEventListenerBase { }

	/// <summary>Implemented by whatever wants to receive events of type T.</summary>
	public interface MMEventListener<T> : MMEventListenerBase
	{
		void OnMMEvent(T eventType);
	}

	/// <summary>Static event hub: listeners register per event type, TriggerEvent calls them all.</summary>
	public static class MMEventManager
	{
		private static readonly Dictionary<Type, List<MMEventListenerBase>> _subscribersList = new Dictionary<Type, List<MMEventListenerBase>>();

		static MMEventManager()
		{
			// A reset of the Unity stand-in (new test, new run) forgets every listener.
			UnityEngine.StandIn.PlayerLoop.Resetting += () => _subscribersList.Clear();
		}

		public static void AddListener<MMEvent>(MMEventListener<MMEvent> listener) where MMEvent : struct
		{
			Type eventType = typeof(MMEvent);
			List<MMEventListenerBase> list;
			if (!_subscribersList.TryGetValue(eventType, out list))
			{
				list = new List<MMEventListenerBase>();
				_subscribersList[eventType] = list;
			}
			if (!list.Contains(listener))
			{
				list.Add(listener);
			}
		}

		public static void RemoveListener<MMEvent>(MMEventListener<MMEvent> listener) where MMEvent : struct
		{
			List<MMEventListenerBase> list;
			if (!_subscribersList.TryGetValue(typeof(MMEvent), out list))
			{
				return;
			}
			list.Remove(listener);
			if (list.Count == 0)
			{
				_subscribersList.Remove(typeof(MMEvent));
			}
		}

		/// <summary>Calls OnMMEvent on every listener of this type. Listeners removed during the dispatch are skipped; ones added during it wait for the next event.</summary>
		public static void TriggerEvent<MMEvent>(MMEvent newEvent) where MMEvent : struct
		{
			List<MMEventListenerBase> list;
			if (!_subscribersList.TryGetValue(typeof(MMEvent), out list))
			{
				return;
			}
			MMEventListenerBase[] snapshot = list.ToArray();
			for (int i = 0; i < snapshot.Length; i++)
			{
				if (!list.Contains(snapshot[i]))
				{
					continue;
				}
				(snapshot[i] as MMEventListener<MMEvent>).OnMMEvent(newEvent);
			}
		}
	}

	/// <summary>Extension methods so a listener can write this.MMEventStartListening&lt;T&gt;().</summary>
	public static class EventRegister
	{
		public static void MMEventStartListening<EventType>(this MMEventListener<EventType> caller) where EventType : struct
		{
			MMEventManager.AddListener<EventType>(caller);
		}

		public static void MMEventStopListening<EventType>(this MMEventListener<EventType> caller) where EventType : struct
		{
			MMEventManager.RemoveListener<EventType>(caller);
		}
	}

	/// <summary>A named game event (e.g. "Save").</summary>
	public struct MMGameEvent
	{
		public MMGameEvent(string newName)
		{
		}
	}

	/// <summary>Asks for a sound effect to be played (the project only listens to it).</summary>
	public struct MMSfxEvent
	{
	}

	/// <summary>Asks a fader to fade in (to opaque).</summary>
	public struct MMFadeInEvent
	{
		public MMFadeInEvent(float duration)
		{
		}
	}

	/// <summary>Asks a fader to fade out (to transparent).</summary>
	public struct MMFadeOutEvent
	{
		public MMFadeOutEvent(float duration)
		{
		}
	}
}
