// Stand-in for MoreMountains Tools' MMMovement: coroutines that move an object from one point to another over a duration.
using System.Collections;
using UnityEngine;

namespace MoreMountains.Tools
{
	public static class MMMovement
	{
		/// <summary>Moves the object in a straight line, at constant speed, from pointA to pointB in duration seconds (ending exactly on pointB).</summary>
		public static IEnumerator MoveFromTo(GameObject movingObject, Vector3 pointA, Vector3 pointB, float duration, float approximationDistance)
		{
			float t = 0f;
			while (movingObject != null && t < duration && Vector3.Distance(movingObject.transform.position, pointB) >= approximationDistance)
			{
				t += Time.deltaTime;
				movingObject.transform.position = Vector3.Lerp(pointA, pointB, duration > 0f ? t / duration : 1f);
				yield return null;
			}
			if (movingObject != null)
			{
				movingObject.transform.position = pointB;
			}
		}

		/// <summary>Same as MoveFromTo, easing in and out.</summary>
		public static IEnumerator MoveSmoothFromTo(GameObject movingObject, Vector3 pointA, Vector3 pointB, float duration, float approximationDistance)
		{
			float t = 0f;
			while (movingObject != null && t < duration && Vector3.Distance(movingObject.transform.position, pointB) >= approximationDistance)
			{
				t += Time.deltaTime;
				float progress = duration > 0f ? Mathf.SmoothStep(0f, 1f, t / duration) : 1f;
				movingObject.transform.position = Vector3.Lerp(pointA, pointB, progress);
				yield return null;
			}
			if (movingObject != null)
			{
				movingObject.transform.position = pointB;
			}
		}
	}
}
