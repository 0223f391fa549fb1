using System.Collections.Generic;
using JALVIBEX.ConsoleManagers.GOGConsoleRoot;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers
{
    /// <summary>
    /// Persistent root of the console managers. It holds the ConsoleManagerConfig, brings up the
    /// platform's root module (the platform SDK, updated every frame) and, at Start, initialises
    /// every manager registered with RegisterModularManagerForAutoInitialisation; a manager that
    /// registers later is initialised at once.
    /// </summary>
    public class RootConsoleManager : MonoBehaviourSingletonPersistent<RootConsoleManager>
    {
        [SerializeField]
        private ConsoleManagerConfig m_ConsoleManagerConfig = null;

        private List<IModularManager> m_ManagersToInitialise = new List<IModularManager>();

        private List<IRootConsoleModule> m_RootModules = new List<IRootConsoleModule>();

        private bool m_IsInitialised = false;

        /// <summary>
        /// The platform family the managers pick their modules for: Editor when running in the
        /// editor; the desktop players are the GOG build; anything else counts as PC.
        /// </summary>
        public static SupportedModulePlatforms RunningPlatform
        {
            get
            {
                if (Application.isEditor)
                {
                    return SupportedModulePlatforms.Editor;
                }

                switch (Application.platform)
                {
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.LinuxPlayer:
                        return SupportedModulePlatforms.GOG;
                    default:
                        return SupportedModulePlatforms.PC;
                }
            }
        }

        /// <summary>
        /// The assigned config, else the "ConsoleManagerConfig" resource, else an in-memory one with
        /// the defaults.
        /// </summary>
        public ConsoleManagerConfig ConsoleManagerConfig
        {
            get
            {
                if (m_ConsoleManagerConfig == null)
                {
                    m_ConsoleManagerConfig = Resources.Load<ConsoleManagerConfig>(nameof(ConsoleManagerConfig));

                    if (m_ConsoleManagerConfig == null)
                    {
                        m_ConsoleManagerConfig = ScriptableObject.CreateInstance<ConsoleManagerConfig>();
                    }
                }

                return m_ConsoleManagerConfig;
            }
        }

        public void RegisterModularManagerForAutoInitialisation(IModularManager a_Manager)
        {
            if (a_Manager == null || m_ManagersToInitialise.Contains(a_Manager))
            {
                return;
            }

            m_ManagersToInitialise.Add(a_Manager);

            if (m_IsInitialised)
            {
                a_Manager.Initialise();
            }
        }

        private void Start()
        {
            Initialise();
        }

        private void Initialise()
        {
            if (m_IsInitialised)
            {
                return;
            }

            m_IsInitialised = true;

            if (RunningPlatform == SupportedModulePlatforms.GOG)
            {
                m_RootModules.Add(new GOGRootConsoleManager());
            }

            for (int i = 0; i < m_RootModules.Count; i++)
            {
                m_RootModules[i].Initialise(this);
            }

            // A copy, as a manager may register another one while initialising.
            IModularManager[] managers = m_ManagersToInitialise.ToArray();
            for (int i = 0; i < managers.Length; i++)
            {
                managers[i].Initialise();
            }
        }

        private void Update()
        {
            for (int i = 0; i < m_RootModules.Count; i++)
            {
                m_RootModules[i].UpdateLoop();
            }
        }

        private void OnDestroy()
        {
            for (int i = 0; i < m_RootModules.Count; i++)
            {
                m_RootModules[i].Shutdown();
            }

            m_RootModules.Clear();
        }
    }
}
