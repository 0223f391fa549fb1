// Stand-in for Pixelplacement Surge's Spline (the game's modified copy): straight segments through the spline's child anchors; each active follower's target is placed at its percentage on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pixelplacement
{
	public enum SplineDirection
	{
		Forward,
		Backwards
	}

	/// <summary>How a follower's MovementProgress maps to its percentage (EasingMultiplicator is the power).</summary>
	public enum EasingType
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut
	}

	[Serializable]
	public class SplineFollower
	{
		public Transform target;
		/// <summary>Where the target sits on the spline, 0..1.</summary>
		public float percentage;
		public bool IsActive = true;
		public EasingType EasingType = EasingType.Linear;
		public float EasingMultiplicator = 1f;
		/// <summary>Progress 0..1 before easing; the caller derives percentage from it.</summary>
		public float MovementProgress;
		public Vector3 PrevPosition;
		public Vector3 NewPosition;
		/// <summary>Index of the anchor the follower last passed (start of its current segment).</summary>
		public int CurrentAnchor;

		float _previousPercentage = -1f;

		public bool WasMoved { get { return percentage != _previousPercentage; } }

		public void SetPreviousPercentage(float value)
		{
			_previousPercentage = value;
		}

		/// <summary>Would measure the speed from the last step (PrevPosition → NewPosition); nothing reads it here.</summary>
		public void UpdateSpeed()
		{
		}
	}

	public class Spline : MonoBehaviour
	{
		public SplineDirection direction = SplineDirection.Forward;
		/// <summary>Closes the path (last anchor back to the first); callers also restart followers at the end.</summary>
		public bool loop;
		public SplineFollower[] followers = new SplineFollower[0];
		/// <summary>MovementProgress from which a follower counts as at the end.</summary>
		public float EndReachedPercentage = 0.99f;

		protected virtual void Update()
		{
			UpdateFollowers(false);
		}

		/// <summary>Places every active follower's target now, moved or not.</summary>
		public virtual void Refresh()
		{
			UpdateFollowers(true);
		}

		public virtual void SetActive(bool active)
		{
			foreach (SplineFollower follower in followers)
			{
				if (follower != null)
				{
					follower.IsActive = active;
				}
			}
		}

		/// <summary>True when every follower's MovementProgress has reached EndReachedPercentage.</summary>
		public virtual bool IsEndReached()
		{
			bool any = false;
			foreach (SplineFollower follower in followers)
			{
				if (follower == null)
				{
					continue;
				}
				any = true;
				if (follower.MovementProgress < EndReachedPercentage)
				{
					return false;
				}
			}
			return any;
		}

		/// <summary>
		/// Puts the follower back at the start (progress and percentage 0). deactivate switches it off;
		/// placeTarget moves its target to the start at once.
		/// </summary>
		public virtual void ResetFollower(int index = 0, bool deactivate = false, bool placeTarget = false)
		{
			if (index < 0 || index >= followers.Length || followers[index] == null)
			{
				return;
			}
			SplineFollower follower = followers[index];
			follower.MovementProgress = 0f;
			follower.percentage = 0f;
			follower.CurrentAnchor = 0;
			follower.SetPreviousPercentage(-1f);
			if (deactivate)
			{
				follower.IsActive = false;
			}
			if (placeTarget && follower.target != null)
			{
				Vector3 start = GetPosition(0f);
				follower.target.position = start;
				follower.PrevPosition = start;
				follower.NewPosition = start;
				follower.SetPreviousPercentage(0f);
			}
		}

		/// <summary>The point at percentage (0..1) of the path's length; Backwards runs from the end.</summary>
		public virtual Vector3 GetPosition(float percentage)
		{
			int anchor;
			return Locate(percentage, out anchor);
		}

		/// <summary>The point at percentage and the index of the anchor starting its segment (in travel order).</summary>
		protected virtual Vector3 Locate(float percentage, out int anchor)
		{
			anchor = 0;
			List<Vector3> points = GetPoints();
			if (points.Count == 0)
			{
				return transform.position;
			}
			if (points.Count == 1)
			{
				return points[0];
			}
			percentage = Mathf.Clamp01(percentage);
			bool backwards = direction == SplineDirection.Backwards;
			if (backwards)
			{
				percentage = 1f - percentage;
			}
			int last = points.Count - 1;
			float total = 0f;
			for (int i = 1; i < points.Count; i++)
			{
				total += Vector3.Distance(points[i - 1], points[i]);
			}
			if (total <= 0f)
			{
				return points[0];
			}
			float distance = percentage * total;
			for (int i = 1; i < points.Count; i++)
			{
				float segment = Vector3.Distance(points[i - 1], points[i]);
				if (distance <= segment || i == last)
				{
					anchor = backwards ? last - i : i - 1;
					return Vector3.Lerp(points[i - 1], points[i], segment > 0f ? Mathf.Clamp01(distance / segment) : 1f);
				}
				distance -= segment;
			}
			return points[last];
		}

		protected virtual void UpdateFollowers(bool force)
		{
			foreach (SplineFollower follower in followers)
			{
				if (follower == null || !follower.IsActive || follower.target == null)
				{
					continue;
				}
				if (!force && !follower.WasMoved)
				{
					continue;
				}
				int anchor;
				Vector3 position = Locate(follower.percentage, out anchor);
				follower.CurrentAnchor = anchor;
				follower.PrevPosition = follower.target.position;
				follower.target.position = position;
				follower.NewPosition = position;
				follower.SetPreviousPercentage(follower.percentage);
			}
		}

		/// <summary>The anchors are the spline's active direct children, in order.</summary>
		protected virtual List<Vector3> GetPoints()
		{
			List<Vector3> points = new List<Vector3>();
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				if (child.gameObject.activeSelf)
				{
					points.Add(child.position);
				}
			}
			if (loop && points.Count > 1)
			{
				points.Add(points[0]);
			}
			return points;
		}
	}
}
