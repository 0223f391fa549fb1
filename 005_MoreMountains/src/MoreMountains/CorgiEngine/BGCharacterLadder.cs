/*
 * Extends the engine's ladder ability with extra gating, positioning and animation. Initialization
 * caches an optional BGCharacterJump so that StartClimbing can reset the jump count when a climb
 * begins. StartClimbing then refuses to start above a ladder platform, or when the character
 * sticks out past the ladder's box collider while pressing up. Otherwise it sets the climbing
 * state and snaps the character onto the ladder. Each animator update sends one bool per ladder
 * type, plus rope speeds taken from the current inputs. Public wrappers let other components query
 * the platform, start climbing down, drive vertical input and play the ladder sound.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class BGCharacterLadder : CharacterLadder
	{	
		/// <summary>
		/// Sound name that PlayLadderSfx passes to SoundManager.PlaySound.
		/// </summary>
		[Space(10)]
        [Header("Sounds")]
        public string LadderSfxName;

		/// <summary>
		/// Null when the character has no BGCharacterJump; StartClimbing checks for this before
		/// using it.
		/// </summary>
		protected BGCharacterJump _characterJump;

		protected override void Initialization()
		{	
			base.Initialization();
			// Fetched after base initialization, on the same game object as this ability.
			_characterJump = GetComponent<BGCharacterJump>();
			

		}

	    /// <summary>
        /// Returns true if yes or no the player character's pivot is above its associated ladder's platform
        /// </summary>
        public virtual bool IsAboveLadderPlatform()
		{

			return AboveLadderPlatform();

			
		}

		/// <summary>
		/// Public entry point for other components to reach the protected StartClimbingDown.
		/// </summary>
		public void StartClimbingDownPublic()
		{
			StartClimbingDown();
			
		}

		protected override void SetClimbingState()
        {
            base.SetClimbingState();
       
        }
		
		protected override void StartClimbing()
        {
            // Restores the jump count as the ladder is grabbed, so jumps used before the climb are
            // available again.
            if (_characterJump != null)
            {
                _characterJump.ResetNumberOfJumps();
            }

            if (CurrentLadder.LadderPlatform != null)
            {
                // Standing above the platform never starts a climb from here, whatever the input.
                if (AboveLadderPlatform())
                {
                    // we abort
                    return;
                }
                // if it has a platform, we can only start climbing if we're below the platform or under it
                if (!IsAI && (_verticalInput >= _inputManager.Threshold.y))
                {
                    // Top edge: ladder y + collider offset y + half collider height. For example,
                    // with y=5, offset 0.5 and extents 2, this gives 7.5; the bottom edge is
                    // -0.1+5+0.5-2 = 3.4, giving 0.1 of tolerance below.
                    float topOfLadderThreshold = 0f + CurrentLadder.gameObject.transform.position.y +
                                                 CurrentLadder.gameObject.GetComponent<BoxCollider2D>().offset.y +
                                                 CurrentLadder.gameObject.GetComponent<BoxCollider2D>().bounds.extents
                                                     .y;
                    float bottomOfLadderThreshold = -0.1f + CurrentLadder.gameObject.transform.position.y +
                                                    CurrentLadder.gameObject.GetComponent<BoxCollider2D>().offset.y -
                                                    CurrentLadder.gameObject.GetComponent<BoxCollider2D>().bounds.extents
                                                        .y;
                    // This applies only to a non-AI character pressing up past the input
                    // threshold. If its collider top is above the ladder top, or its bottom is
                    // below the ladder bottom, the climb is cancelled.
                    if ((_controller.ColliderTopPosition.y > topOfLadderThreshold) ||
                        (_controller.ColliderBottomPosition.y < bottomOfLadderThreshold))
                    {
                        return;
                    }
                }
            }

            if (ForceRightFacing)
            {
                _character.Face(Character.FacingDirections.Right);
            }

            // we set our new state to ladder climbing
            SetClimbingState();

            // Vertical ladders snap the character's x to the ladder's x. Horizontal ladders hang
            // the character under the ladder. For example, with ladder y 10, collider height 1 and
            // offset 0.2, the new y is 10 - 0.5 + 0.2 = 9.7.
            if (CurrentLadder.CenterCharacterOnLadder)
            {
                if (CurrentLadder.LadderType == Ladder.LadderTypes.Vertical)
                {
                    _controller.transform.position = new Vector2(CurrentLadder.transform.position.x,
                        _controller.transform.position.y);
                }
                else if (CurrentLadder.LadderType == Ladder.LadderTypes.Horizontal)
                {
                    _controller.transform.position = new Vector2(_controller.transform.position.x,
                        CurrentLadder.transform.position.y - gameObject.GetComponent<BoxCollider2D>().bounds.size.y / 2 +
                        CurrentLadder.CenterCharacterOnLadderOffset);
                }

            }
        }

		/// <summary>
        /// Makes the character move
        /// </summary>
        /// <param name="verticalInput">Vertical.</param>
        public void Climb(float verticalInput)
		{
			// Sets the vertical input directly, so other code can drive climbing without the input
			// manager.
			_verticalInput = verticalInput;
		}

		/// <summary>
		/// The four extra bools are registered before the base parameters, so they are in the
		/// character's parameter list that UpdateAnimatorBool receives.
		/// </summary>
		protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter ("LadderClimbingHorizontal", AnimatorControllerParameterType.Bool);
		    RegisterAnimatorParameter("LadderClimbingVertical", AnimatorControllerParameterType.Bool);
		    RegisterAnimatorParameter("LadderClimbingBiDirectional", AnimatorControllerParameterType.Bool);
		    RegisterAnimatorParameter("LadderClimbingVerticalWithRopeAnim", AnimatorControllerParameterType.Bool);
            base.InitializeAnimatorParameters();
        }

		public override void UpdateAnimator()
		{
		    // At most one of the three type flags is true, chosen by LadderType; all three stay
		    // false when there is no current ladder.
		    bool ladderClimbingHorizontal = false;
		    if ( (CurrentLadder != null) && (CurrentLadder.LadderType == Ladder.LadderTypes.Horizontal))
		    {
		        ladderClimbingHorizontal = true;
		    }

		    bool ladderClimbingVertical = false;
		    if ((CurrentLadder != null) && (CurrentLadder.LadderType == Ladder.LadderTypes.Vertical))
		    {
		        ladderClimbingVertical = true;
		    }
            
		    bool ladderClimbingBidirectional = false;
		    if ((CurrentLadder != null) && (CurrentLadder.LadderType == Ladder.LadderTypes.BiDirectional))
		    {
		        ladderClimbingBidirectional = true;
		    }

            // LadderClimbing is true only while the movement state is LadderClimbing and a ladder
            // is set.
            MMAnimator.UpdateAnimatorBool(_animator,"LadderClimbing",((_movement.CurrentState == CharacterStates.MovementStates.LadderClimbing) && (CurrentLadder != null)), _character._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_animator,"LadderClimbingHorizontal",ladderClimbingHorizontal, _character._animatorParameters);
            MMAnimator.UpdateAnimatorBool(_animator, "LadderClimbingVertical", ladderClimbingVertical, _character._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_animator, "LadderClimbingBiDirectional", ladderClimbingBidirectional, _character._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_animator, "LadderClimbingVerticalWithRopeAnim", (CurrentLadder != null) && CurrentLadder.UseRopeAnimation, _character._animatorParameters);

            // The front animator is optional and gets the same bools only when it is assigned.
            if (AnimatorFront != null)
            {
				MMAnimator.UpdateAnimatorBool(AnimatorFront,"LadderClimbing",((_movement.CurrentState == CharacterStates.MovementStates.LadderClimbing) && (CurrentLadder != null)), _character._animatorParameters);
                MMAnimator.UpdateAnimatorBool(AnimatorFront,"LadderClimbingHorizontal",ladderClimbingHorizontal, _character._animatorParameters);
                MMAnimator.UpdateAnimatorBool(AnimatorFront, "LadderClimbingVertical", ladderClimbingVertical, _character._animatorParameters);
                MMAnimator.UpdateAnimatorBool(AnimatorFront, "LadderClimbingBiDirectional", ladderClimbingBidirectional, _character._animatorParameters);
                MMAnimator.UpdateAnimatorBool(AnimatorFront, "LadderClimbingVerticalWithRopeAnim", (CurrentLadder != null) && CurrentLadder.UseRopeAnimation, _character._animatorParameters);
            }

            // Rope ladders pass the raw vertical and horizontal inputs as ySpeed and xSpeed, to
            // both the main animator and the character's front animator.
            if ((CurrentLadder != null) && (CurrentLadder.UseRopeAnimation))
            {
                MMAnimator.UpdateAnimatorFloat(_animator, "ySpeed", _verticalInput, _character._animatorParameters);
                MMAnimator.UpdateAnimatorFloat(_character.AnimatorFront, "ySpeed", _verticalInput, _character._animatorParameters);
                MMAnimator.UpdateAnimatorFloat(_animator, "xSpeed", _horizontalInput, _character._animatorParameters);
                MMAnimator.UpdateAnimatorFloat(_character.AnimatorFront, "xSpeed", _horizontalInput, _character._animatorParameters);
			}
			// The base update runs after these custom parameters are set.
			base.UpdateAnimator();
		}

        /// <summary>
        /// Plays LadderSfxName through the SoundManager singleton, with this game object passed
        /// along.
        /// </summary>
        public void PlayLadderSfx()
		{
			SoundManager.Instance.PlaySound(LadderSfxName, this.gameObject);
		}

	}
}
