// Stand-in for Unity's coroutine scheduler, yield instructions and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial class YieldInstruction { }

	public sealed partial class Coroutine : YieldInstruction
	{
		/// <summary>Stand-in only: scheduler state.</summary>
		public MonoBehaviour StandInOwner;
		public IEnumerator StandInRoutine;
		public string StandInMethodName;
		public readonly Stack<IEnumerator> StandInStack = new Stack<IEnumerator>();
		public bool StandInDone;
		public Coroutines.Wait StandInWait;
		public object StandInWaitOn;
		public float StandInUntil;
		public int StandInFrame;
	}

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		public float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
	public sealed partial class WaitForFixedUpdate : YieldInstruction { }

	public abstract partial class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public partial class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_WaitUntilTime = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_WaitUntilTime < 0f) m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
				bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
				if (!wait) m_WaitUntilTime = -1f;
				return wait;
			}
		}
		public override void Reset() { m_WaitUntilTime = -1f; }
	}

	public sealed partial class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed partial class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting { get { return m_Predicate(); } }
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>The coroutine scheduler (stand-in only).</summary>
	public static partial class Coroutines
	{
		public enum Wait { NextFrame, Seconds, Custom, EndOfFrame, FixedUpdate, Coroutine, AsyncOperation }

		static readonly List<Coroutine> s_All = new List<Coroutine>();

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			// A null routine only logs and gives null here; MonoBehaviour.StartCoroutine in Unity
			// throws a NullReferenceException.
			if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null"); return null; }
			if (owner.StandInDestroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { StandInOwner = owner, StandInRoutine = routine, StandInMethodName = methodName };
			co.StandInStack.Push(routine);
			s_All.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Runs the coroutine until its next real wait.</summary>
		static void Advance(Coroutine co)
		{
			while (!co.StandInDone)
			{
				if (co.StandInStack.Count == 0) { Finish(co); return; }
				var top = co.StandInStack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, co.StandInOwner); Finish(co); return; }
				if (co.StandInDone) return;
				if (!moved) { co.StandInStack.Pop(); continue; }
				if (SetWait(co, top.Current)) return;
			}
		}

		/// <summary>Records what the coroutine waits for; false when it goes on at once (a nested routine).</summary>
		static bool SetWait(Coroutine co, object y)
		{
			co.StandInFrame = Time.frameCount;
			co.StandInWaitOn = y;
			if (y is WaitForSeconds) { co.StandInWait = Wait.Seconds; co.StandInUntil = Time.time + ((WaitForSeconds)y).m_Seconds; return true; }
			if (y is WaitForEndOfFrame) { co.StandInWait = Wait.EndOfFrame; return true; }
			if (y is WaitForFixedUpdate) { co.StandInWait = Wait.FixedUpdate; return true; }
			if (y is CustomYieldInstruction)
			{
				bool wait;
				try { wait = ((CustomYieldInstruction)y).keepWaiting; }
				catch (Exception e) { Debug.LogException(e, co.StandInOwner); Finish(co); return true; }
				co.StandInWait = Wait.Custom;
				return wait;
			}
			if (y is Coroutine) { co.StandInWait = Wait.Coroutine; return true; }
			if (y is AsyncOperation) { co.StandInWait = Wait.AsyncOperation; return true; }
			var nested = y as IEnumerator;
			if (nested != null) { co.StandInStack.Push(nested); return false; }
			co.StandInWait = Wait.NextFrame;
			return true;
		}

		static bool Ready(Coroutine co, Wait phase)
		{
			var w = co.StandInWait;
			if (phase == Wait.EndOfFrame || phase == Wait.FixedUpdate) return w == phase;
			if (co.StandInFrame >= Time.frameCount) return false;
			switch (w)
			{
				case Wait.NextFrame: return true;
				case Wait.Seconds: return Time.time >= co.StandInUntil;
				case Wait.Custom: return !((CustomYieldInstruction)co.StandInWaitOn).keepWaiting;
				case Wait.Coroutine: return ((Coroutine)co.StandInWaitOn).StandInDone;
				case Wait.AsyncOperation: return ((AsyncOperation)co.StandInWaitOn).isDone;
			}
			return false;
		}

		/// <summary>Resumes the coroutines waiting for this phase (NextFrame = after Update, EndOfFrame, FixedUpdate).</summary>
		public static void Tick(Wait phase)
		{
			foreach (var co in s_All.ToArray())
			{
				if (co.StandInDone) continue;
				var owner = co.StandInOwner;
				if (owner.StandInDestroyed || !owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				bool ready;
				try { ready = Ready(co, phase); }
				catch (Exception e) { Debug.LogException(e, owner); Finish(co); continue; }
				if (ready) Advance(co);
			}
		}

		static void Finish(Coroutine co)
		{
			co.StandInDone = true;
			co.StandInStack.Clear();
			s_All.Remove(co);
		}

		public static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return;
			foreach (var co in s_All.ToArray()) if (co.StandInOwner == (object)owner && co.StandInRoutine == routine) Finish(co);
		}

		public static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.StandInOwner == (object)owner) Finish(routine);
		}

		public static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (var co in s_All.ToArray()) if (co.StandInOwner == (object)owner && co.StandInMethodName == methodName) Finish(co);
		}

		public static void StopAll(MonoBehaviour owner)
		{
			foreach (var co in s_All.ToArray()) if (co.StandInOwner == (object)owner) Finish(co);
		}

		public static void Reset() { s_All.Clear(); }
	}

	/// <summary>Invoke / InvokeRepeating timers on scaled time (stand-in only).</summary>
	public static partial class Invokes
	{
		sealed partial class Entry { public MonoBehaviour Owner; public string Name; public float Time; public float Rate; public bool Cancelled; }
		static readonly List<Entry> s_All = new List<Entry>();

		public static void Add(MonoBehaviour owner, string name, float time, float rate)
		{
			s_All.Add(new Entry { Owner = owner, Name = name, Time = UnityEngine.Time.time + Math.Max(0f, time), Rate = rate });
		}

		public static void Cancel(MonoBehaviour owner, string name)
		{
			foreach (var e in s_All) if (e.Owner == (object)owner && (name == null || e.Name == name)) e.Cancelled = true;
			s_All.RemoveAll(e => e.Cancelled);
		}

		public static void Tick()
		{
			var now = UnityEngine.Time.time;
			foreach (var e in s_All.ToArray())
			{
				if (e.Cancelled || e.Time > now) continue;
				if (e.Owner.StandInDestroyed) { e.Cancelled = true; continue; }
				if (e.Rate > 0f) e.Time += e.Rate; else e.Cancelled = true;
				var m = Messages.Find(e.Owner.GetType(), e.Name, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Name + " couldn't be called.");
				else Messages.Call(e.Owner, m);
			}
			s_All.RemoveAll(e => e.Cancelled);
		}

		public static void Reset() { s_All.Clear(); }
	}
}
