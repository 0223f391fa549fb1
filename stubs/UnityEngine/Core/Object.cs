// Stand-in for UnityEngine.Object: Unity's null rule, names, Instantiate/Destroy and object search over live objects.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial class Object
	{
		static int s_NextInstanceID;
		int m_InstanceID;
		string m_Name = "";
		bool m_Destroyed;

		/// <summary>
		/// IDs here count up from 1 for every object; in Unity, objects created at runtime get
		/// negative IDs.
		/// </summary>
		public Object() { m_InstanceID = ++s_NextInstanceID; }

		/// <summary>Stand-in only: true once the object has been destroyed.</summary>
		public bool StandInDestroyed { get { return m_Destroyed; } }
		/// <summary>Stand-in only: called by the engine when the object is destroyed.</summary>
		public void StandInMarkDestroyed() { m_Destroyed = true; }

		public string name
		{
			get { var c = this as Component; return c != null && (object)c.StandInGameObject != null ? c.StandInGameObject.name : m_Name; }
			set { var c = this as Component; if (c != null && (object)c.StandInGameObject != null) c.StandInGameObject.name = value; else m_Name = value ?? ""; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return m_InstanceID; }

		public override int GetHashCode() { return m_InstanceID; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return CompareBaseObjects(this, other as Object);
		}

		public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		static bool IsNativeNull(Object o) { return (object)o == null || o.m_Destroyed; }

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool an = IsNativeNull(a), bn = IsNativeNull(b);
			if (an && bn) return true;
			if (an || bn) return false;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return !IsNativeNull(exists); }

		// ---- Instantiate ----
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Instantiate(original, null, true, position, rotation); }

		// ---- Destroy ----
		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) { SceneManagement.SceneManager.StandInDontDestroyOnLoad(target); }

		// ---- Find ----
		public static T FindObjectOfType<T>() where T : Object { return (T)Engine.FindObjectOfType(typeof(T), false); }
		public static Object FindObjectOfType(Type type) { return Engine.FindObjectOfType(type, false); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjectsOfType<T>(false); }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjectsOfType(type, false); }
	}
}
