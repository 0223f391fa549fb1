// Stand-in for Unity's 2D physics queries (Physics2D, RaycastHit2D): casts and overlaps test the live, enabled colliders.
// Shapes are simple: a CircleCollider2D is a circle, every other collider is its axis-aligned bounds. No simulation runs.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial struct RaycastHit2D
	{
		Collider2D m_Collider;

		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public Collider2D collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }

		public RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
		{
			m_Collider = collider;
			this.point = point;
			this.normal = normal;
			this.distance = distance;
		}

		/// <summary>False when nothing was hit.</summary>
		public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
	}

	public static partial class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool queriesStartInColliders { get; set; } = true;
		public static bool queriesHitTriggers { get; set; } = true;

		static Physics2D() { PlayerLoop.Resetting += () => { queriesStartInColliders = true; queriesHitTriggers = true; }; }

		// ---- rays and lines ----
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			List<RaycastHit2D> hits = Cast(origin, Vector2.zero, direction, distance, layerMask, minDepth, maxDepth);
			return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
		}
		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			return Fill(Cast(origin, Vector2.zero, direction, distance, layerMask, minDepth, maxDepth), results);
		}
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			Vector2 d = end - start;
			return Raycast(start, d, d.magnitude, layerMask, minDepth, maxDepth);
		}

		// ---- box cast (the angle is ignored) ----
		public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			// Unity turns the box by angle degrees before it sweeps it. Here the half size stays
			// axis-aligned, so a turned box is tested as its unturned outline.
			List<RaycastHit2D> hits = Cast(origin, new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f, direction, distance, layerMask, minDepth, maxDepth);
			return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
		}

		// ---- overlaps ----
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			return Overlap(point, point, radius, layerMask, minDepth, maxDepth).ToArray();
		}
		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			return Fill(Overlap(point, point, radius, layerMask, minDepth, maxDepth), results);
		}
		public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
		{
			return Fill(Overlap(Vector2.Min(pointA, pointB), Vector2.Max(pointA, pointB), 0f, layerMask, minDepth, maxDepth), results);
		}

		// ---- the shape tests ----

		/// <summary>Colliders a query can see: enabled, on an active object, in the mask and depth range.</summary>
		static List<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.isActiveAndEnabled) continue;
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.isTrigger && !queriesHitTriggers) continue;
				float z = c.transform.position.z;
				if (z < minDepth || z > maxDepth) continue;
				list.Add(c);
			}
			return list;
		}

		/// <summary>Colliders touching the area [min, max] grown by radius (a point, a box or a circle).</summary>
		static List<Collider2D> Overlap(Vector2 min, Vector2 max, float radius, int layerMask, float minDepth, float maxDepth)
		{
			List<Collider2D> result = new List<Collider2D>();
			foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
			{
				Vector2 center; float r;
				if (c.StandInCircle(out center, out r))
				{
					Vector2 closest = new Vector2(Mathf.Clamp(center.x, min.x, max.x), Mathf.Clamp(center.y, min.y, max.y));
					if ((closest - center).sqrMagnitude <= (r + radius) * (r + radius)) result.Add(c);
				}
				else
				{
					Bounds b = c.bounds;
					Vector2 bmin = b.min, bmax = b.max;
					if (radius > 0f)
					{
						// a circle query: min == max is its centre
						Vector2 q = new Vector2(Mathf.Clamp(min.x, bmin.x, bmax.x), Mathf.Clamp(min.y, bmin.y, bmax.y));
						if ((q - min).sqrMagnitude <= radius * radius) result.Add(c);
					}
					else if (bmin.x <= max.x && bmax.x >= min.x && bmin.y <= max.y && bmax.y >= min.y) result.Add(c);
				}
			}
			return result;
		}

		/// <summary>Sweeps a point or a box (half size) along a direction; hits sorted by distance.</summary>
		static List<RaycastHit2D> Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 dir = direction.normalized;
			if (dir == Vector2.zero || distance < 0f) return hits;
			foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
			{
				float t; Vector2 normal;
				Vector2 center; float r;
				bool hit;
				// A CircleCollider2D is a true circle only for rays. Under a box cast it falls
				// back to its square bounds, whose corners can be hit before the circle would be.
				// Unity sweeps the box against the real circle.
				if (c.StandInCircle(out center, out r) && half == Vector2.zero)
					hit = RayCircle(origin, dir, center, r, out t, out normal);
				else
				{
					Bounds b = c.bounds;
					hit = RayBox((Vector2)b.min - half, (Vector2)b.max + half, origin, dir, out t, out normal);
				}
				if (!hit || t > distance) continue;
				if (t == 0f && !queriesStartInColliders) continue;
				Vector2 centroid = origin + dir * t;
				Vector2 point = centroid - Vector2.Scale(normal, half);
				hits.Add(new RaycastHit2D(c, point, normal, t));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static bool RayBox(Vector2 min, Vector2 max, Vector2 o, Vector2 d, out float t, out Vector2 normal)
		{
			t = 0f;
			normal = -d;
			if (o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y) return true;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int axis = 0; axis < 2; axis++)
			{
				float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
				float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
				if (Math.Abs(da) < 1e-9f)
				{
					if (oa < lo || oa > hi) return false;
					continue;
				}
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin)
				{
					tmin = t1;
					normal = axis == 0 ? new Vector2(-Math.Sign(da), 0f) : new Vector2(0f, -Math.Sign(da));
				}
				if (t2 < tmax) tmax = t2;
			}
			if (tmin > tmax || tmin < 0f) return false;
			t = tmin;
			return true;
		}

		static bool RayCircle(Vector2 o, Vector2 d, Vector2 center, float r, out float t, out Vector2 normal)
		{
			t = 0f;
			normal = -d;
			Vector2 m = o - center;
			float c = Vector2.Dot(m, m) - r * r;
			if (c <= 0f) return true;
			float b = Vector2.Dot(m, d);
			if (b > 0f) return false;
			float disc = b * b - c;
			if (disc < 0f) return false;
			t = -b - (float)Math.Sqrt(disc);
			normal = (o + d * t - center).normalized;
			return true;
		}

		static int Fill<T>(List<T> found, T[] results)
		{
			int n = Math.Min(found.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = found[i];
			return n;
		}
	}
}
