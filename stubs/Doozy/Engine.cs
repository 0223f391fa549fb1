// Stand-in for Doozy UI's engine core (Doozy.Engine): messages and game events delivered to listeners, the Coroutiner, the Nody graph controller.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Doozy.Engine
{
	/// <summary>Messages by type: Send delivers to the listeners added for that message type.</summary>
	public class Message
	{
		static readonly Dictionary<Type, List<Delegate>> s_Listeners = new Dictionary<Type, List<Delegate>>();

		public static void AddListener<T>(UnityAction<T> callback) where T : Message
		{
			if (callback == null) return;
			List<Delegate> list;
			if (!s_Listeners.TryGetValue(typeof(T), out list)) s_Listeners[typeof(T)] = list = new List<Delegate>();
			list.Add(callback);
		}

		public static void RemoveListener<T>(UnityAction<T> callback) where T : Message
		{
			List<Delegate> list;
			if (callback != null && s_Listeners.TryGetValue(typeof(T), out list)) list.Remove(callback);
		}

		public static void Send<T>(T message) where T : Message
		{
			List<Delegate> list;
			if (message == null || !s_Listeners.TryGetValue(typeof(T), out list)) return;
			foreach (UnityAction<T> callback in list.ToArray())
			{
				// A listener whose component was destroyed is skipped: its object is gone.
				var owner = callback.Target as UnityEngine.Object;
				if (!ReferenceEquals(owner, null) && owner == null) continue;
				callback(message);
			}
		}
	}

	/// <summary>A named game event; every GameEventMessage listener receives it.</summary>
	public class GameEventMessage : Message
	{
		public string EventName;

		public GameEventMessage(string eventName) { EventName = eventName; }

		public static void SendEvent(string eventName)
		{
			Send(new GameEventMessage(eventName));
		}
	}

	/// <summary>Runs coroutines on a hidden "Coroutiner" object (DontDestroyOnLoad), apart from any caller.</summary>
	public static class Coroutiner
	{
		static CoroutinerRunner s_Runner;

		static CoroutinerRunner Runner
		{
			get
			{
				if (s_Runner == null)
				{
					var go = new GameObject("Coroutiner");
					s_Runner = go.AddComponent<CoroutinerRunner>();
					UnityEngine.Object.DontDestroyOnLoad(go);
				}
				return s_Runner;
			}
		}

		public static Coroutine Start(IEnumerator routine) { return Runner.StartCoroutine(routine); }

		public static void Stop(Coroutine coroutine)
		{
			if (coroutine != null && s_Runner != null) s_Runner.StopCoroutine(coroutine);
		}
	}

	public class CoroutinerRunner : MonoBehaviour
	{
	}
}

namespace Doozy.Engine.Nody
{
	/// <summary>Nody graph controller. No graph data exists here: going to a node records its name.</summary>
	public class GraphController : MonoBehaviour
	{
		public string ActiveNodeName { get; private set; }

		public void GoToNodeByName(string nodeName)
		{
			ActiveNodeName = nodeName;
		}
	}
}

namespace Doozy.Engine.Events
{
	public class BoolEvent : UnityEvent<bool> { }
}
