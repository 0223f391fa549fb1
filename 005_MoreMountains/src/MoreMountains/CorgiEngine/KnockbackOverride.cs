using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// This class holds knockback settings.
    /// To use it, add it to your character.
    /// </summary>
    public class KnockbackOverride : MonoBehaviour
    {
        /// the various knockback 'styles'
        public enum KnockbackStyles { NoKnockback, SetForce, AddForce }

        /// the intensity of the damageTaken knockback
        public Vector2 DamageTakenKnockbackForce = Vector2.zero;
        /// whether this health has a knockback system, and if so, whether to override or add the existing forces.
        public KnockbackStyles DamageTakenKnockbackType = KnockbackStyles.SetForce;
        /// The amount of time during which to apply the amount of invincibility (in seconds)
        public float DamageTakenInvincibilityDuration = 3.2f;
    }
}
