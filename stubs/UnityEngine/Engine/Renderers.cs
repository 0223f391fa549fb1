// Stand-in for Unity's renderers, materials, shaders, meshes and sorting layers: they keep what is set; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>A sorting layer of the fixed table (the names the code uses), in draw order.</summary>
	public partial struct SortingLayer
	{
		static readonly string[] s_Names = { "Background", "Default", "Player", "PlayerOnPlatform", "Foreground" };
		static readonly int[] s_Ids = { 1, 0, 2, 3, 4 };

		/// <summary>The layer's id, or 0 (Default) for an unknown name, as in Unity.</summary>
		public static int NameToID(string name) { int i = Array.IndexOf(s_Names, name); return i < 0 ? 0 : s_Ids[i]; }
		public static string IDToName(int id) { int i = Array.IndexOf(s_Ids, id); return i < 0 ? "" : s_Names[i]; }
	}

	public partial class Shader : Object
	{
		static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

		public static int globalMaximumLOD { get; set; } = int.MaxValue;

		static Shader() { PlayerLoop.Resetting += () => globalMaximumLOD = int.MaxValue; }

		/// <summary>The same id for the same name, a new id for each new name.</summary>
		public static int PropertyToID(string name)
		{
			lock (s_PropertyIds)
			{
				int id;
				if (!s_PropertyIds.TryGetValue(name, out id)) { id = s_PropertyIds.Count + 1; s_PropertyIds.Add(name, id); }
				return id;
			}
		}
	}

	public partial class Material : Object
	{
		readonly Dictionary<int, object> m_Properties = new Dictionary<int, object>();
		readonly Shader m_Shader;

		public Material(Shader shader) { m_Shader = shader; }
		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			name = source.name;
			foreach (KeyValuePair<int, object> p in source.m_Properties) m_Properties[p.Key] = p.Value;
		}

		public Color color { get { return Get(Shader.PropertyToID("_Color"), Color.white); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return Get(Shader.PropertyToID("_MainTex_Offset"), Vector2.zero); } set { m_Properties[Shader.PropertyToID("_MainTex_Offset")] = value; } }
		public Vector2 mainTextureScale { get { return Get(Shader.PropertyToID("_MainTex_Scale"), Vector2.one); } set { m_Properties[Shader.PropertyToID("_MainTex_Scale")] = value; } }

		public void SetFloat(string name, float value) { m_Properties[Shader.PropertyToID(name)] = value; }
		public void SetFloat(int nameID, float value) { m_Properties[nameID] = value; }
		public float GetFloat(string name) { return Get(Shader.PropertyToID(name), 0f); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public void SetColor(string name, Color value) { m_Properties[Shader.PropertyToID(name)] = value; }

		T Get<T>(int nameID, T fallback)
		{
			object v;
			return m_Properties.TryGetValue(nameID, out v) && v is T t ? t : fallback;
		}
	}

	/// <summary>Base of the renderers: enabled flag, materials (an instance is made on first use of material), sorting.</summary>
	public partial class Renderer : Component
	{
		Material m_SharedMaterial;
		bool m_Instanced;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }

		public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; m_Instanced = false; } }
		/// <summary>This renderer's own copy of its material (made on first use, as Unity does).</summary>
		public Material material
		{
			get
			{
				if (!m_Instanced && m_SharedMaterial != null)
					m_SharedMaterial = new Material(m_SharedMaterial) { name = m_SharedMaterial.name + " (Instance)" };
				m_Instanced = true;
				return m_SharedMaterial;
			}
			set { m_SharedMaterial = value; m_Instanced = true; }
		}

		/// <summary>World bounds: a point at the object's position unless the renderer knows its size.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public partial class SpriteRenderer : Renderer
	{
		Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; if (value != null) size = value.bounds.size; } }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		/// <summary>The drawn size (set to the sprite's size when a sprite is set).</summary>
		public Vector2 size { get; set; }

		public override Bounds bounds
		{
			get
			{
				if (m_Sprite == null) return base.bounds;
				Bounds local = m_Sprite.bounds;
				local.size = new Vector3(size.x, size.y, 0f);
				Vector3 lo = local.min, hi = local.max;
				Vector3 a = transform.TransformPoint(lo), b = transform.TransformPoint(hi);
				Vector3 c = transform.TransformPoint(new Vector3(lo.x, hi.y)), d = transform.TransformPoint(new Vector3(hi.x, lo.y));
				Bounds result = new Bounds();
				result.SetMinMax(Vector3.Min(Vector3.Min(a, b), Vector3.Min(c, d)), Vector3.Max(Vector3.Max(a, b), Vector3.Max(c, d)));
				return result;
			}
		}
	}

	public partial class MeshRenderer : Renderer { }

	public partial class MeshFilter : Component
	{
		Mesh m_Mesh;

		/// <summary>The filter's mesh (an empty mesh is made on first use when none is set).</summary>
		public Mesh mesh
		{
			get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; }
			set { m_Mesh = value; }
		}
	}

	public partial class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			normals = new Vector3[0];
		}
	}

	public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }

	public partial class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
		}
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public void SetPositions(Vector3[] positions)
		{
			int n = Math.Min(positions.Length, m_Positions.Length);
			Array.Copy(positions, m_Positions, n);
		}

		public float startWidth { get { return widthCurve.Evaluate(0f); } set { SetWidth(value, endWidth); } }
		public float endWidth { get { return widthCurve.Evaluate(1f); } set { SetWidth(startWidth, value); } }
		public AnimationCurve widthCurve { get; set; } = AnimationCurve.Linear(0f, 1f, 1f, 1f);
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public LineTextureMode textureMode { get; set; }
		public bool useWorldSpace { get; set; } = true;

		void SetWidth(float start, float end) { widthCurve = AnimationCurve.Linear(0f, start, 1f, end); }
	}

	public partial class TrailRenderer : Renderer
	{
		public bool emitting { get; set; } = true;
	}
}
