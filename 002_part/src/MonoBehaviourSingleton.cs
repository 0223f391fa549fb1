using UnityEngine;

/// <summary>
/// One instance per type, living in the scene it was placed in. Instance is the first one that
/// woke, or the one found in the scene before that; it is null when none exists. A later duplicate
/// removes itself.
/// </summary>
public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_Instance;

	public static T Instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = FindObjectOfType<T>();
			}
			return s_Instance;
		}
	}

	protected virtual void Awake()
	{
		if( s_Instance == null )
		{
			s_Instance = this as T;
		}
		if( s_Instance != this )
		{
			Debug.LogWarning( "[" + typeof( T ).Name + "] A second instance was found on " + name + "; it is destroyed." );
			Destroy( this );
		}
	}
}
