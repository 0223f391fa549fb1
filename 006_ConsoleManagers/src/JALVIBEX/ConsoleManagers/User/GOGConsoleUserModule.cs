using JALVIBEX.ConsoleManagers.GOGConsoleRoot;
using Galaxy.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.User
{
    /// <summary>
    /// The GOG Galaxy version of the Console User Module.
    /// </summary>
    public class GOGConsoleUserModule : IConsoleUserModule
    {
        /// <summary>
        /// Failure also sets IsInitialised so waiting sign-ins can finish. Losing authentication
        /// later clears only IsGOGSignedIn, leaving IsInitialised true.
        /// </summary>
        public class AuthenticationListener : GlobalAuthListener
        {
            public override void OnAuthSuccess()
            {
                Debug.Log($"[GOGConsoleUserModule] Successfully logged in to GOG Galaxy.");
                IsGOGSignedIn = true;
                IsInitialised = true;
            }

            public override void OnAuthFailure(IAuthListener.FailureReason a_FailureReason)
            {
                Debug.LogError($"[GOGConsoleUserModule] Failed to sign in to GOG Galaxy: {a_FailureReason}.");
                IsGOGSignedIn = false;
                IsInitialised = true;
            }

            public override void OnAuthLost()
            {
                Debug.LogError($"[GOGConsoleUserModule] GOG Galaxy user authentication was lost!");
                IsGOGSignedIn = false;
            }
        }

        private ConsoleUserManager m_ConsoleUserManager;
        // GOG Galaxy authentication event listener.
        private AuthenticationListener m_AuthenticationListener = null;

        /// <summary>
        /// Denotes whether or not this service has been initialised and we're able to start requesting information from it.
        /// </summary>
        public static bool IsInitialised { get; protected set; } = false;

        /// <summary>
        /// Denotes whether or not we're currently logged into GOG Galaxy - as it's intended to be used, through the GOG Galaxy client.
        /// </summary>
        public static bool IsGOGSignedIn { get; protected set; } = false;

        #region Module Base

        /// <summary>
        /// Even with false here, ConsoleUserManager.DoChangePrimaryUser still clears its users
        /// after calling this module's empty DoChangePrimaryUser.
        /// </summary>
        public bool CanChangePrimaryUser()
        {
            return false;
        }

        public bool CanAutoSignIn()
        {
            return true;
        }

        public bool SignInBeforeNetwork()
        {
            return true;
        }

        public void Initialise(MonoBehaviour a_ConsoleUserManager)
        {
            // If the object passed is not a ConsoleUserManager, this is null and the sign-in
            // methods throw when they start their coroutines.
            m_ConsoleUserManager = a_ConsoleUserManager as ConsoleUserManager;

            GOGListener.Create(ref m_AuthenticationListener);
            
            try
            {
                GalaxyInstance.User().SignInGalaxy();
            }
            catch (GalaxyInstance.Error e)
            {
                // A synchronous error counts as a finished, failed sign-in, so coroutines waiting
                // on IsInitialised do not wait forever.
                Debug.LogError($"[GOGConsoleUserModule] Error signing in to GOG Galaxy: {e}.");
                IsGOGSignedIn = false;
                IsInitialised = true;
            }
        }

        public void Shutdown()
        {
            GOGListener.Dispose(ref m_AuthenticationListener);
        }

        #endregion Module Base

        public void ShowAchievements()
        {

        }

        /// <summary>
        /// No user functionality for this. 
        /// </summary>
        public void DoChangePrimaryUser()
        {
        }

        /// <summary>
        /// Callback when Matchmaking is available. On Xbox Live Games platforms for older game versions this would return the session ID for matchmaking.
        /// Should not register a player here. Not supported on most platforms so you shouldn't rely on it if the game is using invites/joins via outside sources.
        /// </summary>
        /// <param name="a_Callback"></param>
        public void StartOnlineGame(Action<string> a_Callback)
        {
        }

        /// <returns>Null</returns>
        public BlockedPlayerIds GetBlockedPlayers()
        {
            // Null here makes the manager return an empty BlockedPlayerIds.
            return null;
        }

        public void RegisterOtherPlayer(string a_userKey, string a_userName)
        {
        }

        public void SignInPrimaryUser(System.Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID)
        {
            // Coroutines run on the manager and stop if it is disabled or destroyed.
            m_ConsoleUserManager.StartCoroutine(SignInUser_Coroutine(a_Callback, a_RequestingJoystickID.ToString(), true));
        }

        public void SignInPrimaryUser(System.Action<bool, IConsoleUser> a_Callback, string a_UserUniqueID)
        {
            m_ConsoleUserManager.StartCoroutine(SignInUser_Coroutine(a_Callback, a_UserUniqueID, true));
        }

        public void SignInSecondaryUser(System.Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID)
        {
            m_ConsoleUserManager.StartCoroutine(SignInUser_Coroutine(a_Callback, a_RequestingJoystickID.ToString(), false));
        }

        /// <summary>
        /// A null callback ends at once. Otherwise this waits for the authentication result and
        /// always reports success, with either a GOG user or a DummyUser.
        /// </summary>
        private IEnumerator SignInUser_Coroutine(System.Action<bool, IConsoleUser> a_Callback, string a_UserTag, bool a_IsPrimaryUser) 
        {
            if (a_Callback != null)
            {
                // Wait until we've been properly initialised to ensure we can act on the callback
                while (!IsInitialised) { yield return null; }

                // This yield makes the callback always arrive after SignInPrimaryUser has
                // returned, even when IsInitialised is already true. The manager then applies the
                // result without an extra frame.
                yield return null;

                // Now the initialisation phase has completed, check if we're properly signed in.
                if (!GOGRootConsoleManager.IsInitialised || !IsGOGSignedIn)
                {
                    Debug.LogWarning("[GOGConsoleUserManager] GOG Galaxy is not initialised - make sure the Galaxy application is running.");
                    // Reported as success, so callers still get a user when Galaxy is not running.
                    // The ID comes from the tag, e.g. joystick 0 gives "Dummy_0".
                    a_Callback(true, new DummyUser("Dummy_" + a_UserTag, "Dummy User"));
                    yield break;
                }

                // The tag is not used on this path.
                a_Callback(true, a_IsPrimaryUser ? (IConsoleUser)new GOGUser() : new GOGSecondaryUser());
            }
        }

        /// <summary>
        /// Always returns a new one-item list with a new GOGUser, whatever the sign-in state.
        /// </summary>
        public List<IConsoleUser> GetAllUsersKnownToConsole()
        {
            List<IConsoleUser> AllUsers = new List<IConsoleUser>();

            // This module will only have one player to return.
            AllUsers.Add(new GOGUser());

            return AllUsers;
        }
    }
}
