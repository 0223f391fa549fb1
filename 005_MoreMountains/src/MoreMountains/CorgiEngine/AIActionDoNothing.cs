using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// An action that does nothing.
    /// </summary>
    public class AIActionDoNothing : AIAction
    {
        /// <summary>
        /// On PerformAction we do nothing
        /// </summary>
        public override void PerformAction()
        {
        }
    }
}
