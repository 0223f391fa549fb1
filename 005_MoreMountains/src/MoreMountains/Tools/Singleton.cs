using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>
	/// Inherit from this class if you need initialization at Awake.
	/// Make sure to call base.Awake() in override if you need awake.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : Component
	{
		/// <summary>
		/// Singleton design pattern
		/// </summary>
		/// <value>The instance.</value>
		protected static T _instance;
		/// <summary>
		/// Falls back to a scene search when accessed before any Awake has run.
		/// </summary>
		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
				}
				return _instance;
			}
		}

		/// <summary>
		/// On awake, we initialize our instance. Make sure to call base.Awake() in override if you need awake.
		/// </summary>
		protected virtual void Awake()
		{
			if (!Application.isPlaying)
			{
				return;
			}
			// Overwritten unconditionally, so with several copies the last one to awake wins;
			// duplicates are neither destroyed nor kept across scenes.
			_instance = this as T;
		}
	}
}
