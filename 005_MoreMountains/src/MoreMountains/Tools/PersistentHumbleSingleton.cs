using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>
	/// A persistent Humble singleton, usable in the UI to use buttons to spawn new instances of a prefab
	/// </summary>
	public class PersistentHumbleSingleton<T> : MonoBehaviour where T : Component
	{
		/// <summary>
		/// Singleton design pattern
		/// </summary>
		/// <value>The instance.</value>
		protected static T _instance;
		public float InitializationTime;
		/// <summary>
		/// Never returns null: if no instance exists in the scene, a hidden object that survives
		/// scene loads is created to hold one.
		/// </summary>
		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
					if (_instance == null)
					{
						GameObject obj = new GameObject{ hideFlags = HideFlags.HideAndDontSave };
						_instance = obj.AddComponent<T>();
					}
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
            // The timestamp is compared between copies below, so it must be set before the
            // duplicate scan.
            InitializationTime = Time.time;
			DontDestroyOnLoad (this.gameObject);
            T[] tGetInstances = FindObjectsOfType<T>();
            foreach (T tInstance in tGetInstances)
            {
                // Every copy awakened earlier than this one is destroyed, so the most recently
                // awakened copy is the one that persists.
                if(!tInstance.Equals(this))
                {
                    // T is only constrained to Component, so the cast goes through object to reach
                    // the MonoBehaviour.
                    MonoBehaviour mInstance = (MonoBehaviour)(object)tInstance;
                    if (mInstance.GetComponent<PersistentHumbleSingleton<T>>().InitializationTime < InitializationTime)
                    {
                        Destroy(mInstance.gameObject);
                    }
                }
            }
            if (_instance == null)
            {
                _instance = this as T;
            }
        }
	}
}
