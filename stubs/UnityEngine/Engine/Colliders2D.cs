// Stand-in for Unity's 2D colliders and collision data: they keep their shape and give world bounds from the Transform.
using System;

namespace UnityEngine
{
	public partial class Collider2D : Behaviour
	{
		Vector2 m_Offset;
		bool m_IsTrigger;

		public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		/// <summary>World-space axis-aligned bounds (z = 0 thickness at the object's depth).</summary>
		public Bounds bounds
		{
			get
			{
				Vector2 min, max;
				if (!StandInLocalBox(out min, out max)) return new Bounds(transform.position, Vector3.zero);
				Transform t = transform;
				Vector3 a = t.TransformPoint(min), b = t.TransformPoint(max);
				Vector3 c = t.TransformPoint(new Vector3(min.x, max.y)), d = t.TransformPoint(new Vector3(max.x, min.y));
				Vector3 lo = Vector3.Min(Vector3.Min(a, b), Vector3.Min(c, d)), hi = Vector3.Max(Vector3.Max(a, b), Vector3.Max(c, d));
				float z = t.position.z;
				Bounds result = new Bounds();
				result.SetMinMax(new Vector3(lo.x, lo.y, z), new Vector3(hi.x, hi.y, z));
				return result;
			}
		}

		/// <summary>Stand-in only: the shape's box in local space (offset included); false when the shape is empty.</summary>
		public virtual bool StandInLocalBox(out Vector2 min, out Vector2 max) { min = m_Offset; max = m_Offset; return true; }
		/// <summary>Stand-in only: true for a circle shape, with its world centre and radius.</summary>
		public virtual bool StandInCircle(out Vector2 center, out float radius) { center = Vector2.zero; radius = 0f; return false; }

		public bool OverlapPoint(Vector2 point)
		{
			Vector2 center; float r;
			if (StandInCircle(out center, out r)) return (point - center).sqrMagnitude <= r * r;
			Bounds b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}
	}

	public partial class BoxCollider2D : Collider2D
	{
		Vector2 m_Size = new Vector2(1f, 1f);

		public Vector2 size { get { return m_Size; } set { m_Size = value; } }

		public override bool StandInLocalBox(out Vector2 min, out Vector2 max)
		{
			Vector2 h = new Vector2(Math.Abs(m_Size.x), Math.Abs(m_Size.y)) * 0.5f;
			min = offset - h;
			max = offset + h;
			return true;
		}
	}

	public partial class CircleCollider2D : Collider2D
	{
		float m_Radius = 0.5f;

		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		public override bool StandInLocalBox(out Vector2 min, out Vector2 max)
		{
			min = offset - new Vector2(m_Radius, m_Radius);
			max = offset + new Vector2(m_Radius, m_Radius);
			return true;
		}
		public override bool StandInCircle(out Vector2 center, out float radius)
		{
			Vector3 s = transform.lossyScale;
			center = transform.TransformPoint(offset);
			radius = m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			return true;
		}
	}

	public partial class PolygonCollider2D : Collider2D
	{
		Vector2[] m_Points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		/// <summary>The outline's points, in local space.</summary>
		public Vector2[] points
		{
			get { return (Vector2[])m_Points.Clone(); }
			set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public override bool StandInLocalBox(out Vector2 min, out Vector2 max)
		{
			return PointsBox(m_Points, offset, out min, out max);
		}

		/// <summary>Stand-in only: the box around points moved by offset; false when there are none.</summary>
		public static bool PointsBox(Vector2[] points, Vector2 offset, out Vector2 min, out Vector2 max)
		{
			min = new Vector2(float.MaxValue, float.MaxValue);
			max = new Vector2(float.MinValue, float.MinValue);
			foreach (Vector2 p in points) { min = Vector2.Min(min, p + offset); max = Vector2.Max(max, p + offset); }
			return points.Length > 0;
		}
	}

	public partial class EdgeCollider2D : Collider2D
	{
		Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		/// <summary>The edge's points, in local space (at least two, as in Unity).</summary>
		public Vector2[] points
		{
			get { return (Vector2[])m_Points.Clone(); }
			set { m_Points = value == null || value.Length < 2 ? new[] { Vector2.zero, Vector2.zero } : (Vector2[])value.Clone(); }
		}

		public override bool StandInLocalBox(out Vector2 min, out Vector2 max)
		{
			return PolygonCollider2D.PointsBox(m_Points, offset, out min, out max);
		}
	}

	/// <summary>What OnCollisionEnter2D receives (nothing raises it here by itself).</summary>
	public partial class Collision2D
	{
		public Collider2D collider { get; set; }
	}
}
