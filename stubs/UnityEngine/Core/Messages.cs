// Stand-in for Unity's message dispatch: Awake, Start, Update, ... found by reflection (any visibility, base classes too).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
	/// <summary>The life-cycle messages a type answers (stand-in only).</summary>
	public sealed partial class TypeInfo
	{
		static readonly Dictionary<Type, TypeInfo> s_Cache = new Dictionary<Type, TypeInfo>();
		public MethodInfo Awake, OnEnable, OnDisable, OnDestroy, Start, Update, FixedUpdate, LateUpdate, OnGUI,
			OnApplicationQuit, OnApplicationPause, OnApplicationFocus;
		public bool HasLoop;

		public static TypeInfo Get(Type t)
		{
			TypeInfo i;
			if (s_Cache.TryGetValue(t, out i)) return i;
			i = new TypeInfo
			{
				Awake = Messages.Find(t, "Awake", 0), OnEnable = Messages.Find(t, "OnEnable", 0),
				OnDisable = Messages.Find(t, "OnDisable", 0), OnDestroy = Messages.Find(t, "OnDestroy", 0),
				Start = Messages.Find(t, "Start", 0), Update = Messages.Find(t, "Update", 0),
				FixedUpdate = Messages.Find(t, "FixedUpdate", 0), LateUpdate = Messages.Find(t, "LateUpdate", 0),
				OnGUI = Messages.Find(t, "OnGUI", 0), OnApplicationQuit = Messages.Find(t, "OnApplicationQuit", 0),
				OnApplicationPause = Messages.Find(t, "OnApplicationPause", 1), OnApplicationFocus = Messages.Find(t, "OnApplicationFocus", 1),
			};
			i.HasLoop = i.Start != null || i.Update != null || i.FixedUpdate != null || i.LateUpdate != null || i.OnGUI != null
				|| i.OnApplicationQuit != null || i.OnApplicationPause != null || i.OnApplicationFocus != null;
			s_Cache[t] = i;
			return i;
		}
	}

	/// <summary>Finds and calls message methods (stand-in only).</summary>
	public static partial class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The most derived instance method with this name and parameter count (any visibility), or null.</summary>
		public static MethodInfo Find(Type type, string name, int paramCount)
		{
			var key = (type, name, paramCount);
			MethodInfo m;
			if (s_Cache.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && t != typeof(object) && m == null; t = t.BaseType)
				foreach (var mi in t.GetMethods(Flags))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == paramCount) { m = mi; break; }
			s_Cache[key] = m;
			return m;
		}

		/// <summary>SendMessage lookup: a one-parameter method that accepts the value, else a parameterless one.</summary>
		public static MethodInfo FindForValue(Type type, string name, object value, bool hasValue)
		{
			if (hasValue)
			{
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var mi in t.GetMethods(Flags))
					{
						if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
						var ps = mi.GetParameters();
						if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return mi;
					}
			}
			return Find(type, name, 0);
		}

		/// <summary>Calls a message; exceptions are logged (Debug.LogException) as Unity does. A Start/Awake coroutine is started.</summary>
		public static object Call(object target, MethodInfo m, object[] args = null)
		{
			if (m == null) return null;
			try
			{
				var r = m.Invoke(target, args);
				var routine = r as IEnumerator;
				var mb = target as MonoBehaviour;
				// A returned IEnumerator becomes a coroutine only for Start and for names
				// containing Collision or Trigger, as Unity allows for Start and the collision and
				// trigger messages; an Awake coroutine is not started here, and Unity does not run
				// Awake as a coroutine either.
				if (routine != null && mb != null && m.ReturnType == typeof(IEnumerator) && IsAutoCoroutine(m.Name))
					Coroutines.Start(mb, routine, m.Name);
				return r;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
			catch (Exception e) { Debug.LogException(e, target as Object); }
			return null;
		}

		static bool IsAutoCoroutine(string name)
		{
			return name == "Start" || name.Contains("Collision") || name.Contains("Trigger");
		}
	}
}
