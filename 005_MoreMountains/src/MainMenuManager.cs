/*
 * Starts the main menu by enabling its cameras and fading the view in over half a second.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    [SerializeField]
    private LevelCameraManager _levelCameraManager = default;

    private void Start()
    {
        _levelCameraManager.EnableLevelCamera();
        PersistentSingleton<HUDController>.Instance.FadeInCamera(0.5f, null, true);
    }

}
