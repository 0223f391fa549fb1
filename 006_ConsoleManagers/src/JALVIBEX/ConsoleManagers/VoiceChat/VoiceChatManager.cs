/*
 * Fronts the voice chat system by forwarding calls to the first registered voice chat module,
 * which is picked on first use and then kept. With no module registered, StartVoiceChat and the
 * single-channel add and remove calls invoke their callback at once so callers are not left
 * waiting. In the same case, the query methods return false or null. Initialise subscribes to the
 * multiplayer session manager so that session changes reach the module, and Update ticks every
 * registered module each frame. AddAllLocallySignedInUsersToChatClient links this manager to the
 * console user manager by adding each signed-in local user to a channel.
 */
using System;
using System.Collections.Generic;
using JALVIBEX.ConsoleManagers.MPSession;
using JALVIBEX.ConsoleManagers.User;

namespace JALVIBEX.ConsoleManagers.VoiceChat
{
    public class VoiceChatManager : ModularManagerBase<VoiceChatManager, IVoiceChatModule>
    {
        private IVoiceChatModule m_PrimaryVoiceChatModule;
        private IVoiceChatModule PrimaryVoiceChatModule
        {
            get
            {
                // The first module is cached the first time this is read after one is registered.
                // Once set, a module registered later is never picked up here.
                if (m_PrimaryVoiceChatModule == null
                    && m_ModulesList.Count > 0)
                {
                    m_PrimaryVoiceChatModule = m_ModulesList[0];
                }

                return m_PrimaryVoiceChatModule;
            }
        }

        public float m_LastDBLevel { get; set; }
        public float m_OpenMicMinimumPercentage { get; set; }

        #region Monobehaviour

        protected override void Awake()
        {
            base.Awake();
            MonoBehaviourSingletonPersistent<RootConsoleManager>.Instance.RegisterModularManagerForAutoInitialisation(this);
        }

        protected override IVoiceChatModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
        {
            return base.GetModuleForPlatform(a_Platform);
        }

        #endregion MonoBehaviour

        #region Modular Functions

        public override void Initialise()
        {
            base.Initialise();

            // If the session manager does not exist at this point, no subscription is made, and
            // only RefreshMultiplayerSession will pass sessions to the module.
            if (MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance != null)
            {
                // Unsubscribing first means that calling Initialise again does not attach the
                // handler twice, which would forward each session change twice.
                MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.OnMultiplayerSessionChanged -= MultiplayerSessionManager_OnMultiplayerSessionChanged;
                MonoBehaviourSingletonPersistent<MultiplayerSessionManager>.Instance.OnMultiplayerSessionChanged += MultiplayerSessionManager_OnMultiplayerSessionChanged;
            }
        }

        private void Update()
        {
            foreach (IVoiceChatModule VoiceModule in m_ModulesList)
            {
                // Every module gets this per-frame tick, not just the primary one that the other
                // calls are routed to.
                VoiceModule.UpdateLoop();
            }
        }

        public void RefreshMultiplayerSession(IMultiplayerSession a_MultiplayerSession)
        {
            // Lets a caller push the current session by hand, through the same path as the change
            // event.
            MultiplayerSessionManager_OnMultiplayerSessionChanged(a_MultiplayerSession);
        }

        private void MultiplayerSessionManager_OnMultiplayerSessionChanged(IMultiplayerSession a_MultiplayerSession)
        {
            if (PrimaryVoiceChatModule != null)
            {
                PrimaryVoiceChatModule.MultiplayerSessionUpdated(a_MultiplayerSession);
            }
        }

        #endregion Modular Functions

        public bool IsVoiceChatPossible()
        {
            if (PrimaryVoiceChatModule != null)
            {
                // Returns true as soon as any module is registered; the module's own state is not
                // checked.
                return true;
            }

            return false;
        }

        public void StartVoiceChat(Action a_OnVoiceChatStarted = null)
        {
            if (PrimaryVoiceChatModule != null)
            {
                PrimaryVoiceChatModule.StartVoiceChat(a_OnVoiceChatStarted);
            }
            else
            {
                // With no module, the callback still runs, immediately and synchronously, so a
                // caller waiting on it can continue.
                a_OnVoiceChatStarted?.Invoke();
            }
        }

        public void EndVoiceChat()
        {
            if (PrimaryVoiceChatModule != null)
            {
                PrimaryVoiceChatModule.EndVoiceChat();
            }
        }

        public List<IVoiceChatUser> GetVoiceChatUsers()
        {
            if (PrimaryVoiceChatModule != null)
            {
                return PrimaryVoiceChatModule.GetVoiceChatUsers();
            }

            // Returns null rather than an empty list when no module exists, so callers must check
            // for null.
            return null;
        }

        /// <summary>
        /// Add new user to specific channel
        /// </summary>
        public void AddUserToChatChannel(IConsoleUser a_ConsoleUser, int a_ChatChannel, Action a_OnUserAddedCallback = null)
        {
            if (PrimaryVoiceChatModule != null)
            {
                PrimaryVoiceChatModule.AddUserToChatChannel(a_ConsoleUser, a_ChatChannel, a_OnUserAddedCallback);
            }
            else
            {
                a_OnUserAddedCallback?.Invoke();
            }
        }

        /// <summary>
        /// Remove user from specific channel
        /// </summary>
        public void RemoveUserFromChatChannel(IConsoleUser a_ConsoleUSer, int a_ChatChannel, Action a_OnUserRemovedCallback = null)
        {
            if (PrimaryVoiceChatModule != null)
            {
                PrimaryVoiceChatModule.RemoveUserFromChatChannel(a_ConsoleUSer, a_ChatChannel, a_OnUserRemovedCallback);
            }
            else
            {
                a_OnUserRemovedCallback?.Invoke();
            }
        }

        /// <summary>
        /// Remove user from all chat channels
        /// </summary>
        public void RemoveUserFromAllChatChannels(IConsoleUser a_ConsoleUser, Action<List<int>> a_OnUserRemovedCallback)
        {
            if (PrimaryVoiceChatModule != null)
            {
                // Unlike the single-channel calls, the callback is not invoked when no module is
                // registered.
                PrimaryVoiceChatModule.RemoveUserFromAllChatChannels(a_ConsoleUser, a_OnUserRemovedCallback);
            }
        }

        /// <summary>
        /// Uses ConsoleUserManager.AllUsers
        /// </summary>
        public void AddAllLocallySignedInUsersToChatClient(int a_ChatChannel)
        {
            // This is the live list that sign-ins and sign-outs change. Each user is added one at
            // a time with no completion callback, and an empty list adds nobody.
            List<IConsoleUser> UserList = MonoBehaviourSingletonPersistent<ConsoleUserManager>.Instance.AllUsers;

            for (int i = 0; i < UserList.Count; i++)
            {
                AddUserToChatChannel(UserList[i], a_ChatChannel);
            }
        }
    }
}
