// Stand-in for DOTween (DG.Tweening): tweens and sequences advance on the Unity stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InExpo, OutExpo, InOutExpo, InBack, OutBack, InOutBack, INTERNAL_Custom }
	public enum UpdateType { Normal, Late, Fixed, Manual }
	public enum LoopType { Restart, Yoyo, Incremental }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
	public enum PathType { Linear, CatmullRom, CubicBezier }
	public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

	/// <summary>
	/// A tween or sequence. Root tweens are advanced by DOTween's hidden runner; nested ones by their sequence.
	/// Time is counted after the delay: position within a loop, loops completed, then complete (and killed when autoKill).
	/// </summary>
	public abstract class Tween
	{
		public object id;
		public object target;
		public float timeScale = 1f;
		public TweenCallback onPlay, onPause, onUpdate, onStepComplete, onComplete, onKill, onStart;

		public UpdateType updateType = DOTween.defaultUpdateType;
		public bool isIndependentUpdate = DOTween.defaultTimeScaleIndependent;
		public Ease easeType = DOTween.defaultEaseType;
		public AnimationCurve customEase;
		public float delay;
		public float duration;
		public int loops = 1;
		public LoopType loopType = DOTween.defaultLoopType;
		public bool autoKill = DOTween.defaultAutoKill;

		public bool active = true;
		public bool isPlaying;
		public bool isComplete;
		public bool startupDone;
		public bool playedOnce;
		public float elapsedDelay;
		public float elapsed;
		public int completedLoops;
		public Sequence sequenceParent;
		public float sequencedPosition;

		public float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		/// <summary>Captures the start values (the first time the tween is reached).</summary>
		public abstract void Startup();
		/// <summary>Puts the target where it is at this position of the given loop.</summary>
		public abstract void ApplyPosition(float position, int loop);
		/// <summary>Clears the per-run state before the tween runs again from the start.</summary>
		public virtual void ResetRun() { elapsed = 0f; completedLoops = 0; isComplete = false; }

		/// <summary>Advances a root tween by one frame's time.</summary>
		public void Advance(float deltaTime)
		{
			if (!active || !isPlaying || isComplete) return;
			if (elapsedDelay < delay)
			{
				elapsedDelay += deltaTime;
				if (elapsedDelay < delay) return;
				deltaTime = elapsedDelay - delay;
				elapsedDelay = delay;
			}
			GotoElapsed(elapsed + deltaTime * timeScale);
		}

		/// <summary>Moves to the time e (after the delay), firing the callbacks that this passes.</summary>
		public void GotoElapsed(float e)
		{
			if (!active) return;
			if (!startupDone) { startupDone = true; Startup(); }
			if (!playedOnce) { playedOnce = true; if (onStart != null) onStart(); }
			if (e < 0f) e = 0f;
			bool ends = loops >= 0 && e >= FullDuration;
			int loop;
			float pos;
			if (ends) { e = FullDuration; loop = Math.Max(loops - 1, 0); pos = duration; }
			else { loop = duration > 0f ? (int)(e / duration) : 0; pos = e - loop * duration; }
			if (e < elapsed && isComplete) isComplete = false;
			elapsed = e;
			while (completedLoops < loop)
			{
				completedLoops++;
				if (onStepComplete != null) onStepComplete();
			}
			ApplyPosition(pos, loop);
			if (!active) return;
			if (onUpdate != null) onUpdate();
			if (ends && !isComplete)
			{
				isComplete = true;
				isPlaying = false;
				completedLoops = Math.Max(loops, 1);
				if (onStepComplete != null) onStepComplete();
				if (onComplete != null) onComplete();
				if (autoKill && sequenceParent == null) DoKill();
			}
		}

		/// <summary>Eases a 0..1 factor with the tween's ease (or its AnimationCurve).</summary>
		public float Evaluate(float t)
		{
			if (customEase != null && easeType == Ease.INTERNAL_Custom) return customEase.Evaluate(t);
			return EaseFunctions.Evaluate(easeType, t);
		}

		public void DoKill()
		{
			if (!active) return;
			active = false;
			isPlaying = false;
			if (onKill != null) onKill();
		}

		public void DoRestart(bool includeDelay)
		{
			if (!active) return;
			ResetRun();
			if (includeDelay) elapsedDelay = 0f;
			if (startupDone) ApplyPosition(0f, 0);
			DoPlay();
		}

		public void DoPlay()
		{
			if (!active || isComplete || isPlaying) return;
			isPlaying = true;
			if (onPlay != null) onPlay();
		}

		public void DoPause()
		{
			if (!active || !isPlaying) return;
			isPlaying = false;
			if (onPause != null) onPause();
		}

		public void DoComplete()
		{
			if (!active || isComplete || loops < 0) return;
			GotoElapsed(FullDuration);
		}
	}

	/// <summary>A tween of one value between a start value (read at startup) and an end value.</summary>
	public class Tweener : Tween
	{
		readonly Action m_Startup;
		readonly Action<float> m_Apply;

		/// <param name="startup">Reads the start value.</param>
		/// <param name="apply">Sets the value for an eased factor (0 = start, 1 = end).</param>
		public Tweener(float duration, Action startup, Action<float> apply)
		{
			this.duration = Math.Max(duration, 0f);
			m_Startup = startup;
			m_Apply = apply;
		}

		public override void Startup() { if (m_Startup != null) m_Startup(); }

		public override void ApplyPosition(float position, int loop)
		{
			float t = duration > 0f ? Mathf.Clamp01(position / duration) : 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
			m_Apply(Evaluate(t));
		}
	}

	/// <summary>Runs its nested tweens in time order, each appended one after the previous.</summary>
	public sealed class Sequence : Tween
	{
		public readonly List<Tween> sequencedTweens = new List<Tween>();
		int m_LastLoop;

		public Sequence() { easeType = Ease.Linear; }

		public void Add(Tween t, float atPosition)
		{
			if (t == null || t.sequenceParent != null) return;
			t.sequenceParent = this;
			t.isPlaying = false;
			t.sequencedPosition = atPosition;
			sequencedTweens.Add(t);
			float end = atPosition + t.delay + (t.loops < 0 ? t.duration : t.FullDuration);
			if (end > duration) duration = end;
		}

		public override void Startup() { }

		public override void ResetRun()
		{
			base.ResetRun();
			m_LastLoop = 0;
			foreach (var t in sequencedTweens) t.ResetRun();
		}

		public override void ApplyPosition(float position, int loop)
		{
			if (loop != m_LastLoop)
			{
				m_LastLoop = loop;
				foreach (var t in sequencedTweens) t.ResetRun();
			}
			float p = loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - position : position;
			foreach (var t in sequencedTweens.ToArray())
			{
				if (!t.active) continue;
				float local = p - t.sequencedPosition - t.delay;
				if (local < 0f)
				{
					if (t.startupDone && t.elapsed > 0f) t.GotoElapsed(0f);
					continue;
				}
				if (t.isComplete && local >= t.FullDuration) continue;
				t.GotoElapsed(local);
			}
		}
	}

	/// <summary>The standard ease curves for the Ease values this stand-in knows; others are linear.</summary>
	public static class EaseFunctions
	{
		public static float Evaluate(Ease ease, float t)
		{
			const float s = 1.70158f;
			switch (ease)
			{
				case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
				case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
				case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
				case Ease.InExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
				case Ease.InOutExpo:
					if (t <= 0f || t >= 1f) return t;
					return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
				case Ease.InBack: return t * t * ((s + 1f) * t - s);
				case Ease.OutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
				case Ease.InOutBack:
				{
					float s2 = s * 1.525f, u = t * 2f;
					if (u < 1f) return 0.5f * (u * u * ((s2 + 1f) * u - s2));
					u -= 2f;
					return 0.5f * (u * u * ((s2 + 1f) * u + s2) + 2f);
				}
				default: return t;
			}
		}
	}
}
