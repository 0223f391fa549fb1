/*
 * Root-level module contract that adds an UpdateLoop call to the base module members.
 */
using UnityEngine;

namespace JALVIBEX.ConsoleManagers
{
    public interface IRootConsoleModule : IModularModuleBase
    {
        void UpdateLoop();
    }
}
