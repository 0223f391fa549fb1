/*
 * Gives the character a crouch that starts on crouch input and lasts until that input is released
 * and the character has left any low tunnel. HandleInput calls Crouch, which checks the
 * character's condition, movement state and ladder position. It then stops horizontal movement,
 * switches to the Crouching state and lowers the 2D camera offset. A coroutine started by Crouch
 * then polls every frame to end the crouch and restore the camera. The dash ability calls
 * Crouch(true) to skip the movement-state checks after a dash ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	public class BGCharacterCrouch : CharacterAbility
	{
        #region Parameters

        [Header("Crouch")]
		public bool ResizeBoxCollider;
        /// <summary>
        /// Passed to ChangeState together with ResizeBoxCollider when the crouch begins.
        /// </summary>
        public Vector2 BoxColliderSize = new Vector2(1.0f, 1.0f);

        /// <summary>
        /// Null when the object has no ladder ability; Crouch tests it before use.
        /// </summary>
        protected BGCharacterLadder _bgCharacterLadder;
        protected float _origCameraYPos;

        #endregion

        #region Initialization
        protected override void Initialization ()
		{
            _bgCharacterLadder = GetComponent<BGCharacterLadder>();

			base.Initialization ();
		}

		public override void ProcessAbility()
		{
			base.ProcessAbility();
		}

		protected override void HandleInput()
		{
			// A crouch is requested only while the crouch input holds and the walking input check
			// fails.
			if (CheckInput(CharacterStates.MovementStates.Crouching) && !CheckInput(CharacterStates.MovementStates.Walking))
			{
                    Crouch();
			}
		}

		/// <summary>
		/// force_start bypasses only the movement-state and grounded checks; the permission,
		/// condition, water and ladder-platform checks still apply.
		/// </summary>
		public virtual void Crouch(bool force_start = false)
		{	
			if (!AbilityPermitted 
				|| (_condition.CurrentState != CharacterStates.CharacterConditions.Normal) 
                || _controller.IsInWater)
			{
				return;
			}

            if (!force_start)
            {
                // Crouching is in this list, so an unforced call during a crouch returns here and
                // does not restart the exit coroutine.
                if (_movement.CurrentState == CharacterStates.MovementStates.Gripping 
                    || _movement.CurrentState == CharacterStates.MovementStates.Jumping
                    || _movement.CurrentState == CharacterStates.MovementStates.Falling
                    || _movement.CurrentState == CharacterStates.MovementStates.Rolling
                    || _movement.CurrentState == CharacterStates.MovementStates.Dashing
                    || _movement.CurrentState == CharacterStates.MovementStates.Megastomping
                    || _movement.CurrentState == CharacterStates.MovementStates.Crouching
                    || (!_controller.State.IsGrounded))
                {
                    return;
                }
            }

            // Standing on a ladder's top platform refuses the crouch even when forced, leaving the
            // caller's state unchanged.
            if (_bgCharacterLadder && _bgCharacterLadder.IsAboveLadderPlatform())
            {
                return;
            }

            _characterBasicMovement.SetHorizontalMove(0f);
            _character.ChangeState(CharacterStates.MovementStates.Crouching, ResizeBoxCollider, BoxColliderSize);
            // Lowers the camera view while crouched; CheckExitCrouch sets the offset back to 0 on
            // every way out of its loop.
            Singleton<BGLevelManager>.Instance.Camera2d.OffsetY = -0.4f;
            _origCameraYPos = Singleton<BGLevelManager>.Instance.Camera2d.gameObject.transform.localPosition.y;
				
			
			PlayAbilityStartSfx ();
			PlayAbilityUsedSfx();

            StopCoroutine(CheckExitCrouch());
            StartCoroutine(CheckExitCrouch());
        }

        protected virtual IEnumerator CheckExitCrouch()
        {
            // The loop also ends if another ability changes the movement state away from
            // Crouching.
            while (_movement.CurrentState == CharacterStates.MovementStates.Crouching)
            {
                if (!CheckInput(CharacterStates.MovementStates.Crouching))
                {
                    // After crouch input is released, the tunnel check runs every frame, so under
                    // a low ceiling the character stays crouched until it moves clear.
                    _controller.UpdateIsInTunnel();
                    if (!_controller.State.InATunnel)
                    {
                        break;
                    }
                }
                    
                yield return null;
            }

            StopAbilityUsedSfx();
            PlayAbilityStopSfx();

            // Returns to Idle only if the character is still crouching, so a state set by another
            // ability meanwhile is kept.
            if (_movement.CurrentState == CharacterStates.MovementStates.Crouching
                    && !_controller.IsInWater)
            {
                _character.ChangeState(CharacterStates.MovementStates.Idle);
            }

            Singleton<BGLevelManager>.Instance.Camera2d.OffsetY = 0f;
        }

        #endregion

        #region Animator

        protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter ("Crouching", AnimatorControllerParameterType.Bool);
		}

		public override void UpdateAnimator()
		{
			MMAnimator.UpdateAnimatorBool(_animator, "Crouching",(_movement.CurrentState == CharacterStates.MovementStates.Crouching), _character._animatorParameters);
		}

		#endregion
	}
}
