using Galaxy.Api;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.GOGConsoleRoot
{
    /// <summary>
    /// Root module of the GOG build: starts the Galaxy SDK with the config's client credentials and
    /// lets it deliver its listener calls every frame.
    /// </summary>
    public class GOGRootConsoleManager : IRootConsoleModule
    {
        /// <summary>
        /// True once the Galaxy SDK has started.
        /// </summary>
        public static bool IsInitialised { get; private set; } = false;

        public void Initialise(MonoBehaviour a_RootConsoleManager)
        {
            ConsoleManagerConfig config = ((RootConsoleManager)a_RootConsoleManager).ConsoleManagerConfig;

            try
            {
                GalaxyInstance.Init(new InitParams(config.m_GOGClientID, config.m_GOGClientSecret));
                IsInitialised = true;
            }
            catch (GalaxyInstance.Error e)
            {
                Debug.LogError($"[GOGRootConsoleManager] Could not start GOG Galaxy: {e}.");
                IsInitialised = false;
            }
        }

        public void UpdateLoop()
        {
            if (IsInitialised)
            {
                GalaxyInstance.ProcessData();
            }
        }

        public void Shutdown()
        {
            if (IsInitialised)
            {
                GalaxyInstance.Shutdown();
                IsInitialised = false;
            }
        }
    }
}
