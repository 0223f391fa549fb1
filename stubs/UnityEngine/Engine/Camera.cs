// Stand-in for UnityEngine.Camera, Light and Gizmos: cameras keep their settings and map points orthographically; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		/// <summary>The enabled cameras on active objects.</summary>
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.isActiveAndEnabled) list.Add(c);
				return list.ToArray();
			}
		}

		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public RenderTexture targetTexture { get; set; }
		/// <summary>Normalised viewport rectangle on the screen (or target texture).</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public int pixelWidth { get { return (int)(TargetWidth * rect.width); } }
		public int pixelHeight { get { return (int)(TargetHeight * rect.height); } }
		public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		// Orthographic mapping around the camera position (rotation ignored); z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			return new Vector3((position.x - cam.x) / (2f * halfW) + 0.5f, (position.y - cam.y) / (2f * halfH) + 0.5f, position.z - cam.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			return new Vector3(cam.x + (position.x - 0.5f) * 2f * halfW, cam.y + (position.y - 0.5f) * 2f * halfH, cam.z + position.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3((rect.x + position.x * rect.width) * TargetWidth, (rect.y + position.y * rect.height) * TargetHeight, position.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			float w = pixelWidth, h = pixelHeight;
			return new Vector3(w > 0f ? (position.x - rect.x * TargetWidth) / w : 0f, h > 0f ? (position.y - rect.y * TargetHeight) / h : 0f, position.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
	}

	public partial class Light : Behaviour { }

	/// <summary>Editor gizmos: nothing is drawn.</summary>
	public static partial class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}
}
