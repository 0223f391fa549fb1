/*
 * Turns a game-chosen presence ID into a PresenceOption and sends the current option to every
 * registered platform module for every console user. SetPresenceOptions must supply the option
 * table first. UpdatePresence(int) looks the ID up, and the private overload stores the match as
 * current and sends it to all users only when it differs from what was last sent. The stored
 * option is sent again when a user signs in or a module registers after initialisation.
 * ForceRefreshPresence clears the stored option so the same one goes out again.
 */
using UnityEngine;
using JALVIBEX.ExtendedMonoBehaviours;
using JALVIBEX.ConsoleManagers.User;

namespace JALVIBEX.ConsoleManagers.GamePresence
{
    /// <summary>
    /// This class handles the required logic for setting presence on the required consoles
    /// </summary>
    public class GamePresenceManager : ModularManagerBase<GamePresenceManager, IGamePresenceModule>
    {
        #region PUBLIC CLASSES/TYPES

        /// <summary>
        /// The list of presences that can be requested - these are abstract as they get @mapped to the specific presences needed on each platform.
        /// </summary>
        public class PresenceOption
        {
            public int m_PresenceUniqueID;
            public string m_PresenceStringID;
            public string m_PresenceNiceName;

            public PresenceOption(int a_PresenceUniqueID, string a_PresenceStringID, string a_PresenceNiceName)
            {
                m_PresenceUniqueID = a_PresenceUniqueID;
                m_PresenceStringID = a_PresenceStringID;
                m_PresenceNiceName = a_PresenceNiceName;
            }

            public override string ToString()
            {
                return "PresenceOption [" + m_PresenceUniqueID + " | " + m_PresenceStringID + " | " + m_PresenceNiceName + "]";
            }
        }
        #endregion

        #region PRIVATE VARIABLES/DATA
        /// <summary>
        /// Lookup table for UpdatePresence(int); it stays null until SetPresenceOptions is called,
        /// and while it is null every update is refused with an error.
        /// </summary>
        private PresenceOption[] m_AllPresenceOptions;

        /// <summary>
        /// The last option sent to the modules. It is compared by reference, so only a different
        /// PresenceOption instance triggers a resend. It is also what users who sign in later and
        /// modules registered later receive.
        /// </summary>
        private PresenceOption m_CurrentPresenceOption = null;
        #endregion

        #region MONOBEHAVIOUR IMPLEMENTATION
        protected override void Awake()
        {
            base.Awake();
            RootConsoleManager.Instance.RegisterModularManagerForAutoInitialisation(this);
        }

        public override void Initialise()
        {
            base.Initialise();
            // Removing before adding keeps a single subscription, because Initialise runs again on
            // every presence update.
            ConsoleUserManager.Instance.OnConsoleUserSignedIn -= ConsoleUserManager_Instance_OnConsoleUserSignedIn;
            ConsoleUserManager.Instance.OnConsoleUserSignedIn += ConsoleUserManager_Instance_OnConsoleUserSignedIn;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (ConsoleUserManager.Instance != null)
            {
                ConsoleUserManager.Instance.OnConsoleUserSignedIn -= ConsoleUserManager_Instance_OnConsoleUserSignedIn;
            }
        }

        private void ConsoleUserManager_Instance_OnConsoleUserSignedIn(IConsoleUser obj)
        {
            // Before any presence has been set there is nothing to send to the newly signed-in
            // user.
            if(m_CurrentPresenceOption != null)
            {
                UpdatePresenceForUser(obj, m_CurrentPresenceOption);
            }
        }

        protected override IGamePresenceModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
        {
            return base.GetModuleForPlatform(a_Platform);
        }

        public override void RegisterNewModule(IGamePresenceModule a_ModuleToRegister)
        {
            base.RegisterNewModule(a_ModuleToRegister);

            // A module registered after initialisation would otherwise miss the presence already
            // sent to the others, so it gets the current option for every user straight away.
            if(m_IsInitialised && m_CurrentPresenceOption != null)
            {
                for(int i = 0; i < ConsoleUserManager.Instance.AllUsers.Count; ++i)
                {
                    a_ModuleToRegister.UpdatePresence(ConsoleUserManager.Instance.AllUsers[i], m_CurrentPresenceOption);
                }
            }
        }
        #endregion

        #region PUBLIC FUNCTIONS
        public void SetPresenceOptions(PresenceOption[] a_PresenceOptions)
        {
            m_AllPresenceOptions = a_PresenceOptions;
        }

        public void UpdatePresence(int a_PresenceUniqueID)
        {
            if(m_AllPresenceOptions == null)
            {
                Debug.LogError("No presence options exist! Cannot update presence.");
                return;
            }

            // Linear search by ID; if two options share an ID, the first one in the array wins.
            for(int i = 0; i < m_AllPresenceOptions.Length; ++i)
            {
                if(m_AllPresenceOptions[i].m_PresenceUniqueID == a_PresenceUniqueID)
                {
                    UpdatePresence(m_AllPresenceOptions[i]);
                    return;
                }
            }

            Debug.LogError("No presence option with ID [" + a_PresenceUniqueID + "] exists! Cannot update presence.");
        }

        private void UpdatePresence(PresenceOption a_PresenceOption)
        {
            if(m_AllPresenceOptions == null)
            {
                Debug.LogError("No presence options exist! Cannot update presence!");
                return;
            }

            Initialise();

            // If this is the same instance as before, the modules already hold it, so nothing is
            // sent.
            if (m_CurrentPresenceOption != a_PresenceOption)
            {
                Debug.Log("Setting presence to [" + a_PresenceOption + "] (was [" + m_CurrentPresenceOption + "]).");

                m_CurrentPresenceOption = a_PresenceOption;

                for (int i = 0; i < ConsoleUserManager.Instance.AllUsers.Count; ++i)
                {
                    UpdatePresenceForUser(ConsoleUserManager.Instance.AllUsers[i], m_CurrentPresenceOption);
                }
            }
        }

        private void UpdatePresenceForUser(IConsoleUser a_ConsoleUser, PresenceOption a_PresenceOption)
        {
            for (int i = 0; i < m_ModulesList.Count; ++i)
            {
                m_ModulesList[i].UpdatePresence(a_ConsoleUser, m_CurrentPresenceOption);
            }
        }

        // To be called by user when e.g. language changed.

        public void ForceRefreshPresence()
        {
            PresenceOption previouslySetOption = m_CurrentPresenceOption;
            // Clearing the current option makes the change check in UpdatePresence pass, so the
            // same option goes to every user and module again. If nothing was set before, both
            // sides are null and nothing is sent.
            m_CurrentPresenceOption = null;
            UpdatePresence(previouslySetOption);            
        }
        #endregion



    }
}
