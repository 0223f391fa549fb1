/*
 * At scene start, locks the cursor through the persistent BGInputManager and then runs the
 * splash-screen sequence as a coroutine.
 */
using MoreMountains.Tools;
using UnityEngine;

public class BootStrap : MonoBehaviour
{ 
    [SerializeField] private SplashScreenController _splashScreenController;
    
    private void Start()
    {
        Initialize();
    }
    
    private void Initialize()
    {
        PersistentSingleton<BGInputManager>.Instance.LockCursor(true);

        StartCoroutine(_splashScreenController.StartSplashScreensSequence());
    }

}
