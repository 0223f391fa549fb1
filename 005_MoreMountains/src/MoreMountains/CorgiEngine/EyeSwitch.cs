/*
 * Switch that only passes trigger exits to its base when IsTimeDuration is set, and otherwise
 * ignores them.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// EyeCondition switch
    /// </summary>
    public class EyeSwitch : Switch
    {
        protected override void OnTriggerExit2D(Collider2D collider)
        {
            if (IsTimeDuration)
            {
                base.OnTriggerExit2D(collider);
            }
        }
    }
}
