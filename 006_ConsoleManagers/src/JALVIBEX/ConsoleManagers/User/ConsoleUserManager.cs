using JALVIBEX.ConsoleManagers.UserProfileDisplay;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.User
{
    /// <summary>
    /// Tracks signed-in users and the primary user, and hands platform work to a single console
    /// user module.
    /// </summary>
    public class ConsoleUserManager : ModularManagerBase<ConsoleUserManager, IConsoleUserModule>
    {
        public enum UserIconSize : int
        {
            Small = 0,
            Medium,
            Large
        }

        private IConsoleUserModule m_PrimaryConsoleUserModule;
        /// <summary>
        /// The module is chosen as the first registered one on first access, then kept even if more
        /// modules register.
        /// </summary>
        private IConsoleUserModule PrimaryConsoleUserModule
        {
            get
            {
                if (m_PrimaryConsoleUserModule == null
                    && m_ModulesList.Count > 0)
                {
                    m_PrimaryConsoleUserModule = m_ModulesList[0];
                }

                return m_PrimaryConsoleUserModule;
            }
        }

        public event System.Action<IConsoleUser> OnConsoleUserSignedIn;
        private void OnConsoleUserSignedInEvent(IConsoleUser a_UserSignedIn)
        {
            OnConsoleUserSignedIn?.Invoke(a_UserSignedIn);
        }

        public event System.Action<IConsoleUser[]> OnConsoleUsersSignedOut;
        private void OnConsoleUsersSignedOutEvent(IConsoleUser[] a_UsersSignedOut)
        {
            OnConsoleUsersSignedOut?.Invoke(a_UsersSignedOut);
        }

        private List<IConsoleUser> m_AllUsers = new List<IConsoleUser>();
        /// <summary>
        /// This returns the live list rather than a copy, so DoChangePrimaryUser and sign-outs
        /// change what every holder sees.
        /// </summary>
        public List<IConsoleUser> AllUsers { get { return m_AllUsers; } }

        private IConsoleUser m_PrimaryUser = null;
        /// <summary>
        /// Setting this also updates LastValidPrimaryUser, but only for non-null values. Clearing
        /// the primary user therefore keeps the last real one.
        /// </summary>
        public IConsoleUser PrimaryUser
        {
            get
            {
                return m_PrimaryUser;
            }
            set
            {
                m_PrimaryUser = value;
                LastValidPrimaryUser = value;
            }
        }

        private IConsoleUser m_LastValidPrimaryUser = null;
        /// <summary>
        /// The last user to sign into the console as their primary user. This will be the last user as the console will let you be signed in with either a single user.
        /// </summary>
        public IConsoleUser LastValidPrimaryUser
        {
            get
            {
                return m_LastValidPrimaryUser;
            }
            private set
            {
                if (value != null)
                {
                    m_LastValidPrimaryUser = value;
                }
            }
        }

        #region Monobehaviour

        protected override void Awake()
        {
            base.Awake();
            MonoBehaviourSingletonPersistent<RootConsoleManager>.Instance.RegisterModularManagerForAutoInitialisation(this);
        }

        #endregion Monobehaviour

        /// <summary>
        /// GOG gets its own module. PC and every other platform fall through to the editor module.
        /// </summary>
        protected override IConsoleUserModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
        {
            switch (a_Platform)
            {
                case SupportedModulePlatforms.PC:
                    break;

                case SupportedModulePlatforms.GOG:
                    return new GOGConsoleUserModule();

                default:
                    break;
            }

            return new EditorConsoleUserModule();
        }

        /// <summary>
        /// Add a new console user. This triggers the OnConsoleUserSignedIn event if not already in the list.
        /// </summary>
        /// <param name="a_ConsoleUserToAdd"></param>
        private void AddNewConsoleUser(IConsoleUser a_ConsoleUserToAdd)
        {
            // Null and duplicate users are ignored, so OnConsoleUserSignedIn fires at most once
            // while a user stays in the list.
            if (a_ConsoleUserToAdd != null
                && !m_AllUsers.Contains(a_ConsoleUserToAdd))
            {
                m_AllUsers.Add(a_ConsoleUserToAdd);
                OnConsoleUserSignedInEvent(a_ConsoleUserToAdd);
            }
        }

        /// <summary>
        /// Remove a console user. If the user is the primary user then this will remove their primary user status.
        /// </summary>
        private void RemoveConsoleUser(IConsoleUser a_ConsoleUserToRemove)
        {
            // A user not in the list leaves the list unchanged, but still clears PrimaryUser if it
            // matches.
            m_AllUsers.Remove(a_ConsoleUserToRemove);
            if (a_ConsoleUserToRemove == PrimaryUser)
            {
                PrimaryUser = null;
            }
        }

        public override void RegisterNewModule(IConsoleUserModule a_ModuleToRegister)
        {
            base.RegisterNewModule(a_ModuleToRegister);

            // The extra module is still registered. PrimaryConsoleUserModule keeps using the first
            // one.
            if (m_ModulesList.Count > 1)
            {
                Debug.LogError("Registering multiple different Console User Modules is not supported. Can only handle one user management system at a time.");
            }
        }

        public bool SignInBeforeNetwork()
        {
            if (PrimaryConsoleUserModule != null)
            {
                return PrimaryConsoleUserModule.SignInBeforeNetwork();
            }

            return false;
        }

        public void StartOnlineGame(Action<string> a_Callback)
        {
            if (PrimaryConsoleUserModule != null)
            {
                PrimaryConsoleUserModule.StartOnlineGame(a_Callback);
            }
        }

        /// <summary>
        /// Never returns null. No module, or a module that returns null, gives an empty list whose
        /// own ID is the no-block ID.
        /// </summary>
        public BlockedPlayerIds GetBlockedPlayers()
        {
            BlockedPlayerIds returnBlockedPlayers = null;

            if (PrimaryConsoleUserModule != null)
            {
                returnBlockedPlayers = PrimaryConsoleUserModule.GetBlockedPlayers();
                if (returnBlockedPlayers != null)
                {
                    return returnBlockedPlayers;
                }
            }

            return new BlockedPlayerIds();
        }

        public void RegisterOtherPlayer(string a_userKey, string a_userName)
        {
            if (PrimaryConsoleUserModule != null)
            {
                PrimaryConsoleUserModule.RegisterOtherPlayer(a_userKey, a_userName);
            }
        }

        /// <summary>
        /// Whether or not the console will auto-sign in a console user on startup.
        /// </summary>
        public bool CanAutoSignIn()
        {
            if (PrimaryConsoleUserModule != null)
            {
                return PrimaryConsoleUserModule.CanAutoSignIn();
            }

            return false;
        }

        public void ShowAchievements()
        {
            if (PrimaryConsoleUserModule != null)
            {
                PrimaryConsoleUserModule.ShowAchievements();
            }
        }

        /// <summary>
        /// Whether or not the console will allow some kind of mechanism to change the primary user.
        /// </summary>
        public bool CanChangePrimaryUser()
        {
            if (PrimaryConsoleUserModule != null)
            {
                return PrimaryConsoleUserModule.CanChangePrimaryUser();
            }

            return false;
        }

        /// <summary>
        /// Changes the primary user to a new user.
        /// </summary>
        public void DoChangePrimaryUser()
        {
            // NotSupportedException is logged as information and any other exception as an error.
            // Neither is rethrown, so the reset below always runs.
            if (PrimaryConsoleUserModule != null)
            {
                try
                {
                    PrimaryConsoleUserModule.DoChangePrimaryUser();
                }
                catch (System.NotSupportedException)
                {
                    Debug.Log("Change primary user not supported on this module.");
                }
                catch (System.Exception e)
                {
                    Debug.LogError($"Change primary user exception [{e}].");
                }
            }

            // Regardless of success reset primary user and clear signed in users list. The reason the manager does this instead of the module is that hopefully changing the user causes a sign out for one of the users already signed in on the console.
            PrimaryUser = null;
            // Clearing in place empties the list held by every AllUsers caller. No signed-out
            // event is raised for these users, and LastValidPrimaryUser keeps its value.
            AllUsers.Clear();
        }

        /// <summary>
        /// The primary user for the console. This should be the first user to sign in and enjoy the game.
        /// </summary>
        public void SignInPrimaryUser(System.Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID)
        {
            // a_Callback must be non-null, because it is invoked without a check both here and in
            // the catch. A missing module is turned into an exception so failure is reported the
            // same way.
            try
            {
                if (PrimaryConsoleUserModule != null)
                {
                    bool _HasOneFramePassed = false;

                    // If the module calls back synchronously from inside SignInPrimaryUser, the
                    // flag is still false and the result is applied one frame later. A later
                    // asynchronous callback is applied at once, because a zero-frame delay runs
                    // before StartCoroutine returns.
                    System.Action<bool, IConsoleUser> SignInUserCallback = (a_Success, a_ConsoleUser) =>
                    {
                        int Delay = 0;

                        // WWise issue (console version specific maybe) where the primary user is sometimes not correctly set in the audio system. We only want to wait one frame after other scripts have been setup.
                        if (!_HasOneFramePassed)
                        {
                            Delay = 1;
                        }

                        CallFunctionDelayed(Delay, () =>
                        {
                            // This runs even on failure. A null user clears PrimaryUser, keeps
                            // LastValidPrimaryUser, and is skipped by AddNewConsoleUser.
                            PrimaryUser = a_ConsoleUser;
                            AddNewConsoleUser(a_ConsoleUser);
                            a_Callback(a_Success, a_ConsoleUser);
                        });
                    };

                    PrimaryConsoleUserModule.SignInPrimaryUser(SignInUserCallback, a_RequestingJoystickID);
                    _HasOneFramePassed = true;
                }
                else
                {
                    throw new System.Exception("No Primary Console User Module on Sign In Primary User (Joystick)");
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError($"[Console User Manager] Exception : {e}");
                a_Callback(false, null);
            }
        }

        /// <summary>
        /// The primary user for the console. This should be the first user to sign in and enjoy the game.
        /// </summary>
        public void SignInPrimaryUser(System.Action<bool, IConsoleUser> a_Callback, string a_UserUniqueID)
        {
            // With a null callback no sign-in is requested at all.
            if (a_Callback != null)
            {
                if (PrimaryConsoleUserModule != null)
                {
                    bool _HasOneFramePassed = false;

                    System.Action<bool, IConsoleUser> SignInUserCallback = (a_Success, a_ConsoleUser) =>
                        {
                            int Delay = 0;

                            // WWise issue (console version specific maybe) where the primary user is sometimes not correctly set in the audio system. We only want to wait one frame after other scripts have been setup.
                            if (!_HasOneFramePassed)
                            {
                                Delay = 1;
                            }

                            CallFunctionDelayed(Delay, () =>
                            {
                                PrimaryUser = a_ConsoleUser;
                                AddNewConsoleUser(a_ConsoleUser);
                                a_Callback?.Invoke(a_Success, a_ConsoleUser);
                            });
                        };

                    PrimaryConsoleUserModule.SignInPrimaryUser(SignInUserCallback, a_UserUniqueID);
                    _HasOneFramePassed = true;
                }
                else
                {
                    Debug.LogError("No Console User Module to handle this sign in request!");
                    a_Callback?.Invoke(false, null);
                }
            }
        }

        /// <summary>
        /// Sign into a console user, if successful a console user is returned from this method.
        /// </summary>
        public void SignInSecondaryUser(System.Action<bool, IConsoleUser> a_Callback, int a_RequestingJoystickID)
        {
            if (a_Callback != null)
            {
                if (PrimaryConsoleUserModule != null)
                {
                    bool _HasOneFramePassed = false;

                    System.Action<bool, IConsoleUser> SignInUserCallback = (a_Success, a_ConsoleUser) =>
                    {
                        int Delay = 0;

                        // WWise issue (console version specific maybe) where the primary user is sometimes not correctly set in the audio system. We only want to wait one frame after other scripts have been setup.
                        if (!_HasOneFramePassed)
                        {
                            Delay = 1;
                        }

                        CallFunctionDelayed(Delay, () =>
                        {
                            // Secondary users join AllUsers without ever touching PrimaryUser.
                            AddNewConsoleUser(a_ConsoleUser);
                            a_Callback?.Invoke(a_Success, a_ConsoleUser);
                        });
                    };

                    // There is no try/catch here, so the NotSupportedException thrown by the
                    // editor module reaches the caller.
                    PrimaryConsoleUserModule.SignInSecondaryUser(SignInUserCallback, a_RequestingJoystickID);
                    _HasOneFramePassed = true;
                }
                else
                {
                    Debug.LogError("No Console User Module to handle this secondary sign in request!");
                    a_Callback?.Invoke(false, null);
                }
            }
        }

        /// <summary>
        /// When a console user has been signed out. This will remove them from the list of signed in users.
        /// This is usually called by the respective console user module itself.
        /// </summary>
        /// <param name="a_ConsoleUsersSignedOut"></param>
        public void ConsoleUsersSignedOut(IConsoleUser[] a_ConsoleUsersSignedOut)
        {
            // The array must be non-null. Users are removed before the event fires, so handlers
            // already see AllUsers and PrimaryUser updated.
            for (int i = 0; i < a_ConsoleUsersSignedOut.Length; i++)
            {
                RemoveConsoleUser(a_ConsoleUsersSignedOut[i]);
            }

            OnConsoleUsersSignedOutEvent(a_ConsoleUsersSignedOut);
        }

        public void ConsoleUserSignedOut(IConsoleUser a_ConsoleUserSignedOut)
        {
            ConsoleUsersSignedOut(new IConsoleUser[] { a_ConsoleUserSignedOut });
        }

        /// <summary>
        /// Static, so it is shared across instances and scene loads. The key is the user ID
        /// followed by the icon size name, e.g. "Dummy_1" at Medium gives "Dummy_1Medium".
        /// </summary>
        private static Dictionary<string, Texture2D> m_CachedUserImagesDict = new Dictionary<string, Texture2D>();

        /// <summary>
        /// Gets the cached user image for a specific user. This was added due to the fact that loading a console user's image could take a few frames
        /// and this meant we ended up with multiple async calls and completions until the image was loaded. Better to cache after the first async call
        /// and return the cached image if we have one already, for any user before make a new async call.
        /// </summary>
        private static Texture2D GetCachedUserImageForUser(IConsoleUser a_ConsoleUser, UserIconSize a_IconSize)
        {
            if (a_ConsoleUser == null)
            {
                return null;
            }

            string ConsoleUserKey = a_ConsoleUser.UserUniqueID + a_IconSize;
            if (a_ConsoleUser != null && m_CachedUserImagesDict.ContainsKey(ConsoleUserKey))
            {
                return m_CachedUserImagesDict[ConsoleUserKey];
            }

            return null;
        }

        private static void SetCachedUserImageForUser(IConsoleUser a_ConsoleUser, UserIconSize a_IconSize, Texture2D a_CachedImage)
        {
            // a_ConsoleUser must be non-null. Any image already cached under the same key is
            // replaced.
            string ConsoleUserKey = a_ConsoleUser.UserUniqueID + a_IconSize;
            m_CachedUserImagesDict[ConsoleUserKey] = a_CachedImage;
        }

        public List<IConsoleUser> GetAllUsersKnownToConsole()
        {
            // Returns null with no module, not an empty list.
            if (PrimaryConsoleUserModule != null)
            {
                return PrimaryConsoleUserModule.GetAllUsersKnownToConsole();
            }

            return null;
        }

        /// <summary>
        /// Some platforms separate the operations and async callbacks which makes some things hard to work with. This is a wrapper function that will call the function in its own coroutine after waiting for the frame delay specified.
        /// This is used when a certain platform requires more setup before calling the desired function.
        /// </summary>
        /// <param name="a_FrameDelay"></param>
        /// <param name="a_Action"></param>
        private void CallFunctionDelayed(int a_FrameDelay, System.Action a_Action)
        {
            StartCoroutine(CallFunctionDelayed_Coroutine(a_FrameDelay, a_Action));
        }

        /// <summary>
        /// A delay of 0 or less never yields, so the action runs before StartCoroutine returns. A
        /// delay of 1 runs it next frame. The coroutine stops if the manager is disabled or
        /// destroyed.
        /// </summary>
        private System.Collections.IEnumerator CallFunctionDelayed_Coroutine(int a_FrameDelay, System.Action a_Action)
        {
            for (int i = 0; i < a_FrameDelay; i++)
            {
                yield return null;
            }

            a_Action.Invoke();
        }
    }
}
