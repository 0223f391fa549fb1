using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JALVIBEX.ExtendedMonoBehaviours;
using System;

namespace JALVIBEX.ConsoleManagers.Permissions
{
    /// <summary>
    /// This class handles the required logic for checking permissions on the required consoles
    /// </summary>
    public class PermissionsManager : ModularManagerBase<PermissionsManager, IPermissionsModule>
    {
        #region PUBLIC CLASSES/TYPES

        /// <summary>
        /// The list of permissions that can be requested - these are abstract as they get @mapped to the 
        /// specific permissions needed on each platform.
        /// </summary>
        public enum PermissionType
        {
            /// <summary>
            /// The cache is keyed by these values, so each type holds at most one cached result.
            /// </summary>
            USER_GENERATED_CONTENT,
            JOIN_ONLINE_SESSION,
            START_ONLINE_SESSION,
            TEXT_CHAT,
            VOICE_CHAT
        }

        /// <summary>
        /// This class is used to contain the data used for permission checking requests. 
        /// A "finished" delegate can be included and fired when check has completed.
        /// </summary>
        public class PermissionCheckData
        {
            public PermissionType m_PermissionType;
            public string m_ActionNiceName;
            public Action<bool> m_Callback;
            /// <summary>
            /// The constructor always overwrites this default.
            /// </summary>
            public bool m_ShowPlatformPopupIfFailed = true;

            /// <summary>
            /// Fires the call back (if it exists) and caches the result.
            /// </summary>
            /// <param name="a_Result"></param>
            public void FireCallback(bool a_Result, bool a_ShouldCacheResult = true)
            {
                // Results served from the cache pass false, so they are not written back.
                if (a_ShouldCacheResult)
                {
                    PermissionsManager.AddCachedPermission(m_PermissionType, a_Result);
                }

                if (m_Callback != null)
                {
                    m_Callback(a_Result);
                }
            }

            public PermissionCheckData(PermissionType a_PermissionType, string a_ActionNiceName, Action<bool> a_Callback, bool a_ShowPlatformPopupIfFailed)
            {
                m_PermissionType = a_PermissionType;
                m_ActionNiceName = a_ActionNiceName;
                m_Callback = a_Callback;
                m_ShowPlatformPopupIfFailed = a_ShowPlatformPopupIfFailed;
            }
        }
        #endregion

        /// <summary>
        /// Raised only by ShowErrorPopupManually. The arguments are the title, then the message.
        /// </summary>
        public static event Action<string, string> OnErrorMessageToBeDisplayed; // TITLE, MESSAGE

        #region PRIVATE VARIABLES/DATA
        /// <summary>
        /// Static and keyed by type: one result per permission, shared by all instances and kept
        /// until ClearCachedPermissions.
        /// </summary>
        private static Dictionary<PermissionType, bool> m_CachedPermissionRequestItems = new Dictionary<PermissionType, bool>();
        #endregion

        #region MONOBEHAVIOUR IMPLEMENTATION
        protected override void Awake()
        {
            base.Awake();
            RootConsoleManager.Instance.RegisterModularManagerForAutoInitialisation(this);
        }

        protected override IPermissionsModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
        {
            return base.GetModuleForPlatform(a_Platform);
        }
        #endregion

        #region PUBLIC FUNCTIONS
        public override void Initialise()
        {
            if (!m_IsInitialised)
            {
                // The default module is added only on the first Initialise call.
                RegisterNewModule(new DefaultPermissionsModule());
            }

            base.Initialise();
        }

        /// <summary>
        /// Returns null when nothing is cached. A module is never asked.
        /// </summary>
        public bool? CheckForCachedPermission(PermissionType a_PermissionType)
        {
            if (HasCachedPermission(a_PermissionType))
            {
                return GetCachedPermission(a_PermissionType);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This function is used to check for a specific permission, return a bool result via callback function, and ask for permission (which fires an automatic popup)
        /// </summary>
        /// <param name="a_PermissionType">the permission requested</param>
        /// <param name="a_ActionNiceName">a contextual string explaning why the permission is required, i.e. "make online purchases". This text appears in popups to help explain why the permission is required</param>
        /// <param name="a_Callback">The callback used to return the permission request result</param>
        /// <param name="a_ShowPlatformPopupIfFailed">Should the platform class show the popup if there is a failure</param>
        /// <param name="a_IgnoreCache">Should we ignore a cached result if it is available</param>
        public void CheckForPermission(PermissionType a_PermissionType, string a_ActionNiceName, Action<bool> a_Callback, bool a_ShowPlatformPopupIfFailed = true, bool a_IgnoreCache = false)
        {
            // Setup permission check data
            PermissionCheckData permissionCheckData = new PermissionCheckData(a_PermissionType, a_ActionNiceName, a_Callback, a_ShowPlatformPopupIfFailed);

            // Return cached results if we don't want to ignore the cache, and a popup isn't guaranteed to be waiting
            if (!a_IgnoreCache)
            {
                if (HasCachedPermission(a_PermissionType))
                {
                    bool cachePermission = GetCachedPermission(a_PermissionType);

                    // If the popup isn't guaranteed to be coming, just return the data normally
                    if (!(!cachePermission && a_ShowPlatformPopupIfFailed))
                    {
                        StartCoroutine(FireCallbackDelayed(permissionCheckData, cachePermission));
                        return;
                    }

                }
            }

            // Otherwise, it means we are either ignoring the cache, or we don't have a cached result (of either false, or true without popups)
            for (int i = 0; i < m_ModulesList.Count; ++i)
            {
                if (m_ModulesList[i].CheckForPermission(permissionCheckData))
                {
                    return;
                }
            }

            Debug.LogError("None of the Permissions Manager Modules were able to check for permissions!");
        }

        private IEnumerator FireCallbackDelayed(PermissionCheckData a_PCD, bool a_Result)
        {
            yield return null; // Callbacks should be delayed by a frame

            // False here, because the value already came from the cache.
            a_PCD.FireCallback(a_Result, false);
        }

        // This method is used only if the platform doesn't handle it automatically - i.e. our network permission - which is just a connection.
        public void ShowErrorPopupManually(PermissionCheckData a_PCD)
        {
            string title = "Permission Error";
            // The nice name is inserted mid-sentence. For example, "make online purchases" gives
            // "You are unable to make online purchases because of permission settings on your
            // account."
            string message = "You are unable to " + a_PCD.m_ActionNiceName + " because of permission settings on your account.";

            if (OnErrorMessageToBeDisplayed != null)
            {
                OnErrorMessageToBeDisplayed(title, message);
            }
            else
            {
                Debug.LogError("Error - needed to show a popup manually to display permission error, but no listener has been subscribed to the PermissionsManager.OnErrorMessageToBeDisplayed event!\n" + title + "\n" + message);
            }
        }

        private static void AddCachedPermission(PermissionType a_PermissionType, bool a_Result)
        {
            // Overwriting is allowed. A flipped value is only logged as a warning.
            if (m_CachedPermissionRequestItems.ContainsKey(a_PermissionType) && m_CachedPermissionRequestItems[a_PermissionType] != a_Result)
            {
                Debug.LogWarning("You are replacing a cached permission with the opposite result - this seems unusual...");
            }

            m_CachedPermissionRequestItems[a_PermissionType] = a_Result;
        }

        private static bool HasCachedPermission(PermissionType a_PermissionType)
        {
            return m_CachedPermissionRequestItems.ContainsKey(a_PermissionType);
        }

        private static bool GetCachedPermission(PermissionType a_PermissionType)
        {
            // Callers check HasCachedPermission first. A miss here logs an error and yields false.
            if (m_CachedPermissionRequestItems.ContainsKey(a_PermissionType))
            {
                return m_CachedPermissionRequestItems[a_PermissionType];
            }
            else
            {
                Debug.LogError("Trying to get a cached permission when it hasnt been cached yet! Defaulting to FALSE!");
                return false;
            }
        }

        public static void ClearCachedPermissions()
        {
            m_CachedPermissionRequestItems.Clear();
        }

        #endregion
    }
}
