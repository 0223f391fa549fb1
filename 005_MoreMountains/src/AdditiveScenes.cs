using System.Collections;
using System.Collections.Generic;
using Lean.Localization;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.UI;

/// <summary>
/// Class:  AdditiveScenes
/// Description:
/// Manages the loading of additive scenes and controls 
/// the progress bar during the loading process.
/// Clase:  AdditiveScenes
/// Descripción:
/// Gestiona la carga de escenas aditivas y controla la barra
/// de progreso durante el proceso de carga.
/// </summary>
public class AdditiveScenes : MonoBehaviour
{
    /// <summary>
    /// Cast to int, this is the id GameManager uses to look up this level's scene names.
    /// </summary>
    public Levels Level;
    public GameObject LoadingProgressBar;

    [SerializeField]
    private Camera _cameraLoadingAdditiveScenes = default;

    protected List<string> _additiveScenesToLoad;
    protected List<bool> _additiveScenesToLoadActivated;
    protected List<AsyncOperationHandle<SceneInstance>> _sceneLoads;
    protected float _loadingProgresses;
    protected float _loadingProgressesScenesFinished;
    protected Image _loadingProgressImage;
    protected bool _isLoading;
    protected bool _isActivatingScenes;
    private bool _isLevelLoaded;
    public bool IsLevelLoaded { get => _isLevelLoaded; }

    private void Start()
    {
        _isLoading = false;
        _sceneLoads = new List<AsyncOperationHandle<SceneInstance>>();
        _loadingProgressImage = LoadingProgressBar.GetComponent<Image>();
        _loadingProgressImage.fillAmount = 0f;
        _loadingProgresses = 0f;
        _loadingProgressesScenesFinished = 0f;
        _additiveScenesToLoad = new List<string>();
        _additiveScenesToLoadActivated = new List<bool>();
        PrepareAdditiveScenesList();
        StartCoroutine(LoadScenesInOrder());
    }

    /// <summary>
    /// Scenes load one after another, not in parallel. Each LoadScene returns once its load passes
    /// 90%.
    /// </summary>
    protected IEnumerator LoadScenesInOrder()
    {
        _isLoading = true;

        for (int i = 0; i < _additiveScenesToLoad.Count; i++)
        {
            yield return LoadScene(_additiveScenesToLoad[i]);
        }

        yield return new WaitForEndOfFrame();

        // From here on, the second half of the bar tracks how many handles have finished.
        _isActivatingScenes = true;
        GameManager.Instance.CurrentLevelId = (int)Level;

        // Loads are requested with activateOnLoad true, so each handle finishes as its scene
        // activates.
        yield return new WaitUntil(() => IsAllScenesActivated());

        // Leaves the full bar visible for half a second before the level camera takes over.
        yield return new WaitForSeconds(0.5f);
    
        _isLoading = false;
        // Disabling the component stops Update from writing to the bar.
        this.enabled = false;

        // enabling the level camera that was deactivated in the scene --> Camera_LoadingAdditiveScenes
        Singleton<BGLevelManager>.Instance.LevelCameraManager.EnableLevelCamera();
        _cameraLoadingAdditiveScenes.gameObject.SetActive(false);
        _isLevelLoaded = true;

        Helpers.DisableWhitebox();
    }

    /// <summary>
    /// Returns true for an empty handle list.
    /// </summary>
    public bool IsAllScenesActivated()
    {
        for (int i = 0; i < _sceneLoads.Count; i++)
        {
            if (!_sceneLoads[i].IsDone)
            {
                return false;
            }
        }

        return true;
    }

    protected void Update()
    {
        if (_isLoading)
        {
            // The bar is half loading, half activation. Example: 4 scenes, 2 done, current at 0.45
            // gives (0.45 + 2) / 4 / 0.9 / 2 ≈ 0.34. Finished scenes count as 1, not 0.9, so the
            // total can pass 1; Clamp01 caps it.
            _loadingProgressImage.fillAmount = Mathf.Clamp01(((_loadingProgresses + _loadingProgressesScenesFinished) / _additiveScenesToLoad.Count / 0.9f / 2f) + CalculateScenesActivationProgress()/2f);
        }
    }
    /// <summary>
    /// Counts scenes in order up to and including the first unfinished one. With 4 scenes and the
    /// second still activating, it returns 0.5.
    /// </summary>
    protected float CalculateScenesActivationProgress()
    {
        if (!_isActivatingScenes)
        {
            return 0f;
        }

        float _progress = 0f;

        for (int i = 0; i < _sceneLoads.Count; i++)
        {
            _progress += 1f / _sceneLoads.Count;
            if (!_sceneLoads[i].IsDone)
            {
                return _progress;
            }
        }
        return _progress;
    }
    private IEnumerator LoadScene(string sceneName)
    {
        // This method is asynchronous, we need to wait until completion.
        AsyncOperationHandle<SceneInstance> asyncScene = Addressables.LoadSceneAsync(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive, true);

        // Every handle is kept so the activation checks can poll it.
        _sceneLoads.Add(asyncScene);

        // when we are above 0.9 progress, it means we're done
        // we use 0.9 because the final 10% are when we authorize the zone to be activated
        while (asyncScene.PercentComplete < 0.9f)
        {
            _loadingProgresses = asyncScene.PercentComplete;
            yield return null;
        }

        // Reset so the next scene's share starts from zero instead of inheriting 0.9.
        _loadingProgresses = 0f;
        _loadingProgressesScenesFinished++;
    }

    /// <summary>
    /// Defines the scenes that need to be activated
    /// Define las escenas que se deben activar
    /// </summary>
    private void PrepareAdditiveScenesList()
    {
        // An empty list starts no loads, and IsAllScenesActivated is then true at once.
        _additiveScenesToLoad = GameManager.Instance.GetLevelNamesById((int)Level);

        // One flag per scene, in the same order as the names. AdditiveScenesActivate sets them by
        // index.
        _additiveScenesToLoadActivated = new List<bool>();
        for (int i = 0; i < _additiveScenesToLoad.Count; i++)
        {
            _additiveScenesToLoadActivated.Add(false);
        }
    }

    /// <summary>
    /// Returns a list of additive scenes to load
    /// Devuelve una lista de las escenas aditivas para cargar
    /// </summary>
    /// <returns>List of strings</returns>
    public List<string> GetAdditiveScenesToLoad()
    {
        return _additiveScenesToLoad;
    }

    /// <summary>
    /// Returns a list of bool for every additive scene loaded
    /// Devuelve una lista de bool por cada escena aditiva cargada
    /// </summary>
    /// <returns>List of bools</returns>
    public List<bool> GetAdditiveScenesToLoadActivated()
    {
        return _additiveScenesToLoadActivated;
    }
}
