// Stand-in for UnityEngine.GameObject: components, activation with OnEnable/OnDisable, tags, layers, search and messages.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		readonly List<Component> m_Components = new List<Component>();
		bool m_ActiveSelf = true;
		string m_Tag = "Untagged";

		/// <summary>Stand-in only: the scene this object (its root) lives in.</summary>
		public SceneData StandInScene;
		/// <summary>Stand-in only: the live component list (Transform first).</summary>
		public List<Component> StandInComponents { get { return m_Components; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.CreateGameObject(this, components);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Components.Count > 0 ? (Transform)m_Components[0] : null; } }
		/// <summary>
		/// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for any
		/// other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored here; Unity throws when the tag is not defined in the project's tag
		/// list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || StandInDestroyed) return false;
				var t = transform;
				var p = (object)t == null ? null : t.StandInParent;
				if ((object)p == null) return StandInScene == null || !StandInScene.IsPrefabHolder;
				return p.gameObject.activeInHierarchy;
			}
		}
		public bool isStatic { get; set; }
		public Scene scene { get { var r = transform.root.gameObject; return r.StandInScene != null && !r.StandInScene.IsPrefabHolder ? r.StandInScene.Scene : default(Scene); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || StandInDestroyed) return;
			bool before = activeInHierarchy;
			m_ActiveSelf = value;
			bool after = activeInHierarchy;
			if (before != after) Engine.HierarchyActiveChanged(this, after);
		}

		public bool CompareTag(string tag) { return m_Tag == tag; }

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }
		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

		public T GetComponent<T>() { return (T)(object)Engine.GetComponent(this, typeof(T)); }
		public Component GetComponent(string type) { return Engine.GetComponent(this, Engine.FindType(type)); }
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return (object)component != null; }
		public T[] GetComponents<T>() { return Engine.Cast<T>(Engine.GetComponents(this, typeof(T), false, false, true)); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { var a = Engine.GetComponents(this, type, true, false, includeInactive); return a.Count > 0 ? a[0] : null; }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Engine.Cast<T>(Engine.GetComponents(this, typeof(T), true, false, includeInactive)); }
		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
		public Component GetComponentInParent(Type type, bool includeInactive) { var a = Engine.GetComponents(this, type, false, true, includeInactive); return a.Count > 0 ? a[0] : null; }

		// ---- messages ----
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options); }

		// ---- search ----
		public static GameObject Find(string name) { return Engine.FindGameObject(name); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.FindGameObjectsWithTag(tag); }
	}
}
