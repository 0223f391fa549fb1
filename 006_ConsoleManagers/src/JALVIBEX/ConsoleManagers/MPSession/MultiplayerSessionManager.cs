using System.Collections.Generic;
using UnityEngine;
using JALVIBEX.ExtendedMonoBehaviours;
using JALVIBEX.ConsoleManagers.User;

namespace JALVIBEX.ConsoleManagers.MPSession
{
    /// <summary>
    /// This class handles the required logic for multiplayer sessions on the required consoles
    /// </summary>
    public class MultiplayerSessionManager : ModularManagerBase<MultiplayerSessionManager, IMultiplayerSessionModule>
    {
        public const int MULTIPLAYER_SESSION_RESERVATION_HIDDEN_CHAT_MESSAGE_ID = 99;
        public const int MULTIPLAYER_SESSION_PLAYEDWITHME_HIDDEN_CHAT_MESSAGE_ID = 100;

        #region PRIVATE DATA/VARIABLES
        /// <summary>
        /// Set lazily by PrimaryMultiplayerSessionModule. Once set, it stays fixed.
        /// </summary>
        private IMultiplayerSessionModule m_PrimaryMultiplayerSessionModule = null;

        /// <summary>
        /// A one-way latch set by ReadyForGameInviteEvents. Until it is set, accepted invites are
        /// held rather than fired.
        /// </summary>
        private bool m_ReadyToFireJoinMultiplayerFromInviteEvent = false;
        /// <summary>
        /// Holds only the latest invite accepted before the latch is set. An earlier invite is
        /// overwritten.
        /// </summary>
        private IJoinMultiplayerSessionData m_CachedJoinMultiplayerSessionDataFromInvite;

        /// <summary>
        /// The first registered module, fixed on the first read that finds the list non-empty.
        /// While no module exists this is null, and every call below then falls back or does
        /// nothing.
        /// </summary>
        private IMultiplayerSessionModule PrimaryMultiplayerSessionModule
        {
            get
            {
                if (m_PrimaryMultiplayerSessionModule == null && m_ModulesList.Count > 0)
                {
                    m_PrimaryMultiplayerSessionModule = m_ModulesList[0];
                }

                return m_PrimaryMultiplayerSessionModule;
            }
        }

        private IMultiplayerSession m_CurrentMultiplayerSession = null;
        private IJoinMultiplayerSessionData m_LastJoinedMultiplayerSessionData;
        #endregion

        #region MONOBEHAVIOUR IMPLEMENTATION
        protected override void Awake()
        {
            base.Awake();
            RootConsoleManager.Instance.RegisterModularManagerForAutoInitialisation(this);
        }

        protected override IMultiplayerSessionModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
        {
            // Ignores the platform, so this manager always gets the editor module.
            return new EditorMultiplayerSessionModule();
        }
        #endregion

        #region PUBLIC FUNCTIONS

        // Events
        public event System.Action<IMultiplayerSession> OnMultiplayerSessionChanged;
        public event System.Action<IJoinMultiplayerSessionData> OnJoinMultiplayerFromInvite;

        // Variable accessors
        // Current multiplayer session
        public IMultiplayerSession CurrentMultiplayerSession
        {
            get { return m_CurrentMultiplayerSession; }
            // The event fires on every set, including setting the same session again or null.
            set
            {
                m_CurrentMultiplayerSession = value;

                Debug.Log("Setting current multiplayer session: " + ((value != null) ? value.ToString() : "NULL"));

                if (OnMultiplayerSessionChanged != null)
                {
                    OnMultiplayerSessionChanged(m_CurrentMultiplayerSession);
                }
            }
        }

        // Last joined multiplayer session
        public IJoinMultiplayerSessionData LastJoinedMultiplayerSessionData
        {
            get { return m_LastJoinedMultiplayerSessionData; }
            private set { m_LastJoinedMultiplayerSessionData = value; }
        }

        // Invite related functions
        public void ReadyForGameInviteEvents()
        {
            // Only the first call does anything. Later calls are no-ops.
            if (m_ReadyToFireJoinMultiplayerFromInviteEvent == false)
            {
                // The latch is set before the replay, so OnAcceptedJoinMultiplayerSessionInvite
                // fires the event instead of caching the data again.
                m_ReadyToFireJoinMultiplayerFromInviteEvent = true;

                if (m_CachedJoinMultiplayerSessionDataFromInvite != null)
                {
                    // If there is data from a cached join request - use it
                    OnAcceptedJoinMultiplayerSessionInvite(m_CachedJoinMultiplayerSessionDataFromInvite);
                    // Cleared after the replay. If nothing has subscribed to
                    // OnJoinMultiplayerFromInvite by then, that invite is lost.
                    m_CachedJoinMultiplayerSessionDataFromInvite = null;
                }
            }
        }

        public void OnAcceptedJoinMultiplayerSessionInvite(IJoinMultiplayerSessionData a_JoinSessionData)
        {
            Debug.Log("Accepted join multiplayer session. Firing event. IJoinMultiplayerSessionData = " + ((a_JoinSessionData != null) ? a_JoinSessionData.GetType().ToString() : "NULL"));

            // If we are ready to fire the event - We'll get the callback in OnJoinMultiplayerFromInvite - this is what the owning game class would expect
            if (m_ReadyToFireJoinMultiplayerFromInviteEvent == true)
            {
                if (OnJoinMultiplayerFromInvite != null)
                {
                    OnJoinMultiplayerFromInvite(a_JoinSessionData);
                }
            }
            // Otherwise, we'll just cache it for now. It'll get used as soon as the game registers as ready to handle has accepted a game joined from the platform
            else
            {
                // Null join data stored here means nothing is replayed later.
                m_CachedJoinMultiplayerSessionDataFromInvite = a_JoinSessionData;
            }
        }

        // Leave multiplayer session
        public void LeaveSession(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, System.Action<bool> a_Callback)
        {
            // Without a module the callback still fires, with false.
            if (PrimaryMultiplayerSessionModule != null)
            {
                PrimaryMultiplayerSessionModule.LeaveSession(a_ConsoleUser, a_MultiplayerSession, a_Callback);
                return;
            }
            else
            {
                if (a_Callback != null)
                {
                    a_Callback(false);
                }
            }
        }

        // Tell Sessions that the user has started a multiplayer game
        public void MultiplayerRoundStarted(IConsoleUser a_ConsoleUser, int a_GameplayMode)
        {
            if (PrimaryMultiplayerSessionModule != null)
            {
                PrimaryMultiplayerSessionModule.MultiplayerRoundStarted(a_ConsoleUser, a_GameplayMode);
            }
        }

        // Tell Sessions that the user has ended a multiplayer game
        public void MultiplayerRoundEnded(IConsoleUser a_ConsoleUser)
        {
            if (PrimaryMultiplayerSessionModule != null)
            {
                PrimaryMultiplayerSessionModule.MultiplayerRoundEnded(a_ConsoleUser);
            }
        }

        // Create a new multiplayer session
        public void CreateNewMultiplayerSession(IConsoleUser a_ConsoleUser, MultiplayerSessionVisibility a_Visibility, string a_SessionID, int a_NumPlayers, List<KeyValuePair<string, string>> a_CustomProperties, System.Action<MultiplayerSessionErrorStatus, IMultiplayerSession> a_Callback)
        {
            if (PrimaryMultiplayerSessionModule != null)
            {
                PrimaryMultiplayerSessionModule.CreateNewMultiplayerSession(a_ConsoleUser, a_Visibility, a_SessionID, a_NumPlayers, a_CustomProperties, a_Callback);
                return;
            }
            else
            {
                // Reports NO_MODULE with a null session when no module is registered.
                if (a_Callback != null)
                {
                    a_Callback(MultiplayerSessionErrorStatus.NO_MODULE, null);
                }
            }
        }

        public void BecomeHost(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession)
        {
            if (PrimaryMultiplayerSessionModule != null)
            {
                PrimaryMultiplayerSessionModule.BecomeHost(a_ConsoleUser, a_MultiplayerSession);
            }
        }

        // Join existing multiplayer session
        public void JoinExistingMultiplayerSession(IConsoleUser a_ConsoleUser, IJoinMultiplayerSessionData a_JoinSessionData, System.Action<MultiplayerSessionErrorStatus, IMultiplayerSession> a_Callback)
        {
            // If the join data gets passed to us to the Join command - we must cache it for future retrieval
            LastJoinedMultiplayerSessionData = a_JoinSessionData;

            // LastJoinedMultiplayerSessionData was recorded above, before dispatch. It therefore
            // holds the data even when no module exists or the join fails.
            if (PrimaryMultiplayerSessionModule != null)
            {
                PrimaryMultiplayerSessionModule.JoinExistingMultiplayerSession(a_ConsoleUser, a_JoinSessionData, a_Callback);
                return;
            }
            else
            {
                if (a_Callback != null)
                {
                    // Reports NO_MODULE with a null session; LastJoinedMultiplayerSessionData
                    // keeps the data regardless.
                    a_Callback(MultiplayerSessionErrorStatus.NO_MODULE, null);
                }
            }
        }

        // Invite a list of users to your multiplayer session
        public void InviteFriendsToSession(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, string a_InviteMessage)
        {
            if (PrimaryMultiplayerSessionModule != null)
            {
                PrimaryMultiplayerSessionModule.InviteFriendsToSession(a_ConsoleUser, a_MultiplayerSession, a_InviteMessage);
            }
        }

        // Reserve a session slot for a friend and send the reservation ID to them in a message
        public void ReserveSlotForUser(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession, string a_TargetUserUniqueID, System.Action<bool, string, string> a_SlotReservedCallback)
        {
            // With no module, a_SlotReservedCallback is never invoked.
            if (PrimaryMultiplayerSessionModule != null)
            {
                PrimaryMultiplayerSessionModule.ReserveSlotForUser(a_ConsoleUser, a_MultiplayerSession, a_TargetUserUniqueID, a_SlotReservedCallback);
            }
        }

        // Reserve a session slot given to you by another friend
        public void ReceivedSlotReservationData(string a_ReservationId, string a_TargetUserUniqueID)
        {
            // Forwarded only when a module exists and the target matches the last valid primary
            // user's ID. Otherwise the data is dropped.
            if (PrimaryMultiplayerSessionModule != null)
            {
                // make sure we're the one being targeted before doing anything	
                if (ConsoleUserManager.Instance != null && ConsoleUserManager.Instance.LastValidPrimaryUser != null && ConsoleUserManager.Instance.LastValidPrimaryUser.UserUniqueID == a_TargetUserUniqueID)
                {
                    PrimaryMultiplayerSessionModule.ReceivedSlotReservationData(a_ReservationId, a_TargetUserUniqueID);
                }
            }
        }

        // Make session hidden from friends
        public void MakeSessionHiddenFromFriends(IConsoleUser a_ConsoleUser, IMultiplayerSession a_MultiplayerSession)
        {
            if (PrimaryMultiplayerSessionModule != null)
            {
                PrimaryMultiplayerSessionModule.MakeSessionHiddenFromFriends(a_ConsoleUser, a_MultiplayerSession);
            }
        }
        #endregion
    }

    /// <summary>
    /// Generic implementation of IJoinMultiplayerSessionData
    /// </summary>
    public class GenericJoinMultiplayerSessionData : IJoinMultiplayerSessionData
    {
        // the session ID
        public readonly string SessionID;

        // Did this session information come from a game invitation
        public bool IsFromAGameInvite { get { return false; } }

        /// <summary>
        /// IsFromAGameInvite is always false for this type, whatever ID is given.
        /// </summary>
        public GenericJoinMultiplayerSessionData(string a_SessionID)
        {
            this.SessionID = a_SessionID;
        }
    }

    /// <summary>
    /// Cheat for invite data
    /// </summary>
    public class EditorCheatInviteMultiplayerSessionData : IJoinMultiplayerSessionData
    {
        // Did this session information come from a game invitation
        public bool IsFromAGameInvite { get { return true; } }
    }
}
