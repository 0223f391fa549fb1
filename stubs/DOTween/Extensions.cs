// Stand-in for DOTween's extension methods (DG.Tweening): settings, control, sequence building and Transform shortcuts.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null && t.active) { t.easeType = ease; t.customEase = null; }
			return t;
		}

		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			if (t != null && t.active) { t.easeType = Ease.INTERNAL_Custom; t.customEase = animCurve; }
			return t;
		}

		public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
		{
			if (t != null && t.active) { t.updateType = updateType; t.isIndependentUpdate = isIndependentUpdate; }
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null && t.active) t.onComplete = action;
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			if (s != null && s.active) s.Add(t, s.duration);
			return s;
		}
	}

	/// <summary>Control methods; like DOTween's, they do nothing on a null or killed tween.</summary>
	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.active) return;
			if (t.sequenceParent != null) return;
			if (complete) t.DoComplete();
			if (t is Sequence)
				foreach (var child in ((Sequence)t).sequencedTweens) child.DoKill();
			t.DoKill();
		}

		public static bool IsActive(this Tween t) { return t != null && t.active; }
	}

	/// <summary>Transform shortcuts; each is DOTween.To on the transform's value, with the transform as target.</summary>
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			// snapping is ignored in this stub, unlike DOTween, which rounds the tweened values to
			// whole numbers when it is true; the same holds for the other shortcuts here.
			var t = DOTween.To(() => target.position, x => target.position = x, endValue, duration);
			t.target = target;
			return t;
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			var t = DOTween.To(() => target.localPosition.y, y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);
			t.target = target;
			return t;
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			// mode is ignored in this stub, unlike DOTween, where FastBeyond360 and the axis-add
			// modes change the rotation.
			Quaternion start = Quaternion.identity, end = Quaternion.Euler(endValue);
			var t = DOTween.Register(new Tweener(duration, () => start = target.rotation, f => target.rotation = Quaternion.SlerpUnclamped(start, end, f)));
			t.target = target;
			return t;
		}

		/// <summary>Shakes around the start position with a strength that fades out, and ends back on it.</summary>
		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			return DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
		}

		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			Vector3 start = Vector3.zero;
			// randomness is ignored in this stub, unlike DOTween, which uses it to vary the shake
			// direction.
			float shakes = Math.Max(1, vibrato) * Math.Max(duration, 0f);
			var t = DOTween.Register(new Tweener(duration, () => start = target.position, f =>
			{
				if (f >= 1f) { target.position = start; return; }
				float amount = fadeOut ? 1f - f : 1f;
				float a = f * shakes * Mathf.PI * 2f;
				target.position = start + new Vector3(strength.x * Mathf.Sin(a), strength.y * Mathf.Cos(a * 1.3f), 0f) * amount;
			}));
			t.easeType = Ease.Linear;
			t.target = target;
			return t;
		}

		/// <summary>Punches toward start + punch and springs back (vibrato swings, elasticity sets the back swing).</summary>
		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
		{
			Vector3 start = Vector3.zero;
			var t = DOTween.Register(new Tweener(duration, () => start = target.position, f =>
			{
				if (f >= 1f) { target.position = start; return; }
				float swing = Mathf.Sin(f * Math.Max(1, vibrato) * Mathf.PI);
				if (swing < 0f) swing *= Mathf.Clamp01(elasticity);
				target.position = start + punch * (swing * (1f - f));
			}));
			t.easeType = Ease.Linear;
			t.target = target;
			return t;
		}

		/// <summary>Moves from the current position through the waypoints at constant speed (straight segments).</summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			// pathType and pathMode are ignored in this stub, so a CatmullRom path still runs in
			// straight segments, unlike DOTween, which curves it.
			Vector3[] points = null;
			float[] lengths = null;
			float total = 0f;
			var t = DOTween.Register(new Tweener(duration, () =>
			{
				points = new Vector3[path.Length + 1];
				points[0] = target.position;
				Array.Copy(path, 0, points, 1, path.Length);
				lengths = new float[points.Length];
				total = 0f;
				for (int i = 1; i < points.Length; i++) { total += Vector3.Distance(points[i - 1], points[i]); lengths[i] = total; }
			}, f =>
			{
				if (points.Length == 1 || total <= 0f) { target.position = points[points.Length - 1]; return; }
				float d = f * total;
				int i = 1;
				while (i < points.Length - 1 && lengths[i] < d) i++;
				float seg = lengths[i] - lengths[i - 1];
				target.position = Vector3.LerpUnclamped(points[i - 1], points[i], seg > 0f ? (d - lengths[i - 1]) / seg : 1f);
			}));
			t.target = target;
			return t;
		}
	}
}
