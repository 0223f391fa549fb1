using UnityEngine;
using UnityEngine.Serialization;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this script to an object and the player will be able to stomp on it just like a goomba from Mario.
	/// </summary>
	public class BGStompable : MonoBehaviour
	{
		/// what is the default kickback upon being stomped on ?
		public KickbackStyles DefaultKickback=KickbackStyles.DefaultKickback;

        public enum KnockbackStyles
        {
            NoKnockback,
            SetForce,
            AddForce
        }

        /// the style of knockback to apply to the character who stomps on this enemy
        public KnockbackStyles DamageCausedKnockbackType = KnockbackStyles.SetForce;
        /// the amount of force to apply to the character who's stomping
        public Vector2 KnockbackForce = new Vector2(0.0f, 3.0f);
		/// the amount of damage the object takes when it gets hit from the top
		public int DamagePerStomp = 1;
		/// the invincibility duration after this object gets hit
		public float InvincibilityDuration = 0.5f;
		/// if this stompable object can reset the number of jumps on stomp
		public bool ResetNumberOfJumpsOnStomp = false;

		protected BGCharacter _parentCharacter;
		protected BGHealth _parentHealth;

		/// <summary>
		/// On start, we get parent's component
		/// </summary>
		protected void Start()
		{
			// This object must have a parent transform. The health and character are read from
			// that parent, not from this object.
			_parentCharacter = this.transform.parent.GetComponent<BGCharacter>();
			_parentHealth = this.transform.parent.GetComponent<BGHealth>();
		}

		/// <summary>
		/// Call this method to flip the hit box if needed
		/// </summary>
		/// <param name="flipValue">Flip value.</param>
		public void Flip(Vector3 flipValue)
		{
			// Scales componentwise. Passing (-1, 1, 1) mirrors the hit box on x, and doing it
			// twice gives back the first scale.
			gameObject.transform.localScale=Vector3.Scale(gameObject.transform.localScale,flipValue);
		}
		
		/// <summary>
		/// This method handles the effects of being stomped on by the player's character
		/// </summary>
		/// <param name="corgiController">The player's corgicontroller</param>
		public virtual void PerformStomp(BGCorgiController corgiController)
		{
            // SetForce replaces the stomper's force with KnockbackForce, while AddForce adds to
            // it. With the default (0, 3), a set force always bounces it upward by 3. NoKnockback
            // skips both.
            if (DamageCausedKnockbackType == KnockbackStyles.SetForce)
            {
                corgiController.SetForce(KnockbackForce);
            }
            if (DamageCausedKnockbackType == KnockbackStyles.AddForce)
            {
                corgiController.AddForce(KnockbackForce);
            }

			// we damage the object, triggering feedback
			if (_parentHealth!=null)
			{
				// The stomper is passed as the damage instigator. With no parent health, the
				// knockback still applies but nothing takes damage.
				_parentHealth.Damage(DamagePerStomp,corgiController.gameObject,InvincibilityDuration,InvincibilityDuration);
			}

            // we make sure our character won't accelerate down after a stomp (for it to work with abilities that prevent it at all times)
            BGCharacterJump characterJump = corgiController.gameObject.GetComponentNoAlloc<BGCharacterJump>();
            if(characterJump != null)
            {
                characterJump.ResetJumpButtonReleased();   
				
				// This resets jumps only when a BGCharacterJump is found on the stomper.
				if (ResetNumberOfJumpsOnStomp)
				{
					characterJump.ResetNumberOfJumps();
				}
            }
		}
    }
}
