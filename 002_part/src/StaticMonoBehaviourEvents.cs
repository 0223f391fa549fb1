/*
 * Turns Unity's per-object callbacks into C# events that any code can subscribe to. Update, quit,
 * pause and focus callbacks are forwarded to their matching events, and Awake hooks
 * SceneManager.sceneLoaded so that scene loads raise MonoOnLevelWasLoaded with the scene's build
 * index. Each private raiser invokes its event only when it has subscribers.
 */
using UnityEngine;

public class StaticMonoBehaviourEvents : MonoBehaviourSingletonPersistent< StaticMonoBehaviourEvents >
{
	/// <summary>
	/// Becomes true on quit and is never reset in this class.
	/// </summary>
	public static bool m_IsApplicationQuitting;

	public event System.Action MonoUpdate;
	public event System.Action MonoOnApplicationQuit;
	public event System.Action< int > MonoOnLevelWasLoaded;
	public event System.Action< bool > MonoOnApplicationPause;
	public event System.Action< bool > MonoOnApplicationFocus;

	void Update()
	{
		UpdateEvent();
	}
	
	void OnApplicationQuit()
	{
		// Set before the quit event fires, so quit subscribers already read it as true.
		m_IsApplicationQuitting = true;
		
		OnApplicationQuitEvent();
	}
	
	void OnApplicationPause( bool a_Paused )
	{
		OnApplicationPauseEvent( a_Paused );
	}

	void OnApplicationFocus( bool a_Focused )
	{
		OnApplicationFocusEvent( a_Focused );
	}

	protected override void Awake()
	{
		base.Awake();

		//To move from OnLevelWasLoaded, listen to the scene callback
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += UnityEngine_SceneManagement_SceneManager_sceneLoaded;
	}

	void UnityEngine_SceneManagement_SceneManager_sceneLoaded( UnityEngine.SceneManagement.Scene a_Scene, UnityEngine.SceneManagement.LoadSceneMode a_LoadSceneMode )
	{
		//Only single scene loads count, as with OnLevelWasLoaded before
		if( a_LoadSceneMode == UnityEngine.SceneManagement.LoadSceneMode.Single )
		{
			OnLevelWasLoadedEvent( a_Scene.buildIndex );
		}
	}

	void UpdateEvent()
	{
		// An event with no subscribers is null, and invoking it would throw.
		if( null != MonoUpdate )
		{
			MonoUpdate.Invoke();
		}
	}

	void OnApplicationQuitEvent()
	{
		if( null != MonoOnApplicationQuit )
		{
			MonoOnApplicationQuit.Invoke();
		}
	}

	void OnLevelWasLoadedEvent( int a_Level )
	{
		if( null != MonoOnLevelWasLoaded )
		{
			MonoOnLevelWasLoaded.Invoke( a_Level );
		}
	}

	void OnApplicationPauseEvent( bool a_Paused )
	{
		if( null != MonoOnApplicationPause )
		{
			MonoOnApplicationPause.Invoke( a_Paused );
		}
	}

	void OnApplicationFocusEvent( bool a_Focused )
	{
		if( null != MonoOnApplicationFocus )
		{
			MonoOnApplicationFocus.Invoke( a_Focused );
		}
	}
}
