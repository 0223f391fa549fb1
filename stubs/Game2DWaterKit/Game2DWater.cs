// Stand-in for Game 2D Water Kit (Game2DWaterKit): water objects keep their size; AnimateWaterSize changes it linearly over the duration on the frame loop (scaled by Game2DWaterKitObject.TimeScale).
using System.Collections;
using UnityEngine;
using Game2DWaterKit.Animation;
using Game2DWaterKit.Main;

namespace Game2DWaterKit
{
	public abstract class Game2DWaterKitObject : MonoBehaviour
	{
		/// <summary>Time scale of every water animation (0 freezes them).</summary>
		public static float TimeScale = 1f;
	}

	public class Game2DWater : Game2DWaterKitObject
	{
		WaterMainModule _mainModule;
		WaterAnimationModule _animationModule;

		// A copy made by Instantiate gets its own modules (the main one starting from the original's size).
		public WaterMainModule MainModule
		{
			get
			{
				if (_mainModule == null || _mainModule.Water != this)
				{
					_mainModule = new WaterMainModule(this, _mainModule != null ? _mainModule.WaterSize : Vector2.one);
				}
				return _mainModule;
			}
		}

		public WaterAnimationModule AnimationModule
		{
			get
			{
				if (_animationModule == null || _animationModule.Water != this)
				{
					_animationModule = new WaterAnimationModule(this);
				}
				return _animationModule;
			}
		}
	}

	public class Game2DWaterfall : Game2DWaterKitObject
	{
	}
}

namespace Game2DWaterKit.Main
{
	public class WaterMainModule
	{
		public Game2DWater Water { get; private set; }
		public Vector2 WaterSize;

		public WaterMainModule(Game2DWater water, Vector2 waterSize)
		{
			Water = water;
			WaterSize = waterSize;
		}
	}
}

namespace Game2DWaterKit.Animation
{
	[System.Flags]
	public enum WaterAnimationConstraint
	{
		None = 0,
		Top = 1,
		Bottom = 2,
		Left = 4,
		Right = 8
	}

	public enum WaterAnimationWrapMode
	{
		Once,
		Loop,
		PingPong
	}

	public class WaterAnimationModule
	{
		readonly Game2DWater _water;
		Coroutine _routine;

		public Game2DWater Water { get { return _water; } }

		public WaterAnimationModule(Game2DWater water) { _water = water; }

		/// <summary>
		/// Changes MainModule.WaterSize to targetSize over duration seconds. Once stops there; Loop starts over
		/// from the initial size; PingPong goes back and forth. The constraint (which edge stays put) is kept only.
		/// </summary>
		public void AnimateWaterSize(Vector2 targetSize, float duration, WaterAnimationConstraint constraint, WaterAnimationWrapMode wrapMode = WaterAnimationWrapMode.Once)
		{
			StopAnimation();
			if (duration <= 0f || !_water.isActiveAndEnabled)
			{
				_water.MainModule.WaterSize = targetSize;
				return;
			}
			_routine = _water.StartCoroutine(Animate(_water.MainModule.WaterSize, targetSize, duration, wrapMode));
		}

		public void StopAnimation()
		{
			if (_routine != null)
			{
				_water.StopCoroutine(_routine);
				_routine = null;
			}
		}

		IEnumerator Animate(Vector2 from, Vector2 to, float duration, WaterAnimationWrapMode wrapMode)
		{
			float t = 0f;
			bool forward = true;
			while (true)
			{
				t += Time.deltaTime * Game2DWaterKitObject.TimeScale;
				float p = Mathf.Clamp01(t / duration);
				_water.MainModule.WaterSize = Vector2.Lerp(from, to, forward ? p : 1f - p);
				if (t >= duration)
				{
					if (wrapMode == WaterAnimationWrapMode.Once)
					{
						break;
					}
					t = 0f;
					if (wrapMode == WaterAnimationWrapMode.PingPong)
					{
						forward = !forward;
					}
				}
				yield return null;
			}
			_routine = null;
		}
	}
}
