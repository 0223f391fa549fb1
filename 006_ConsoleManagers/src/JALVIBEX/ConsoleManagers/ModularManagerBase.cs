using System.Collections.Generic;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers
{
    /// <summary>
    /// A manager that RootConsoleManager initialises.
    /// </summary>
    public interface IModularManager
    {
        void Initialise();
    }

    /// <summary>
    /// Persistent singleton manager that hands its work to modules. On Initialise it asks
    /// GetModuleForPlatform for the running platform's module, puts it first in m_ModulesList and
    /// initialises every module. Modules can also be registered, before or after that.
    /// </summary>
    public abstract class ModularManagerBase<TManager, TModule> : MonoBehaviourSingletonPersistent<TManager>, IModularManager
        where TManager : MonoBehaviour
        where TModule : IModularModuleBase
    {
        protected List<TModule> m_ModulesList = new List<TModule>();

        protected bool m_IsInitialised = false;

        /// <summary>
        /// Runs once; later calls do nothing.
        /// </summary>
        public virtual void Initialise()
        {
            if (m_IsInitialised)
            {
                return;
            }

            m_IsInitialised = true;

            TModule platformModule = GetModuleForPlatform(RootConsoleManager.RunningPlatform);
            if (platformModule != null)
            {
                m_ModulesList.Insert(0, platformModule);
            }

            for (int i = 0; i < m_ModulesList.Count; i++)
            {
                m_ModulesList[i].Initialise(this);
            }
        }

        /// <summary>
        /// The module for the given platform, or none (the default).
        /// </summary>
        protected virtual TModule GetModuleForPlatform(SupportedModulePlatforms a_Platform)
        {
            return default(TModule);
        }

        /// <summary>
        /// Adds a module; once the manager is initialised the module is initialised at once.
        /// </summary>
        public virtual void RegisterNewModule(TModule a_ModuleToRegister)
        {
            if (a_ModuleToRegister == null || m_ModulesList.Contains(a_ModuleToRegister))
            {
                return;
            }

            m_ModulesList.Add(a_ModuleToRegister);

            if (m_IsInitialised)
            {
                a_ModuleToRegister.Initialise(this);
            }
        }

        protected virtual void OnDestroy()
        {
            for (int i = 0; i < m_ModulesList.Count; i++)
            {
                m_ModulesList[i].Shutdown();
            }
        }
    }
}
