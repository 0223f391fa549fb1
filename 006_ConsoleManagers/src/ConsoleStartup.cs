/*
 * Drives the sign-in and save-data startup sequence as a singleton, and reports each stage through
 * static events. Initialize runs once and goes to the title step, which either waits for
 * StartPressed or calls it directly. A successful sign-in starts a storage load of the PlayerPrefs
 * buffer. Its bytes are deserialized, or a default buffer is created and saved, before startup
 * completes. Every failure or caught exception goes through DoErrorReset, which reports an error
 * type and returns to the title. The m_StartReset flag blocks overlapping sign-in attempts until
 * an error or a sign-out clears it.
 */
using JALVIBEX;
using JALVIBEX.ConsoleManagers;
using JALVIBEX.ConsoleManagers.Storage;
using JALVIBEX.ConsoleManagers.User;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ConsoleStartup : MonoBehaviourSingletonPersistent<ConsoleStartup>
{
    #region Events
    /// <summary>
    /// Static so listeners can subscribe before the instance exists; each event is null-checked
    /// before it is raised.
    /// </summary>
    public static System.Action OnGoToTitle;
    public static System.Action OnShowPressAnyButton;
    public static System.Action OnShowUserLoginLoading;
    public static System.Action OnHideUserLoginLoading;
    public static System.Action OnUserSignedIn;
    public static System.Action OnUserSignedOut;
    public static System.Action OnStartupComplete;
    public static System.Action<LoadErrorType, string> OnLoadError;
    #endregion

    #region Private Variables
    private bool m_HasInit = false;
    /// <summary>
    /// Set from the moment a sign-in starts, and StartPressed ignores presses while it is set. Only
    /// DoErrorReset and ResetStartupProcess clear it.
    /// </summary>
    private bool m_StartReset = false;
    #endregion
    //==========================================================================================
    #region Init
    //==========================================================================================
    protected override void Awake()
    {
        // The coroutine waits for the end of the frame, then loads build scene index 1.
        if (RootConsoleManager.Instance.ConsoleManagerConfig.m_AutoLoadOnStartup)
            StartCoroutine(LoadNextScene());

        // Matches StorageLoadedResult, which treats empty storage as success on these same
        // platforms.
        if (RootConsoleManager.Instance.ConsoleManagerConfig.m_PlatformsToUseUnityPlayerPrefsOn.Contains(Application.platform))
            ConsolePlayerPrefs.ForceUnityPrefs();
    }

    private void Start()
    {
        Initialize();
    }

    private IEnumerator LoadNextScene()
    {
        yield return new WaitForEndOfFrame();
        SceneManager.LoadScene(1);
    }

    public void Initialize()
    {
        // Start calls this and other code may call it too. A second call logs an error and
        // returns, so handlers are never subscribed twice.
        if (m_HasInit)
        {
            Debug.LogError("Has already Initialized, Returning...");
            return;
        }

        m_HasInit = true;

        // When enabled, every ConsolePlayerPrefs save also writes the prefs to storage through
        // SaveLocalPlayerPrefs.
        if (RootConsoleManager.Instance.ConsoleManagerConfig.m_AutomaticallySavePlayerPrefs)
            ConsolePlayerPrefs.OnConsolePlayerPrefsSaved += SaveLocalPlayerPrefs;

        ConsoleUserManager.Instance.OnConsoleUsersSignedOut += UserSignedOut;
        // Autosave stays off until a user has signed in; SignInResult, LoadPlayerPrefsResult and
        // StorageManager's load at sign-in turn it back on.
        ConsolePlayerPrefs.DisableAutoSave();

        GoToTitleScreen();
    }
    #endregion

    //==========================================================================================
    #region Title
    //==========================================================================================
    private void GoToTitleScreen(bool a_IsErrorReset = false)
    {
        Debug.Log("[ConsoleStartup] Go To Title Screen");

        if (OnGoToTitle != null)
            OnGoToTitle();

        // With press-to-start off, sign-in begins at once with controller 0. After an error reset
        // it does not, so a failing sign-in cannot immediately retry itself.
        if (RootConsoleManager.Instance.ConsoleManagerConfig.m_HasPressToStart)
        {
            if (OnShowPressAnyButton != null)
                OnShowPressAnyButton();
        }
        else
        {
            if (a_IsErrorReset == false)
                StartPressed();
        }
    }
    #endregion

    //==========================================================================================
    #region Start Pressed
    //==========================================================================================
    public void StartPressed(int a_ControllerID = 0)
    {
        Debug.Log("[ConsoleStartup] Start Pressed, ID " + a_ControllerID);
        if (m_StartReset == true)
            return;

        if (OnShowUserLoginLoading != null)
            OnShowUserLoginLoading();

        try
        {
            // The flag is set before the call, so a press arriving during sign-in is rejected. If
            // the call throws, DoErrorReset clears the flag again.
            m_StartReset = true;
            ConsoleUserManager.Instance.SignInPrimaryUser(SignInResult, a_ControllerID);
        }
        catch (System.Exception e)
        {
            DoErrorReset(LoadErrorType.SignInFailed, e.ToString());
        }
    }

    /// <summary>
    /// Same flow as the controller overload, but the user is chosen by unique ID.
    /// </summary>
    public void StartPressed(String a_UserUniqueID)
    {
        Debug.Log("[ConsoleStartup] Start Pressed, ID " + a_UserUniqueID);
        if (m_StartReset == true)
            return;

        if (OnShowUserLoginLoading != null)
            OnShowUserLoginLoading();

        try
        {
            m_StartReset = true;
            ConsoleUserManager.Instance.SignInPrimaryUser(SignInResult, a_UserUniqueID);
        }
        catch (System.Exception e)
        {
            DoErrorReset(LoadErrorType.SignInFailed, e.ToString());
        }
    }
    #endregion

    //==========================================================================================
    #region Sign In
    //==========================================================================================
    private void SignInResult(bool a_Result, IConsoleUser a_User)
    {
        Debug.Log("[ConsoleStartup] Sign In Result " + a_Result);

        try
        {
            // Autosave is enabled here, before storage loads, and LoadPlayerPrefsResult enables it
            // again once prefs are ready.
            if (a_Result == true)
            {
                if (OnUserSignedIn != null)
                    OnUserSignedIn();

                ConsolePlayerPrefs.EnableAutoSave();
                // StorageLoadedResult continues the chain with the bytes of the PlayerPrefs
                // buffer.
                StorageManager.Instance.LoadStorageForUser(a_User, StorageLoadedResult, "PlayerPrefs");
            }
            else
            {
                DoErrorReset(LoadErrorType.SignInFailed, "Sign In Failed - Returned False");
            }
        }
        catch (System.Exception e)
        {
            // Exceptions here, including those thrown by starting the storage load, are tagged
            // LoadDataFailed.
            DoErrorReset(LoadErrorType.LoadDataFailed, e.ToString());
        }
    }

    private void StorageLoadedResult(bool a_Result, byte[] a_LoadedData)
    {
        Debug.Log("[ConsoleStartup] Storage Loaded Result " + a_Result);

        try
        {
            if (a_Result == true)
            {
                // A success result with null data means nothing was stored yet. On Unity-prefs
                // platforms startup simply completes. Elsewhere a default prefs buffer is written
                // first.
                if (a_LoadedData == null)
                {
                    if (RootConsoleManager.Instance.ConsoleManagerConfig.m_PlatformsToUseUnityPlayerPrefsOn.Contains(Application.platform))
                    {
                        LoadPlayerPrefsResult(true);
                    }
                    else
                    {
                        CreateNewPlayerPrefs();
                    }
                }
                else
                {
                    // The loaded bytes replace the in-memory prefs before startup is marked
                    // complete.
                    ConsolePlayerPrefs.DeserializePlayerPrefs(a_LoadedData);
                    LoadPlayerPrefsResult(true);
                }
            }
            else
            {
                DoErrorReset(LoadErrorType.LoadDataFailed, "Load Data Failed - Returned False");
            }
        }
        catch (System.Exception e)
        {
            DoErrorReset(LoadErrorType.PlayerPrefsFailed, e.ToString());
        }
    }
    #endregion

    //==========================================================================================
    #region Player Prefs
    //==========================================================================================
    private void LoadPlayerPrefsResult(bool a_Result)
    {
        Debug.Log("[ConsoleStartup] Load Player Prefs Result " + a_Result);

        try
        {
            if (a_Result == true)
            {
                ConsolePlayerPrefs.EnableAutoSave();

                if (OnHideUserLoginLoading != null)
                    OnHideUserLoginLoading();

                if (OnStartupComplete != null)
                    OnStartupComplete();

                Debug.Log("ConsoleStartup] Startup Complete");
            }
            else
            {
                DoErrorReset(LoadErrorType.PlayerPrefsFailed, "PlayerPrefs Failed - Returned False");
            }
        }
        catch (System.Exception e)
        {
            DoErrorReset(LoadErrorType.Unspecified, e.ToString());
        }
    }
    #endregion

    //==========================================================================================
    #region Errors
    //==========================================================================================
    private void DoErrorReset(LoadErrorType a_ErrorType, string a_ErrorMessage)
    {
        Debug.LogError("ERROR - [ConsoleStartup] Doing Error Reset: " + a_ErrorMessage);
        // Clearing the flag lets the next StartPressed begin a new sign-in.
        m_StartReset = false;

        if (OnLoadError != null)
            OnLoadError(a_ErrorType, a_ErrorMessage);

        if (OnHideUserLoginLoading != null)
            OnHideUserLoginLoading();

        // Passing true stops GoToTitleScreen from starting sign-in by itself when press-to-start
        // is off.
        GoToTitleScreen(true);
    }
    #endregion

    //==========================================================================================
    #region New PlayerPrefs
    //==========================================================================================
    private void CreateNewPlayerPrefs()
    {
        Debug.Log("[ConsoleStartup] Creating New Player Prefs...");

        // Sets an Initialization key of 1 and serializes all prefs. It then saves them under the
        // PlayerPrefs name that SignInResult loads, and the save result becomes
        // LoadPlayerPrefsResult's outcome.
        ConsolePlayerPrefs.SetInt("Initialization", 1);
        var playerPrefs = ConsolePlayerPrefs.SerializePlayerPrefsToBytes();

        if (playerPrefs != null)
            Debug.Log("[ConsoleStartup] Creating New Player Prefs... byteSize " + playerPrefs.Length);
        else
            Debug.Log("[ConsoleStartup] Creating New Player Prefs is NULL");

        // A false save result ends in a PlayerPrefsFailed error through LoadPlayerPrefsResult.
        StorageManager.Instance.SaveFile("PlayerPrefs", playerPrefs, (bool a) =>
        {
            Debug.Log("[ConsoleStartup] Creating New Pref FINISHED.");
            LoadPlayerPrefsResult(a);
        });
    }
    #endregion

    //==========================================================================================
    #region Saving PlayerPrefs
    //==========================================================================================
    private void SaveLocalPlayerPrefs()
    {
        Debug.Log("[ConsoleStartup] Saving Player Prefs in Storage");
        // The result is only logged; a failed save raises no error event.
        StorageManager.Instance.SavePlayerPrefs((bool a) =>
        {
            Debug.Log("[ConsoleStartup] Saved Player Prefs FINISHED.");
        });
    }
    #endregion

    //==========================================================================================
    #region Sign Out
    //==========================================================================================
    private void UserSignedOut(IConsoleUser[] a_User)
    {
        if (OnUserSignedOut != null)
            OnUserSignedOut();
        // Clearing the flag lets a later StartPressed sign a user in again after sign-out.
        ResetStartupProcess();
    }

    public void ResetStartupProcess()
    {
        m_StartReset = false;
    }
    #endregion

    #region Debug
    //==========================================================================================
    public enum LoadErrorType
    {
        /// <summary>
        /// Values step by 10 and follow the order of the startup stages: sign-in, storage load,
        /// then prefs.
        /// </summary>
        Unspecified = 0,
        SignInFailed = 10,
        LoadDataFailed = 20,
        PlayerPrefsFailed = 30,
    }
    #endregion
}
