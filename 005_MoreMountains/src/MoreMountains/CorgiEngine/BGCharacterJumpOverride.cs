using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Jump override zone that can be limited to the first player listed by the level manager.
    /// </summary>
    public class BGCharacterJumpOverride : CharacterJumpOverride
    {
        [Header("Affect")]
        public bool AffectPlayerOnly = true;

        /// <summary>
        /// On trigger enter, we override the character's capacities
        /// </summary>
        protected override void OnTriggerEnter2D(Collider2D collider)
        {   

            // Colliders other than Players[0] are ignored, and exit repeats this test so overrides
            // are applied and left in pairs.
            if (AffectPlayerOnly && collider.gameObject != LevelManager.Instance.Players[0].gameObject)
                return;
            base.OnTriggerEnter2D(collider);
        }

        /// <summary>
        /// On trigger exit, we replace the character's capacities
        /// </summary>
        protected override void OnTriggerExit2D(Collider2D collider)
        {
            if (AffectPlayerOnly && collider.gameObject != LevelManager.Instance.Players[0].gameObject)
                return;
            base.OnTriggerExit2D(collider);

        }
    }
}
