// Stand-in for DOTween Pro's DOTweenPath component (DG.Tweening): moves its object along its waypoints.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public class DOTweenPath : MonoBehaviour
	{
		// The path as the scene sets it.
		public float duration = 1f;
		public List<Vector3> wps = new List<Vector3>();
		public int loops = 1;
		public LoopType loopType = LoopType.Restart;

		public Tween tween;

		void CreateTween()
		{
			tween = transform.DOPath(wps.ToArray(), duration);
			tween.loops = loops;
			tween.loopType = loopType;
			tween.autoKill = false;
		}

		public void DOPlay()
		{
			if (!tween.IsActive()) CreateTween();
			tween.DoPlay();
		}

		public void DOPause()
		{
			if (tween.IsActive()) tween.DoPause();
		}

		public void DORestart()
		{
			if (!tween.IsActive()) CreateTween();
			tween.DoRestart(true);
		}
	}
}
