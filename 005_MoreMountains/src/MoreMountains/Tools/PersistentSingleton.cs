using UnityEngine;

namespace MoreMountains.Tools
{	
	/// <summary>
	/// A persistent version of the singleton class, extend this if you need 
	/// your singleton to be initialized at awake but want it to persist across different levels.
	/// </summary>
	public class PersistentSingleton<T> : MonoBehaviour where T : Component
	{
		/// <summary>
		/// Singleton design pattern
		/// </summary>
		/// <value>The instance.</value>
		protected static T _instance;
		protected bool _enabled ;
		/// <summary>
		/// Returns null until an instance exists in the scene; this getter never creates one.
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
 
				// The first copy to awake claims the slot and survives scene loads; any later copy
				// destroys its whole GameObject, not just this component.
				if (_instance == null || _instance == this)
				{
					_instance = this as T;
					DontDestroyOnLoad (transform.gameObject);
					_enabled = true;
				}
				else
				{
					if (this != _instance)
					{
						Destroy (this.gameObject);
					}
				}
		
		}
	}
}
