using JALVIBEX.ConsoleManagers.User;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This is a wrapper for all the features that need to know which user is logged in (To do with profiles etc)
/// </summary>
public class PlayerLoginInfoManager : MonoBehaviourSingletonPersistent<PlayerLoginInfoManager>
{
    /// <summary>
    /// Scene loaded on sign-out. LoadBackToStart does not read it; it uses ReturnToMainMenu or the
    /// "OpenPressToStart" node.
    /// </summary>
    [SerializeField] private string m_signOutSceneToLoad = "PreMainMenu";

    /// <summary>
    /// -1 means no joystick is bound. It is reset to -1 when a sign-in fails.
    /// </summary>
    public int PrimaryPlayerJoystickIndex = -1;

    /// <summary>
    /// Set when a sign-out sends the game back to the start. It blocks AttemptAutoSignIn until the
    /// next sign-in callback clears it.
    /// </summary>
    [HideInInspector]
    public bool justSwitchedUser = false;

    public System.Action<bool> OnPlayerSignIn;

    public IConsoleUser UserInfo
    {
        get { return ConsoleUserManager.Instance.PrimaryUser; }
    }

    public bool IsUserSignedIn
    {
        get
        {
            return UserInfo != null;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        InitPlayerLoginInfoManager();
    }

    private void OnDestroy()
    {
        if (PlayerLoginInfoManager.Instance == null) return;

        // Only the registered instance unsubscribes, and only while the user manager still exists.
        if (this == PlayerLoginInfoManager.Instance && ConsoleUserManager.Instance != null)
            ConsoleUserManager.Instance.OnConsoleUsersSignedOut -= OnConsoleUsersSignedOut;
    }

    public void InitPlayerLoginInfoManager()
    {
        ConsoleUserManager.Instance.OnConsoleUsersSignedOut += OnConsoleUsersSignedOut;
    }

    /// <summary>
    /// Usually this is done via the "switch user" button on the in-game pause menu. 
    /// If your intention is to trigger this via code for some other reason, DoChangePrimaryUser will not switch to a "null" user, and as a result the background
    /// callback for user signed out will not be invoked. Therefore, when attempt to log out a user from code, it is necessary to try to switch to a second logged in user
    /// - IS there is one. If one is found, DoChangePrimaryUser is something that should be invoked, as well as the event OnConsoleUsersSignedOut being called.
    /// As this will not result in a black screen/midway through loading scene ending any UI will still close to the main menu etc.
    /// However if intending to "guarantee signed out" code it is necessary to invoke the same OnConsoleUsersSignedOut manually on top of invoing the code in DoChangePrimaryUser.
    /// This will result in the logic in OnConsoleUsersSignedOut being run.
    /// </summary>
    public void SignPlayerOut()
    {
        Debug.Log("Attempting to switch user");
        // Captured first, because PrimaryUser changes after DoChangePrimaryUser.
        var prevUser = ConsoleUserManager.Instance.PrimaryUser;
        ConsoleUserManager.Instance.DoChangePrimaryUser();
        // If no primary user is left, this returns to start. Otherwise it returns only if prevUser
        // is still the primary user.
        OnConsoleUsersSignedOut(new[] { prevUser });
    }

    public bool AttemptAutoSignIn(int joysticIndex)
    {
        // Auto sign-in is skipped right after a user switch, so the player has to sign in
        // explicitly.
        if(ConsoleUserManager.Instance.CanAutoSignIn() && !justSwitchedUser)
        {
            AttemptSignInPlayer(joysticIndex);
            return true;
        }
        return false;
    }

    public void AttemptSignInPlayer(int joystickIndex)
    {
        Debug.Log("Attempting to login with joystick: " + joystickIndex);
        ConsoleUserManager.Instance.SignInPrimaryUser(ConsoleUserSignedIn, joystickIndex);
        // Stored before the callback arrives. ConsoleUserSignedIn reverts it to -1 on failure.
        PrimaryPlayerJoystickIndex = joystickIndex;
    }

    private void ConsoleUserSignedIn(bool a_Success, IConsoleUser a_ConsoleUser)
    {
        justSwitchedUser = false;

        if (a_Success)
        {
            Debug.Log("Signed in Player: " + a_ConsoleUser.UserDisplayName);

            OnPlayerSignIn?.Invoke(true);
        }
        else
        {
            Debug.LogWarning("Could not sign in player");
            PrimaryPlayerJoystickIndex = -1;
            OnPlayerSignIn?.Invoke(false);
        }
    }

    private void OnConsoleUsersSignedOut(IConsoleUser[] a_SignedOutUsers)
    {
        Debug.Log("Sign out callback recieved");
        // With no primary user left, the signed-out list is not examined.
        if(UserInfo == null)
        {
            LoadBackToStart();
            return;
        }
        //If we sign out (Manually or automatically)
        for (int i = 0; i < a_SignedOutUsers.Length; i++)
        {
            Debug.Log(string.Format("User :{0} has signed out", a_SignedOutUsers[i].UserDisplayName));
            if(a_SignedOutUsers[i] == ConsoleUserManager.Instance.PrimaryUser) //If the signed out user is this users, we're done here
            {
                LoadBackToStart();
                return;
            }
        }
    }

    private void LoadBackToStart()
    {
        // Does nothing while the splash screen is open, so nothing is retried later.
        if (SplashScreenController.SplashScreenOpen) return;

        // A LoadingSceneManager with the game not yet in-game means a scene load is in progress,
        // so returning is deferred.
        if(Singleton<LoadingSceneManager>.Instance != null && !PersistentSingleton<GameManager>.Instance.IsIngame)
        {
            //Because UI will NOT be closing due to loading state, just don't.
            Debug.LogError("[PlayerLoginInfoManager] User was changed during loading, will load to menu when finished.");
            StartCoroutine(WaitForLoadingComplete());
            return;
        }
        else
        {
            justSwitchedUser = true;
            if (PersistentSingleton<GameManager>.Instance.IsIngame)
                PersistentSingleton<GameManager>.Instance.ReturnToMainMenu();
            else
                PersistentSingleton<UIController>.Instance.GoToNode("OpenPressToStart");
        }

        // Runs only on the immediate path. The deferred path reaches it when LoadBackToStart is
        // called again.
        UserProfileSet.Hide();
    }

    IEnumerator WaitForLoadingComplete()
    {
        // Once IsIngame is true, the retry takes the ReturnToMainMenu branch.
        yield return new WaitUntil(() => PersistentSingleton<GameManager>.Instance.IsIngame);
        Debug.LogError("[PlayerLoginInfoManager] Loading finished, returning to menu.");
        LoadBackToStart();
    }
}
