using UnityEngine;

/// <summary>
/// A MonoBehaviourSingleton that survives scene loads: the instance's GameObject is kept with
/// DontDestroyOnLoad.
/// </summary>
public abstract class MonoBehaviourSingletonPersistent<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour
{
	protected override void Awake()
	{
		base.Awake();
		if( Instance == this )
		{
			DontDestroyOnLoad( gameObject );
		}
	}
}
