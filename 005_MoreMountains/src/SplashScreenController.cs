/*
 * Coroutine that plays splash scenes one after another and then opens the first game scene. Each
 * splash scene is loaded additively through Addressables, held for its TimeLength, and unloaded
 * when the next one loads. SplashScreenOpen is true from the start of the sequence until the last
 * splash scene has been unloaded. The caller must start the sequence with StartCoroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

public class SplashScreenController : MonoBehaviour
{
	[SerializeField] private SplashScreenStruct[] _splashScreenScenes;
	[SerializeField] private SplashScreenStruct[] _asianOnlySplashScreenScenes;
	[SerializeField] private string               _firstSceneAfeterSplashScreen;
	
	public static bool SplashScreenOpen { get; private set; }
    public IEnumerator StartSplashScreensSequence()
    {
	    SplashScreenOpen = true;
	    // A default handle is invalid, so the first pass skips the unload. With an empty array,
	    // the sequence goes straight to the first scene.
	    AsyncOperationHandle<SceneInstance> _Scene = new AsyncOperationHandle<SceneInstance>();
	    for (var i = 0; i <= _splashScreenScenes.Length - 1; i++)
	    {
			if (_Scene.IsValid())
			{
				// This unload is not awaited. It runs while the next splash scene loads.
				Addressables.UnloadSceneAsync(_Scene, true);
			}

			_Scene = Addressables.LoadSceneAsync(_splashScreenScenes[i].scene.ScenePath, LoadSceneMode.Additive, priority: 100);
			while(!_Scene.IsDone)
			{
				yield return null;
			}
			
			yield return new WaitForSeconds(_splashScreenScenes[i].TimeLength); 
	    }
	    
	    if(_Scene.IsValid()) 
	    {
		    var asyncScene = Addressables.UnloadSceneAsync(_Scene);
	    
		    while(!asyncScene.IsDone)
		    {
			    yield return null;
		    }
	    }
	    
	    SplashScreenOpen = false;
	    
	    // Single mode replaces every loaded scene with the first game scene.
	    _Scene = Addressables.LoadSceneAsync(_firstSceneAfeterSplashScreen, LoadSceneMode.Single, priority: 100);
	    while (!_Scene.IsDone)
	    {
		    yield return null;
	    }
	}
    
    [System.Serializable]
    public struct SplashScreenStruct
    {
	    public SceneReference scene;
	    public float TimeLength;
    }
}
