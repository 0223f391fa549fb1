/*
 * Stands in for a platform user service in the editor. Sign-in hands back a DummyUser at once,
 * built from the joystick number or unique ID. A coroutine running on the ConsoleUserManager
 * watches for Ctrl+Shift+Z and signs out the current primary user when it is pressed. Initialise
 * must run before anything else, because it resolves the manager that both the coroutine and the
 * sign-out rely on. Most other queries return fixed values or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.User
{
    /// <summary>
    /// This class is the editor version of the console specific functionality. This is so the platform is always active and can preview certain functionality while in the editor.
    /// </summary>
    public class EditorConsoleUserModule : IConsoleUserModule
    {
        private ConsoleUserManager m_ConsoleUserManager;

        #region Module Base

        public void Initialise(MonoBehaviour a_ConsoleUserManagerMB)
        {
            // The passed object must carry a ConsoleUserManager component, since the next line
            // starts the coroutine on it.
            m_ConsoleUserManager = a_ConsoleUserManagerMB.GetComponent<ConsoleUserManager>();
            m_ConsoleUserManager.StartCoroutine(FakeUpdate());
        }

        private IEnumerator FakeUpdate()
        {
            while (true)
            {
                if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Z))
                {
                    // Signs out only when a primary user exists; the manager then removes that
                    // user from its list and clears its primary status.
                    if (m_ConsoleUserManager.PrimaryUser != null)
                    {
                        m_ConsoleUserManager.ConsoleUserSignedOut(m_ConsoleUserManager.PrimaryUser);
                    }
                }

                yield return null;
            }
        }

        public void Shutdown()
        {
        }

        #endregion Module Base

        public bool CanChangePrimaryUser()
        {
            return true;
        }

        public void ShowAchievements()
        {
        }

        public bool SignInBeforeNetwork()
        {
            return false;
        }

        public void StartOnlineGame(Action<string> a_Callback)
        {
        }

        public BlockedPlayerIds GetBlockedPlayers()
        {
            return null;
        }

        public void RegisterOtherPlayer(string a_userKey, string a_userName)
        {
        }

        public void DoChangePrimaryUser()
        {
        }

        public void SignInPrimaryUser(Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID)
        {
            SignInPrimaryUser_Private(a_Callback, a_RequestingJoystickID.ToString());
        }

        public void SignInPrimaryUser(Action<bool, IConsoleUser> a_Callback, string a_UserUniqueID)
        {
            SignInPrimaryUser_Private(a_Callback, a_UserUniqueID);
        }

        private void SignInPrimaryUser_Private(Action<bool, IConsoleUser> a_Callback, string a_UserTag)
        {
            if (a_Callback != null)
            {
                // Joystick 2 gives the unique ID "Dummy_2"; with no callback, no user is made at
                // all.
                DummyUser User = new DummyUser("Dummy_" + a_UserTag, "Dummy User");
                a_Callback(true, User);
            }
        }

        public void SignInSecondaryUser(System.Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID)
        {
            // ConsoleUserManager.SignInSecondaryUser has no try/catch around this call, so the
            // exception reaches its caller.
            throw new NotSupportedException();
        }

        public bool CanAutoSignIn()
        {
            return true;
        }

        /// <summary>
        /// Reports one fixed dummy user, regardless of who has signed in.
        /// </summary>
        public List<IConsoleUser> GetAllUsersKnownToConsole()
        {
            List<IConsoleUser> AllUsers = new List<IConsoleUser>();

            AllUsers.Add(new DummyUser("DummyDummy", "Dummy User"));

            return AllUsers;
        }


    }
}
