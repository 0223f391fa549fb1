/*
 * Extends the touch damager so it can ignore its own parent and stay harmless while its own health
 * is invulnerable. It also applies knockback that is scaled per axis and can be overridden by the
 * victim. Colliding filters contacts before the base handling. OnCollideWithDamageable computes
 * and applies the knockback, then damages the victim and itself.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Add that class to a trigger zone and it'll damage the player when it gets touched by it.
    /// </summary>
    public class BGDamageOnTouch : DamageOnTouch
    {        
        [Space(10f)]
        public bool DisableDamageWhenInvulnerable = true;
        [Space(10f)][Header("Knockback Multiplier")]
        public bool IgnoreCollisionWithParent = true;
        public Vector2 DamageCausedKnockbackMultiplier = new Vector2(1f, 1f);

        /// <summary>
        /// Describes additional effects when colliding with a player
        /// </summary>
        /// <param name="collider">Collider.</param>
        protected override void Colliding(Collider2D collider)
        {
            // Only the parent object's own collider is ignored; colliders on the parent's other
            // children still count.
            if (IgnoreCollisionWithParent && gameObject.transform.parent != null &&
                collider.gameObject == gameObject.transform.parent.gameObject)
            {
                return;
            }

            // _health here is this damager's own health, not the victim's.
            if (_health && _health.Invulnerable && DisableDamageWhenInvulnerable)
            {
                return;
            }

            base.Colliding(collider);
        }
        
        /// <summary>
        /// Describes damage logic
        /// </summary>
        protected override void OnCollideWithDamageable(BGHealth health)
        {
            Vector2 knockback = DamageCausedKnockbackForce;
            KnockbackStyles knockbackType = DamageCausedKnockbackType;

            // A KnockbackOverride on the victim replaces both the force and the style before the
            // multiplier is applied.
            var overrideKB = health.gameObject.GetComponent<KnockbackOverride>();
            if (overrideKB != null)
            {
                knockback = (overrideKB.DamageTakenKnockbackForce);
                knockbackType = (KnockbackStyles) overrideKB.DamageTakenKnockbackType;
            }

            // Example: a force of (4, 2) with a multiplier of (0.5, 3) gives (2, 6).
            knockback.x *= DamageCausedKnockbackMultiplier.x;
            knockback.y *= DamageCausedKnockbackMultiplier.y;

            _colliderCorgiController = health.gameObject.GetComponentNoAlloc<CorgiController>();

            if (_colliderCorgiController != null)
            {
                if ((knockback != Vector2.zero) && (!_colliderHealth.Invulnerable))
                {
                    Vector2 totalVelocity = _colliderCorgiController.Speed + _velocity;
                    
                    // The horizontal push opposes the combined velocity of victim and damager.
                    // Mathf.Sign returns 1 for zero, so a victim at a standstill is pushed left.
                    // Example: a total x velocity of 3 with a knockback x of 2 gives -2.
                    _knockbackForce.x = -1f * Mathf.Sign(totalVelocity.x) * knockback.x;
                    _knockbackForce.y = knockback.y;
                    
                    if (knockbackType == KnockbackStyles.SetForce)
                    {
                        _colliderCorgiController.SetForce(_knockbackForce);
                    }
                    if (knockbackType == KnockbackStyles.AddForce)
                    {
                        _colliderCorgiController.AddForce(_knockbackForce);
                    }
                }
            }
            
            ((Health)_colliderHealth).Damage(DamageCaused, gameObject, InvincibilityDuration, InvincibilityDuration);

            SelfDamage(DamageTakenEveryTime + DamageTakenDamageable);
        }
    }
}
