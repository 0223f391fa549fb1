using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// On a jump press, pushes the airborne hero away from a wall it touched within
    /// WalljumpTimeWindow.
    /// </summary>
    public class BGCharacterWalljump : CharacterAbility
    {
        [Information("Opposite Movement Forbidden Time - Time after walljump during which character cannot move againts walljump direction. 0 means until Walljump ends (MovementState changes to other ability).", InformationAttribute.InformationType.Info, false)]
        public float OppositeMovementForbiddenTime;

        [Header("Walljump")]
        public Vector2 WalljumpDistance = new Vector2(5.3f, 0.7f);
        [Information("WallJump Time Window - How much time after moving off wall it is possible to walljump.", InformationAttribute.InformationType.Info, false)]
        public float WalljumpTimeWindow = 0.11f;

        public bool IsFirstFrameOfWalljump => _firstFrameOfJump;
        protected bool _wasPreviousFrameWallJumping;
        /// <summary>
        /// float.MinValue keeps the time-window test failing until a wall has been touched.
        /// </summary>
        protected float _lastTimeNearWall = float.MinValue;
        protected float _lastTimeNearWallWithHorizontalInput = float.MinValue;
        protected float _walljumpDirection = 1f;

        protected bool _firstFrameOfJump;
        protected BGCharacterWallClinging _characterWallClinging;
        protected BGCharacterJump _characterJump;
        bool _walljumpingSfxInvoked;

        protected override void Initialization()
        {
            base.Initialization();
            _characterWallClinging = GetComponent<BGCharacterWallClinging>();
            _characterJump = GetComponent<BGCharacterJump>();     
        }

        protected override void HandleInput() 
        {
            if (_inputManager.JumpButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
            {
                Walljump();
            }
        }

        /// <summary>
        /// Returns true as soon as any listed condition holds; CheckIfIsWallJumpPossible refuses
        /// the walljump only when none does.
        /// </summary>
        protected bool CheckInput()
        {
            // needs to be jump or wall jumping first frame.
            if (_characterJump.NumberOfJumpsLeft == 0 && !_characterJump.IsFirstFrameOfjump)
            {
                return true;
            }

            // forbidden same direction
            if (_walljumpDirection * _horizontalInput > 0)
            {
                return true;
            }

            // the character is fully against the wall it jumps away from
            if (_walljumpDirection > 0 && _controller.State.IsFullyNearWallLeft)
            {
                return true;
            }
            if (_walljumpDirection < 0 && _controller.State.IsFullyNearWallRight)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether a walljump is currently possible.
        /// </summary>
        public bool CheckIfIsWallJumpPossible()
        {
            if (!CheckInput())
            {
                return false;
            }
            if (_collisionWithPhysics && _collisionWithPhysics.IsCollidingWithPhysicsVolume)
            {
                return false;
            }
            if (!AbilityPermitted // if the ability is not permitted
                || _controller.State.IsGrounded  // or the player is grounded
                || (_condition.CurrentState != CharacterStates.CharacterConditions.Normal) // or it's the current state is not Normal : it means there's another ability that is being executed
                || (_movement.CurrentState != CharacterStates.MovementStates.Falling 
                        && _movement.CurrentState != CharacterStates.MovementStates.Jumping 
                        && _movement.CurrentState != CharacterStates.MovementStates.WallJumping
                        && _movement.CurrentState != CharacterStates.MovementStates.WallClinging)
                        || _controller.IsStairWallJump(_controller.State.IsPartiallyNearWallLeft)) // or the character is not airborne, or against stairs
            {
                return false;
            }
            // The window is extended by one frame plus 1/120 s. With 0.11 s at 60 fps, the jump is
            // allowed until about 0.11 + 0.0167 + 0.0083 = 0.135 s after the last frame near a
            // wall with horizontal input.
            if (Time.time > _lastTimeNearWallWithHorizontalInput + WalljumpTimeWindow + Time.deltaTime + 1f / 120f)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Every frame, if airborne, determines if the player is near a wall
        /// </summary>
        public override void ProcessAbility()
        {
            if (AbilityPermitted // if the ability is permitted
                    && (_condition.CurrentState == CharacterStates.CharacterConditions.Normal) // and the character is in normal condition
                    && (!_controller.State.IsGrounded)) // and if the character is not grounded
            {
                // The frame right after a walljump skips wall detection, so the wall just left
                // does not reopen the window.
                if (_firstFrameOfJump)
                {
                    _firstFrameOfJump = false;
                }
                else if (_controller.State.IsPartiallyNearWallLeft || _controller.State.IsPartiallyNearWallRight)
                {
                    _lastTimeNearWall = Time.time;
                    // The direction points away from the wall: a wall on the left gives +1.
                    _walljumpDirection = _controller.State.IsPartiallyNearWallLeft ? 1 : -1;
                    // Only frames with horizontal input refresh the timestamp that the window test
                    // uses.
                    if (_horizontalInput != 0)
                    {
                        _lastTimeNearWallWithHorizontalInput = Time.time;
                    }
                }
            }

            // Exited Walljump state - allow movement again
            if (_movement.PreviousFrameState == CharacterStates.MovementStates.WallJumping && _movement.CurrentState != CharacterStates.MovementStates.WallJumping)
            {
                // Lifts the movement ban set in Walljump once the state ends, which an
                // OppositeMovementForbiddenTime of 0 relies on.
                _characterBasicMovement.AllowMovement();
            }
        }

        /// <summary>
        /// Called at the initial button press, tests for walljump and inits it
        /// </summary>
        protected virtual void Walljump()
        {
            if (CheckIfIsWallJumpPossible())
            {
                // prevents wall clinging
                _lastTimeNearWall = float.MinValue;
                // Also closes the time window, so a second press needs a fresh wall touch.
                _lastTimeNearWallWithHorizontalInput = float.MinValue;
                _firstFrameOfJump = true;

                // face the walljump direction
                if (_walljumpDirection < 0f)
                {
                    _character.Face(Character.FacingDirections.Left);
                }
                else
                {
                    _character.Face(Character.FacingDirections.Right);
                }

                //  change the character's state to Walljumping
                _character.ChangeState(CharacterStates.MovementStates.WallJumping);

                // sets the walljump force
                Vector2 walljumpMovement = new Vector2(_walljumpDirection * WalljumpDistance.x, Mathf.Sqrt(2f * WalljumpDistance.y * Mathf.Abs(_controller.Parameters.Gravity)));

                // The vertical speed sqrt(2 * h * |g|) rises to a height of WalljumpDistance.y:
                // with 0.7 and a gravity of -30 it is about 6.48.
                _characterBasicMovement.ForbidMovement(-_walljumpDirection, OppositeMovementForbiddenTime);

                _controller.SlowFall(0f); // disables slow fall
                _controller.SetForce(walljumpMovement);

                _characterWallClinging.ResetAnimationId();
            }
        }

        /// <summary>
        /// Adds required animator parameters to the animator parameters list if they exist
        /// </summary>
        protected override void InitializeAnimatorParameters()
        {
            RegisterAnimatorParameter("WallJumping", AnimatorControllerParameterType.Bool);
        }

        /// <summary>
        /// At the end of the ability cycle, we send our current walljumping state to the animator
        /// </summary>
        public override void UpdateAnimator()
        {
            MMAnimator.UpdateAnimatorBool(_animator, "WallJumping", (_movement.CurrentState == CharacterStates.MovementStates.WallJumping), _character._animatorParameters);
            // The start sound plays once per entry into WallJumping; the flag rearms when the
            // state is left.
            if(_movement.CurrentState == CharacterStates.MovementStates.WallJumping && !_walljumpingSfxInvoked)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(AbilityStartSfxName, gameObject);
                _walljumpingSfxInvoked = true;
            }
            else if(_movement.CurrentState != CharacterStates.MovementStates.WallJumping && _walljumpingSfxInvoked)
            {
                _walljumpingSfxInvoked = false;
            }
        }
    }
}
