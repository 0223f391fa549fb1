/*
 * Character ability that tracks whether the character is inside a physics volume tagged as mud or
 * as water. Mud overrides the controller's parameters as soon as the character enters it. Water is
 * first only marked as touched, and ProcessAbility applies the override once the immersion depth
 * passes a threshold while the character is airborne. Leaving the volume resets the controller and
 * clears the flags. Every frame the results are copied to the controller and to the "InWater"
 * animator bool.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this ability to a character and it'll handle special behaviour when colliding with a GameObject that has a CorgiControllerPhysicsVolume2D (jump and mud are configured, more can be added in this script)
	/// </summary>
	public class CollisionWithPhysicsVolumeCheck : CharacterAbility 
	{	
        [Header("Sounds")]
        public string EnterWaterSfxName;
        public string ExitWaterSfxName;

        [Space(10)]
        [ReadOnly]
        public bool IsCollidingWithPhysicsVolume = false;

        [ReadOnly]
        public float ImmersionCheckOffset = 0.1f;
        public float MaxWaterDepthForJump = 0.05f;
        /// <summary>
        /// InWaterDepth must exceed this before water physics take over; with 0.06, a depth of 0.08
        /// triggers and 0.05 does not.
        /// </summary>
        public float MinDepthToOverridePhysics = 0.06f;
        public float DepthWaterLine = 0.06f;
        [ReadOnly]
        public float InWaterDepth = 0.0f;

        [ReadOnly]
        public bool IsInMud = false;
        [ReadOnly]
        public bool IsInWater = false;
        /// <summary>
        /// Set on entering a water volume; IsInWater only follows once the depth check in
        /// ProcessAbility passes.
        /// </summary>
        private bool _isTouchingWater = false;
        
        private BGCharacterJump _characterJump;
        private Collider2D _collider = null;
		
        /// <summary>
        /// Adds required animator parameters to the animator parameters list if they exist
        /// </summary>
        protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter ("InWater",AnimatorControllerParameterType.Bool);
        }

		/// <summary>
		/// On trigger enter, we apply our modifier zone's parameters to the controller
		/// </summary>
		public virtual void OnTriggerEnter2D(Collider2D collider)
        {
            // Volumes are ignored while debug-moving.
            if (_character.MovementState.CurrentState == CharacterStates.MovementStates.DebugMoving)
            {
                return;
            }
            CorgiControllerPhysicsVolume2D controllerPhysicsVolume = collider.GetComponent<CorgiControllerPhysicsVolume2D>();
            if (controllerPhysicsVolume != null)
            {
                // Kept so ProcessAbility can later apply this volume's parameters when the
                // character sinks deep enough.
                _collider = collider;
                IsCollidingWithPhysicsVolume = true;
                // A Tag marked as mud wins over water when both flags are set.
                if ((collider.GetComponent<Tag>() != null) && (collider.GetComponent<Tag>().IsMud))
                {
                    IsInMud = true;
                    _controller.SetOverrideControllerParameters(_collider);
                }
                else if ((collider.GetComponent<Tag>() != null) && (collider.GetComponent<Tag>().IsWater))
                {
                    _isTouchingWater = true;
                }
            }
        }

        /// <summary>
        /// On trigger exit, we reset our character's controller parameters to what it was before modification
        /// </summary>
        public virtual void OnTriggerExit2D(Collider2D collider)
        {
             CorgiControllerPhysicsVolume2D controllerPhysicsVolume = collider.GetComponent<CorgiControllerPhysicsVolume2D>();
            if (controllerPhysicsVolume != null)
            {
                if (_isTouchingWater)
                {
                    // The exit sound plays only if the character was actually immersed, not merely
                    // touching the water.
                    if ((IsInWater) && (ExitWaterSfxName != "") && (PersistentSingleton<SoundManager>.Instance != null))
                    {
                        PersistentSingleton<SoundManager>.Instance.PlaySound(ExitWaterSfxName, gameObject);
                    }
                    IsInWater = false;
                    _isTouchingWater = false;
                    // Parameters are reset even if the override was never applied, for example
                    // when the character only skimmed the surface while grounded.
                    _controller.ResetParameters();
                }
                else if (IsInMud)
                {
                    _controller.ResetParameters();
                    IsInMud = false;
                }
                // Leaving any physics volume clears the shared state, including one entered after
                // another that still overlaps.
                IsCollidingWithPhysicsVolume = false;
                _collider = null;
            }
        }

        public override void ProcessAbility()
        {
            // Example: touching water with depth 0.08, airborne and not on a moving platform,
            // switches to water physics. IsInWater then stays true, so the override and sound
            // happen only once per entry until exit.
            if ((_isTouchingWater) && (IsInWater == false) && (InWaterDepth > MinDepthToOverridePhysics) && (!_controller.State.IsGrounded) && (!_controller.State.OnAMovingPlatform))
            {
                IsInWater = true;
                _controller.SetOverrideControllerParameters(_collider);
                if ((EnterWaterSfxName != "") && (PersistentSingleton<SoundManager>.Instance != null))
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(EnterWaterSfxName, gameObject);
                }
            }
            // Mirrored every frame so the controller and animator always match this ability's
            // flags.
            _controller.IsInWater = IsInWater;
            MMAnimator.UpdateAnimatorBool(_animator, "InWater", IsInWater, _character._animatorParameters);

           _controller.IsInMud = IsInMud;
        }
    }
}
