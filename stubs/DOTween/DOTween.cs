// Stand-in for DOTween (DG.Tweening): creates tweens and runs them on a hidden runner object on the frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;
		public static UpdateType defaultUpdateType = UpdateType.Normal;
		public static bool defaultTimeScaleIndependent = false;
		public static bool defaultAutoKill = true;
		public static LoopType defaultLoopType = LoopType.Restart;
		public static float timeScale = 1f;

		public static Sequence Sequence()
		{
			var s = new Sequence();
			DOTweenComponent.Register(s);
			return s;
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			float start = 0f;
			return Register(new Tweener(duration, () => start = getter(), t => setter(start + (endValue - start) * t)));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			Vector3 start = default(Vector3);
			return Register(new Tweener(duration, () => start = getter(), t => setter(start + (endValue - start) * t)));
		}

		/// <summary>Plays the tweens whose id or target is targetOrId (or that tween itself). Returns how many.</summary>
		public static int Play(object targetOrId)
		{
			int n = 0;
			foreach (var t in DOTweenComponent.Tweens)
			{
				if (!t.active || t.isPlaying || t.isComplete) continue;
				if (ReferenceEquals(t, targetOrId) || Equals(t.id, targetOrId) || Equals(t.target, targetOrId))
				{
					t.DoPlay();
					n++;
				}
			}
			return n;
		}

		public static Tweener Register(Tweener t)
		{
			DOTweenComponent.Register(t);
			return t;
		}
	}
}

namespace DG.Tweening.Core
{
	/// <summary>
	/// The hidden "[DOTween]" object (DontDestroyOnLoad), made on first use. Its Update/LateUpdate/FixedUpdate
	/// advance the root tweens of that update type by Time.deltaTime, or the unscaled time for independent ones.
	/// </summary>
	public class DOTweenComponent : MonoBehaviour
	{
		static DOTweenComponent s_Instance;
		static readonly List<Tween> s_Tweens = new List<Tween>();

		public static List<Tween> Tweens { get { return s_Tweens; } }

		public static void Register(Tween t)
		{
			t.isPlaying = true;
			s_Tweens.Add(t);
			if (s_Instance == null)
			{
				var go = new GameObject("[DOTween]");
				s_Instance = go.AddComponent<DOTweenComponent>();
				DontDestroyOnLoad(go);
			}
		}

		void Update() { Run(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime); }
		void LateUpdate() { Run(UpdateType.Late, Time.deltaTime, Time.unscaledDeltaTime); }
		void FixedUpdate() { Run(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedUnscaledDeltaTime); }

		static void Run(UpdateType type, float deltaTime, float unscaledDeltaTime)
		{
			foreach (var t in s_Tweens.ToArray())
			{
				if (!t.active || t.sequenceParent != null || t.updateType != type) continue;
				var unityTarget = t.target as UnityEngine.Object;
				if (!ReferenceEquals(unityTarget, null) && unityTarget == null) { t.DoKill(); continue; }
				try
				{
					t.Advance((t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * DOTween.timeScale);
				}
				catch (Exception e)
				{
					// Safe mode: a tween whose target went away is killed instead of breaking the loop.
					Debug.LogWarning("DOTween: a tween threw and was killed: " + e.Message);
					t.DoKill();
				}
			}
			s_Tweens.RemoveAll(t => !t.active || t.sequenceParent != null);
		}
	}
}
