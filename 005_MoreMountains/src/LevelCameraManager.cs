/*
 * Turns on the level camera and the final camera together and hands the level camera to the UI
 * canvas. AdditiveScenes calls this once loading finishes, and MainMenuManager calls it at start.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class LevelCameraManager : MonoBehaviour
{
    [SerializeField]
    private Camera _levelCamera = default;
    [SerializeField]
    private Camera _finalCamera = default;

    private bool _initialized;

    public void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        // The flag makes repeated calls to Initialize do nothing after the first.
        if (_initialized)
            return;
        _initialized = true;
    }

    public void EnableLevelCamera()
    {
        _levelCamera.enabled = true;
        _finalCamera.enabled = true;
        AssignUICanvasCamera();
    }

    private void AssignUICanvasCamera()
    {
        // The canvas is given the level camera, not the final camera.
        PersistentSingleton<UIController>.Instance.AssignCanvasCamera(_levelCamera);
    }
}
