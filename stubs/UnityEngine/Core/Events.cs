// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and the persistent calls a scene holds (added by whoever builds the scene).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

	[Serializable]
	public abstract partial class UnityEventBase
	{
		[NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();
		[NonSerialized] readonly List<Delegate> m_Persistent = new List<Delegate>();
		[NonSerialized] readonly List<Object> m_PersistentTargets = new List<Object>();
		[NonSerialized] readonly List<UnityEventCallState> m_PersistentStates = new List<UnityEventCallState>();

		protected void AddCall(Delegate d) { if (d != null) m_Calls.Add(d); }
		protected void RemoveCall(Delegate d) { int i = m_Calls.LastIndexOf(d); if (i >= 0) m_Calls.RemoveAt(i); }
		/// <summary>Stand-in only: a call the scene file holds (made in the inspector) on its target; it runs before the runtime listeners.</summary>
		protected void AddPersistentCall(Object target, Delegate d) { m_PersistentTargets.Add(target); m_Persistent.Add(d); m_PersistentStates.Add(UnityEventCallState.RuntimeOnly); }
		/// <summary>The persistent calls that are on, then the runtime listeners, as a snapshot (stand-in).</summary>
		protected Delegate[] Calls()
		{
			var calls = new List<Delegate>();
			for (int i = 0; i < m_Persistent.Count; i++) if (m_PersistentStates[i] != UnityEventCallState.Off) calls.Add(m_Persistent[i]);
			calls.AddRange(m_Calls);
			return calls.ToArray();
		}

		public void RemoveAllListeners() { m_Calls.Clear(); }
		/// <summary>Persistent calls are made in the inspector; here the scene's builder adds them (StandInAddPersistentListener).</summary>
		public int GetPersistentEventCount() { return m_Persistent.Count; }
		public string GetPersistentMethodName(int index) { return m_Persistent[index].Method.Name; }
		public Object GetPersistentTarget(int index) { return m_PersistentTargets[index]; }
		public override string ToString() { return base.ToString() + " " + GetType().FullName; }
	}

	[Serializable]
	public partial class UnityEvent : UnityEventBase
	{
		public UnityEvent() { }
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }
		/// <summary>Stand-in only: what the scene file would hold, a call on target set in the inspector.</summary>
		public void StandInAddPersistentListener(Object target, UnityAction call) { AddPersistentCall(target, call); }
		public void Invoke() { foreach (UnityAction c in Calls()) c(); }
	}

	[Serializable]
	public partial class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls()) c(arg0); }
	}
}
