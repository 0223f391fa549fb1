using UnityEngine;

namespace JALVIBEX.ConsoleManagers
{
    /// <summary>
    /// One platform's implementation of a manager's service.
    /// </summary>
    public interface IModularModuleBase
    {
        /// <summary>
        /// Called once by the owning manager, which is passed in (modules run their coroutines on it).
        /// </summary>
        void Initialise(MonoBehaviour a_ModularManagerMB);

        /// <summary>
        /// Called when the owning manager is destroyed.
        /// </summary>
        void Shutdown();
    }
}
