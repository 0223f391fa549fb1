// Stand-in for Unity's player loop: the order of one frame, with hooks for the other stand-ins (physics, tweens, animation).
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	/// <summary>One frame of the stand-in (driven by UnityHost.Step). Other stand-ins hook in through the events.</summary>
	public static partial class PlayerLoop
	{
		/// <summary>After each FixedUpdate step (physics would run here).</summary>
		public static event Action FixedStep;
		/// <summary>After Update, Invokes and coroutines, before LateUpdate (animation, tweens).</summary>
		public static event Action AfterUpdate;
		/// <summary>After LateUpdate (late tweens, cameras).</summary>
		public static event Action AfterLateUpdate;
		/// <summary>Before the OnGUI calls of a frame (IMGUI events).</summary>
		public static event Action BeforeGUI;
		/// <summary>UnityHost.Reset was called: forget static state.</summary>
		public static event Action Resetting;

		public static void RunFrame()
		{
			Time.StandInAdvanceFrame();
			SceneManager.StandInProcessPending();
			RunStarts();

			while (Time.StandInBeginFixedStep())
			{
				try
				{
					foreach (var c in Engine.LoopComponents.ToArray())
						if (Runs(c) && c.StandInStarted) Messages.Call(c, TypeInfo.Get(c.GetType()).FixedUpdate);
					Raise(FixedStep);
					Coroutines.Tick(Coroutines.Wait.FixedUpdate);
				}
				finally { Time.StandInEndFixedStep(); }
			}

			foreach (var c in Engine.LoopComponents.ToArray())
			{
				if (!Runs(c)) continue;
				if (!c.StandInStarted) StartOne(c);
				if (Runs(c)) Messages.Call(c, TypeInfo.Get(c.GetType()).Update);
			}
			Invokes.Tick();
			Coroutines.Tick(Coroutines.Wait.NextFrame);
			Raise(AfterUpdate);

			foreach (var c in Engine.LoopComponents.ToArray())
				if (Runs(c) && c.StandInStarted) Messages.Call(c, TypeInfo.Get(c.GetType()).LateUpdate);
			Raise(AfterLateUpdate);
			Engine.ProcessDestroys();

			Raise(BeforeGUI);
			foreach (var c in Engine.LoopComponents.ToArray())
				if (Runs(c) && c.StandInStarted) Messages.Call(c, TypeInfo.Get(c.GetType()).OnGUI);

			Coroutines.Tick(Coroutines.Wait.EndOfFrame);
			Engine.ProcessDestroys();
			Engine.LoopComponents.RemoveAll(c => c.StandInDestroyed);
		}

		/// <summary>Start for every enabled component that has not started yet.</summary>
		public static void RunStarts()
		{
			foreach (var c in Engine.LoopComponents.ToArray())
				if (!c.StandInStarted && Runs(c)) StartOne(c);
		}

		static void StartOne(Component c)
		{
			c.StandInStarted = true;
			Messages.Call(c, TypeInfo.Get(c.GetType()).Start);
		}

		/// <summary>The component gets frame messages: alive, awake, enabled, on an active object.</summary>
		static bool Runs(Component c)
		{
			return !c.StandInDestroyed && c.StandInEnabledCalled;
		}

		static void Raise(Action a)
		{
			if (a == null) return;
			foreach (Action h in a.GetInvocationList())
			{
				try { h(); } catch (Exception e) { Debug.LogException(e); }
			}
		}

		public static void StandInReset() { Raise(Resetting); }
	}
}
