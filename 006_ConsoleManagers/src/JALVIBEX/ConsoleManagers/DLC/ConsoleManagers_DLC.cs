/*
 * Routes DLC store and ownership requests to the first module chosen for the running platform.
 * DLCItem carries one product ID per platform, so a single list can describe the same DLC
 * everywhere.
 */
using System;
using UnityEngine;
using JALVIBEX.ConsoleManagers.User;

namespace JALVIBEX.ConsoleManagers.DLC
{
    public class DLCManager : ModularManagerBase<DLCManager, IDLCModule>
    {
        protected override void Awake()
        {
            base.Awake();

            MonoBehaviourSingletonPersistent<RootConsoleManager>.Instance.RegisterModularManagerForAutoInitialisation(this);
        }

        /// <summary>
        /// Adds no platform-specific modules; the choice is left entirely to the base class.
        /// </summary>
        protected override IDLCModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
        {
            return base.GetModuleForPlatform(a_Platform);
        }

        public void OpenDLCStore(IConsoleUser a_ConsoleUser)
        {
            // Without a module, the store request is dropped.
            if (m_ModulesList.Count > 0)
            {
                m_ModulesList[0].OpenDLCStore(a_ConsoleUser);
            }
        }

        public void DoesOwnDLC(IConsoleUser a_ConsoleUser, DLCItem[] a_DLCItems, Action<bool[], DLCItem[]> a_Callback)
        {
            // With no module for this platform nothing is owned.
            if (m_ModulesList.Count > 0)
            {
                m_ModulesList[0].DoesOwnDLC(a_ConsoleUser, a_DLCItems, a_Callback);
            }
            else
            {
                // The array matches the input length and is all false; for example, three items
                // give {false, false, false}.
                a_Callback(new bool[a_DLCItems.Length], a_DLCItems);
            }
        }
    }

    /// <summary>
    /// Value type holding each platform's ID; unset fields default to null, or to 0 for the Steam
    /// ID.
    /// </summary>
    public struct DLCItem
    {
        public string m_XboxOneID;
        public string m_PS4ID;
        public uint m_SteamID;
        public string m_SwitchID;

        public DLCItem(string a_XboxOneID, string a_PS4ID, uint a_SteamID, string a_SwitchID)
        {
            m_XboxOneID = a_XboxOneID;
            m_PS4ID = a_PS4ID;
            m_SteamID = a_SteamID;
            m_SwitchID = a_SwitchID;
        }
    }

    public interface IDLCModule : IModularModuleBase
    {
        void OpenDLCStore(IConsoleUser a_ConsoleUser);
        void DoesOwnDLC(IConsoleUser a_ConsoleUser, DLCItem[] a_DLCID, Action<bool[], DLCItem[]> a_Callback);
    }

}
