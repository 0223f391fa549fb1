/*
 * Routes profile display and icon requests to the registered platform modules in registration
 * order, stopping at the first module that accepts the request. Icons that load successfully are
 * kept in an in-memory list keyed by target user ID and icon size. A later request for the same
 * pair is then answered synchronously from that list without asking any module. Failed loads are
 * not cached, so they are tried again on the next request.
 */
using JALVIBEX.ConsoleManagers.User;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.UserProfileDisplay
{
    public class UserProfileDisplayManager : ModularManagerBase<UserProfileDisplayManager, IUserProfileDisplayModule>
    {
        /// <summary>
        /// One cache entry; the same user ID at a different icon size is stored as a separate
        /// entry.
        /// </summary>
        private class CachedUserIconDownload
        {
            public CachedUserIconDownload(string a_TargetUserID, ConsoleUserManager.UserIconSize a_IconSize, Texture2D a_Texture2D)
            {
                m_TargetUserID = a_TargetUserID;
                m_IconSize = a_IconSize;
                m_Texture2D = a_Texture2D;
            }

            public string m_TargetUserID;
            public ConsoleUserManager.UserIconSize m_IconSize;
            public Texture2D m_Texture2D;
        }

        private List<CachedUserIconDownload> m_CachedUserIconDownloads = new List<CachedUserIconDownload>();

        #region Monobehaviour

        protected override void Awake()
        {
            base.Awake();
            MonoBehaviourSingletonPersistent<RootConsoleManager>.Instance.RegisterModularManagerForAutoInitialisation(this);
        }

        #endregion Monobehaviour

        protected override IUserProfileDisplayModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
        {
            return base.GetModuleForPlatform(a_Platform);
        }

        public void ShowUserProfile(IConsoleUser a_RequestingUser, string a_TargetUserID)
        {
            for (int i = 0; i < m_ModulesList.Count; i++)
            {
                // A module returns true when it handled the profile, and later modules are not
                // asked. With no modules registered, nothing happens.
                if (m_ModulesList[i].ShowUserProfile(a_RequestingUser, a_TargetUserID))
                {
                    break;
                }
            }
        }

        public void GetUserIconAsync(IConsoleUser a_RequestingUser, string a_TargetUserID, ConsoleUserManager.UserIconSize a_IconSize, Action<bool, Texture2D> a_Callback)
        {
            CachedUserIconDownload CachedDownload = GetCachedUserIconDownload(a_TargetUserID, a_IconSize);
            if (CachedDownload != null)
            {
                // On a cache hit the callback runs before this method returns, not on a later
                // frame.
                a_Callback?.Invoke(true, CachedDownload.m_Texture2D);
                return;
            }

            for (int i = 0; i < m_ModulesList.Count; i++)
            {
                // A module returns true if it took the request. Its wrapped callback may fire
                // later, and it caches the texture only on success before passing the result on.
                if (m_ModulesList[i].GetUserIconAsync(a_RequestingUser, a_TargetUserID, a_IconSize,
                (bool a_Success, Texture2D a_Texture2D) =>
                {
                    if (a_Success)
                    {
                        AddCachedUserIconDownload(a_TargetUserID, a_IconSize, a_Texture2D);
                    }

                    a_Callback?.Invoke(a_Success, a_Texture2D);
                }))
                {
                    return;
                }
            }

            // Reached when there are no modules or none accepted the request, so the caller still
            // receives a failure result.
            a_Callback?.Invoke(false, null);
        }

        private CachedUserIconDownload GetCachedUserIconDownload(string a_TargetUserID, ConsoleUserManager.UserIconSize a_IconSize)
        {
            for (int i = 0; i < m_CachedUserIconDownloads.Count; i++)
            {
                // A linear search that returns the first match. Two loads in flight for the same
                // pair can both add entries, and the earlier one is the entry found.
                if (m_CachedUserIconDownloads[i].m_TargetUserID == a_TargetUserID
                    && m_CachedUserIconDownloads[i].m_IconSize == a_IconSize)
                {
                    return m_CachedUserIconDownloads[i];
                }
            }

            return null;
        }

        private void AddCachedUserIconDownload(string a_TargetUserID, ConsoleUserManager.UserIconSize a_IconSize, Texture2D a_Texture2D)
        {
            CachedUserIconDownload NewDownload = new CachedUserIconDownload(a_TargetUserID, a_IconSize, a_Texture2D);
            // Appends without checking for an existing entry, and nothing in this class removes
            // entries, so the list grows with each distinct successful load.
            m_CachedUserIconDownloads.Add(NewDownload);
        }
    }
}
