// Stand-in for UnityEngine.Component and Behaviour: a part of a GameObject, with the GetComponent forwards.
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial class Component : Object
	{
		GameObject m_GameObject;
		/// <summary>Stand-in only: engine life-cycle state.</summary>
		public bool StandInAwoken, StandInStarted, StandInEnabledCalled;

		public Component() { m_GameObject = Engine.ConstructingFor; }

		/// <summary>Stand-in only: the owner without the null rule.</summary>
		public GameObject StandInGameObject { get { return m_GameObject; } set { m_GameObject = value; } }

		public GameObject gameObject { get { return m_GameObject; } }
		/// <summary>
		/// Gives null when the owner is unset, whereas tag, CompareTag and the GetComponent
		/// forwards would then throw NullReferenceException.
		/// </summary>
		public Transform transform { get { return (object)m_GameObject == null ? null : m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(false); }
	}

	public partial class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && !StandInDestroyed && (object)gameObject != null && gameObject.activeInHierarchy; } }
	}
}
