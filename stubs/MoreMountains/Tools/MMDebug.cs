// Stand-in for MoreMountains Tools' MMDebug: the raycast helper casts for real (Physics2D); the drawing helpers forward to Debug/Gizmos drawing, which shows nothing here.
using UnityEngine;

namespace MoreMountains.Tools
{
	public static class MMDebug
	{
		/// <summary>Casts a 2D ray (drawing it when asked) and returns the hit.</summary>
		public static RaycastHit2D RayCast(Vector2 rayOriginPoint, Vector2 rayDirection, float rayDistance, LayerMask mask, Color color, bool drawGizmo = false)
		{
			if (drawGizmo)
			{
				Debug.DrawRay(rayOriginPoint, rayDirection * rayDistance, color);
			}
			return Physics2D.Raycast(rayOriginPoint, rayDirection, rayDistance, mask);
		}

		public static void DebugDrawArrow(Vector3 origin, Vector3 direction, Color color, float arrowHeadLength = 0.2f, float arrowHeadAngle = 35f)
		{
			Debug.DrawRay(origin, direction, color);
		}

		public static void DrawGizmoArrow(Vector3 origin, Vector3 direction, Color color, float arrowHeadLength = 3f, float arrowHeadAngle = 25f)
		{
			Gizmos.color = color;
			Gizmos.DrawRay(origin, direction);
		}

		public static void DrawPoint(Vector3 position, Color color, float size)
		{
			Debug.DrawLine(position + Vector3.up * size, position + Vector3.down * size, color);
			Debug.DrawLine(position + Vector3.left * size, position + Vector3.right * size, color);
		}

		public static void DrawRectangle(Vector3 center, Color color, Vector2 size)
		{
			Vector3 halfX = new Vector3(size.x / 2f, 0f, 0f);
			Vector3 halfY = new Vector3(0f, size.y / 2f, 0f);
			Debug.DrawLine(center - halfX + halfY, center + halfX + halfY, color);
			Debug.DrawLine(center + halfX + halfY, center + halfX - halfY, color);
			Debug.DrawLine(center + halfX - halfY, center - halfX - halfY, color);
			Debug.DrawLine(center - halfX - halfY, center - halfX + halfY, color);
		}
	}
}
