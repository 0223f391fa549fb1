using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Add this class to the loading screen scene. It loads the requested scene additively, then unloads the loading screen
	/// </summary>
	public class LoadingSceneManager : MoreMountains.Tools.Singleton<LoadingSceneManager>
	{
	        
		/// <summary>
		/// Timing values, in seconds except ProgressBarSpeed, which is fill per second.
		/// </summary>
		[Header("Time")] 
		/// the duration of the fade to black at the start of the scene 
		public float StartFadeDuration = 0.2f;
		/// the speed at which the progress bar fills
		public float ProgressBarSpeed = 2f;
		/// the duration of the fade to black at the end of the scene
		public float ExitFadeDuration = 0.2f;
		/// the delay before the load complete animation begin
		public float LoadCompleteDelay = 0.5f;

		[Header("GameObjects")]
		/// the text object used to show progress
		public Text LoadingText;
		/// The Visual game object that will fill as it loads
		public CanvasGroup LoadingProgressBar; 
		public CanvasGroup LoadingAnimation;
		public CanvasGroup LoadingCompleteAnimation;

		[Header("References")] 
		[SerializeField]
		private AssignCanvasCamera _assignCanvasCamera;
		[Header("Binding")] 
		/// the name of the loading screen scene
		public static string LoadingScreenSceneName = "LoadingScreen";
	        
		/// the handle of the destination scene load
		protected AsyncOperationHandle<SceneInstance> _asyncOperation;
		/// <summary>
		/// Progress bar fill level that Update eases toward, from 0 to 1.
		/// </summary>
		protected float _fillTarget;
		/// <summary>
		/// Static so the value survives the scene change; the new loading screen instance reads it
		/// in Start.
		/// </summary>
		protected static string _sceneToLoad = "";
		protected static bool _loadAdditiveScene = false;
		protected string _loadingTextValue;
		protected float _fadeDuration = 0.5f;
		/// <summary>
		/// Static because the loading screen instance that unloads this scene is not the one that
		/// started loading it.
		/// </summary>
		private static AsyncOperationHandle<SceneInstance> _loadingScreenHandle;
		
	        
		/// <summary>
		/// Loads the destination scene
		/// </summary>
		/// <param name="sceneToLoad">Scene to load.</param>
		public static void LoadScene(string sceneToLoad, bool loadAdditiveScene)
		{
			_loadAdditiveScene = loadAdditiveScene;
			LoadScene(sceneToLoad);
		}

		/// <summary>
		/// Loads the destination scene
		/// </summary>
		/// <param name="sceneToLoad">Scene to load.</param>
		public static void LoadScene(string sceneToLoad)
		{
			// Must be stored before the loading screen scene loads, since its Start reads this
			// value.
			_sceneToLoad = sceneToLoad;
			GameManager.Instance.ResetTimeScale();
			// we set the background loading priority to high
			Application.backgroundLoadingPriority = ThreadPriority.High;

			if (LoadingScreenSceneName != null)
			{
				// Default single mode replaces every open scene with the loading screen.
				_loadingScreenHandle = Addressables.LoadSceneAsync(LoadingScreenSceneName);
			}
		}

		protected virtual void Start()
		{
			// we store the initial loading text
			_loadingTextValue = LoadingText.text;
			// Empty means the loading screen was opened without a destination, so nothing is
			// loaded.
			if (_sceneToLoad!="")
			{
				StartCoroutine(LoadAsynchronously ());
			}
		}

		protected virtual void Update()
		{
			// Moves at most deltaTime * ProgressBarSpeed per frame; at speed 2 and 60 fps that is
			// about 0.033, so empty to full in half a second.
			LoadingProgressBar.GetComponent<Image>().fillAmount = MMMaths.Approach(LoadingProgressBar.GetComponent<Image>().fillAmount, _fillTarget, Time.deltaTime * ProgressBarSpeed);
		}


		/// <summary>
		/// Coroutine used for loading the destination scene
		/// </summary>
		/// <returns>The asynchronously.</returns>
		protected virtual IEnumerator LoadAsynchronously()
		{
			LoadingSetup();

			// Additive, so the loading screen stays on screen until the destination is ready.
			_asyncOperation = Addressables.LoadSceneAsync(_sceneToLoad, LoadSceneMode.Additive);
			while (!_asyncOperation.IsDone)
			{
				_fillTarget = _asyncOperation.PercentComplete;
				yield return null;
			}
			// Runs only once the destination load is done, so the scene exists to be made active.
			UnloadLoadingScreen();
		}

		/// <summary>
		/// The destination is looked up by name, so the Addressables key must equal the scene name.
		/// It is made active before the loading screen unloads, so the active scene is then the
		/// destination.
		/// </summary>
		public void UnloadLoadingScreen()
		{
			Debug.Log("Scene to load " + _sceneToLoad);
			// SET ACTIVE SCENE
			SceneManager.SetActiveScene(SceneManager.GetSceneByName(_sceneToLoad));
			// UNLOAD LOADING SCREEN
			Addressables.UnloadSceneAsync(_loadingScreenHandle);
		}

		protected virtual void LoadingSetup()
		{
			MMEventManager.TriggerEvent (new MMFadeOutEvent (StartFadeDuration));

			// resets all bars and values
			LoadingCompleteAnimation.alpha = 0;
			LoadingProgressBar.GetComponent<Image>().fillAmount = 0;
			LoadingText.text = _loadingTextValue;
		}
		
		/// <summary>
		/// called at the end of the loading sequence, fades out the progress elements and shows the complete animation.
		/// </summary>
		protected virtual void LoadingComplete()
		{

			LoadingCompleteAnimation.gameObject.SetActive(true);

			StartCoroutine(MMFade.FadeCanvasGroup(LoadingProgressBar, 0.1f, 0f));
			StartCoroutine(MMFade.FadeCanvasGroup(LoadingAnimation, 0.1f, 0f));
			StartCoroutine(MMFade.FadeCanvasGroup(LoadingCompleteAnimation, 0.1f, 1f));
		}
	}
}
