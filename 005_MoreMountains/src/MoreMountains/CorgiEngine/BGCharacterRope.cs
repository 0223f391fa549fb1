using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	 
	/// <summary>
	/// Add this ability to a character so it can move around on ropes.
	/// Requires a CorgiController, obviously.
	/// 
	/// Animation parameters : 
	/// RopeClimbing (bool)
	/// </summary>
	public class BGCharacterRope : CharacterAbility 
	{
		/// the mask to use when detecting ropes
		[Space(10)]
		public LayerMask RopeMask;
		
		/// the speed at which the character will climb the rope when moving
		[Space(10)]
		[Header("Params")]
		public float RopeVerticalClimbSpeed = 1f;
		/// <summary>
		/// Speed used on horizontal ropes; vertical ropes and zip lines both use
		/// RopeVerticalClimbSpeed.
		/// </summary>
		public float RopeHorizontalClimbSpeed = 1f;
		/// <summary>
		/// Drag on the rigidbody while climbing a vertical rope, blended by position on the rope.
		/// It is MaxDrag at or above MaxDragDistanceFromTop and MinDrag at or beyond
		/// MinDragDistanceFromTop. The two distances must differ, or the blend divides by zero.
		/// </summary>
		public float MaxDrag = 10f;
		public float MaxDragDistanceFromTop = 0.32f;
		public float MinDrag = 0.7f;
		public float MinDragDistanceFromTop = 1.28f;
		/// the divider applied to the jump off force when leaving a zip line
		public float ZipLineJumpSpeedDumper = 3f;

		[HeaderAttribute("Sounds")]
		/// the sound we play when the player moves along the rope
		public string ClimbingSfxName;
		
		/// the speed at which the character is climbing the rope
		public float RopeClimbingSpeed { get { return GetRopeClimbingSpeed(); } } 

        public bool ForceRightFacing = false;

		/// the current climbing speed
		public Vector2 CurrentRopeClimbingSpeed { get; set; }
		/// true if the character is colliding with a rope
		public bool RopeColliding { get; set; }
		/// the current rope.
		public Rope CurrentRope { get; set; }

		/// the speed at which the player jumps off the rope
		private Vector2 _jumpOffRopeMultiplicator = new Vector2(2f, 2f);
		private Vector2 _jumpOffRopeMultiplicatorChain = new Vector2(2f, 2f);

        /// <summary>
        /// Scales the horizontal rope force. It is set from the rope's ChainSwingRestriction when a
        /// grab succeeds.
        /// </summary>
        private float _horizontalSpeedMultiplier = 1f;
		protected Rope _ignoredRope;
		protected Rope _previousFrameRope;
		protected CharacterStates.MovementStates _previousFrameMovementState;
		/// <summary>
		/// Holds at most 8 overlap results; further ropes in range are not reported.
		/// </summary>
		protected Collider2D[] _collidingRopes = new Collider2D[8];
		private float ropeLenght;
		private BGCharacterJump _characterJump;
		private Rigidbody2D _rigidBody2D;
		private const float _bottomRopeOffset = 0.005f;
		private const float _climbingDownInitialYTranslation = 0.1f;
		private const float _ropeTopSkinHeight = 0.01f;
        /// <summary>
        /// Set when climbing starts. Pressing down past this position drops the character off a
        /// vertical rope.
        /// </summary>
        private float _maximumDistanceFromAnchor;

        /// <summary>
        /// True between a successful grab and GetOffTheRope. It is kept apart from the movement
        /// state, which other abilities can change.
        /// </summary>
        private bool _isOnRope;
        private Collider2D _currentRopeCollider;
        private Collider2D _previousFrameRopeCollider;

		/// <summary>
		/// On Initialization, we grab our jump ability
		/// </summary>
		protected override void Initialization()
		{
			base.Initialization();
			_characterJump = gameObject.GetComponent<BGCharacterJump>();
			_rigidBody2D = gameObject.GetComponent<Rigidbody2D>();
			CurrentRopeClimbingSpeed = Vector2.zero;
			RopeColliding = false;
			CurrentRope = null;

            _currentRopeCollider = null;
            _previousFrameRope = null;
			_ignoredRope = null;
            _isOnRope = false;
		}
		
		/// <summary>
		/// Returns true only if the given collider is among the rope-mask colliders overlapping a
		/// circle of the given radius at the controller's bounds centre.
		/// </summary>
		public bool CheckIsCollidingWithRope(Collider2D collider_to_check, float radius = 0.02f)
		{
			int numberOfColliders = UnityEngine.Physics2D.OverlapCircleNonAlloc(_controller.GetBoundsCenterPoint(), radius, _collidingRopes, RopeMask);
			// Only the first numberOfColliders entries are searched, because the shared buffer
			// keeps stale entries from earlier calls.
			if (numberOfColliders == 0 || System.Array.IndexOf(_collidingRopes, collider_to_check, 0, numberOfColliders) == -1)
				return false;
			
			return true;
		}

		protected virtual void FixedUpdate()
        {
            // Leaving is tested with a 0.18 radius, wider than the 0.02 default, so the character
            // is dropped only once its centre is farther than that from the held collider.
            if (CurrentRope != null && !CheckIsCollidingWithRope(_currentRopeCollider, 0.18f))
                OnRopeLeave(CurrentRope, null);
        }

		/// <summary>
		/// Every frame we check for input
		/// </summary>
		protected override void HandleInput()
		{
			// The ignored rope is released only once vertical input is back inside the dead zone
			// and the climbing button is off. Holding down or the button after a drop therefore
			// does not re-grab the same rope.
			if ((_ignoredRope != null) && (Mathf.Abs(_inputManager.PrimaryMovement.y) < _inputManager.Threshold.y) && (_inputManager.ClimbingButtonState == MMInput.ButtonStates.Off))
			{
                _ignoredRope = null;
			}
		}
        
		/// <summary>
		/// Every frame, we indicate the mecanim controller if we're climbing, and handle the various cases that can allow or restrict movement on ropes
		/// </summary>
		public override void ProcessAbility()
		{
			base.ProcessAbility();
			HandleRopeClimbing ();
			// Stored after handling so the next frame can tell which rope was just left, including
			// GetOffTheRope once CurrentRope is cleared.
			_previousFrameRope = CurrentRope;
            _previousFrameRopeCollider = _currentRopeCollider;
		}

		/// <summary>
		/// Handles moving on ropes
		/// </summary>
		protected void HandleRopeClimbing()
		{
			if (!RopeColliding)
			{
				_ignoredRope = null;
			}
			
			// if we're on the rope but no longer in the climbing state, we get off the rope
			if ( (_isOnRope) && (_movement.CurrentState != CharacterStates.MovementStates.RopeClimbing) )
			{
				// This runs before the permission check, so joints and rigidbody are undone even
				// in a frame where the ability is blocked.
				GetOffTheRope();
				if (_abilityInProgressSfxId != 0)
				{
					StopAbilityUsedSfx();
					PlayAbilityStopSfx();
				}
				return;
			}

			if (!AbilityPermitted // if the ability is not permitted
			    // if the character is not in the normal or controlled movement state 
			    || ( (_condition.CurrentState != CharacterStates.CharacterConditions.Normal) && (_condition.CurrentState != CharacterStates.CharacterConditions.ControlledMovement) ) 
			    // if the character is rolling, dashing, megastomping or debug moving, we do nothing and exit
			    || ( (_movement.CurrentState == CharacterStates.MovementStates.Rolling) 
			         || (_movement.CurrentState == CharacterStates.MovementStates.Dashing) 
			         || (_movement.CurrentState == CharacterStates.MovementStates.Megastomping) 
			         || (_movement.CurrentState == CharacterStates.MovementStates.DebugMoving) ) 
				)
			{
				return;
			}

			// if we've just stopped climbing, we ignore the rope for one frame (to avoid bumping)
            if ((_movement.PreviousFrameState == CharacterStates.MovementStates.RopeClimbing) 
			    && (_movement.CurrentState != CharacterStates.MovementStates.RopeClimbing) )
            {
                // The rope stays ignored until it is no longer touched or HandleInput clears it on
                // input release.
                _ignoredRope = _previousFrameRope;
            }
			
			// if the player is colliding with a rope, if the rope is not flagged as inaccessible
			if ((RopeColliding) && (CurrentRope != _ignoredRope))
			{
                if (_inputManager == null)
					return;

                // if the rope is a vertical rope, and the player is currently on the rope,
                if (CurrentRope.RopeType == Rope.RopeTypes.Vertical 
                    && CurrentRope.gameObject.GetComponent<Rope>().IsPlayerOnTheRope()
                    && _verticalInput < -_inputManager.Threshold.y 
                    && CurrentRope.gameObject.GetComponent<Rope>().GetCurrentPlayersPositionInUnits() > _maximumDistanceFromAnchor)
			    {
                    // Pressing down below the last segment anchor drops the character. The rope is
                    // ignored so it is not grabbed again while down is held.
                    _ignoredRope = CurrentRope;
                    GetOffTheRope();
					return;
                }

                
				// if we've just pressed the climbing button, and we're not in a situation that prevents it, we start climbing
                if (_inputManager.ClimbingButtonState == MMInput.ButtonStates.ButtonPressed 
                    && _movement.CurrentState != CharacterStates.MovementStates.LadderClimbing
                    && _movement.CurrentState != CharacterStates.MovementStates.RopeClimbing
                    && _movement.CurrentState != CharacterStates.MovementStates.Gliding
                    && _movement.CurrentState != CharacterStates.MovementStates.Jetpacking
                    && _movement.CurrentState != CharacterStates.MovementStates.Idle  )
				{
					// A grab is refused from Idle as well as from ladders, gliding, jetpacking or
					// an ongoing rope climb.
					StartClimbing ();
				}
				
				// Also runs on the frame the grab succeeded, so input applies at once.
				if (_movement.CurrentState == CharacterStates.MovementStates.RopeClimbing)
				{
					Climbing ();
				}
			}
		}
		
		/// <summary>
		/// Starts the climbing 
		/// </summary>
		protected void StartClimbing()
		{
			if (_characterJump)
			{
				// A fresh grab restores the full jump count.
				_characterJump.ResetNumberOfJumps();
			}

            if (ForceRightFacing)
            {
                _character.Face(Character.FacingDirections.Right);
            }

            // Nothing below happens if the rope refuses the joint; the character keeps its current
            // state.
            if (CurrentRope.SetHingeJoint(gameObject)) {

                SetClimbingState();
                _maximumDistanceFromAnchor = CurrentRope.GetMaximumSegmentAnchorFromStart();
                // The body turns dynamic and controller gravity goes off so the joint moves the
                // character; GetOffTheRope reverses both.
                _rigidBody2D.bodyType = RigidbodyType2D.Dynamic;
                _controller.GravityActive(false);
                // Drag starts at MinDrag and changes only with vertical input on a vertical rope.
                _rigidBody2D.drag = MinDrag;
                _horizontalSpeedMultiplier = CurrentRope.GetComponent<Rope>().ChainSwingRestriction;
            }
        }

		/// <summary>
		/// Starts climbing down, snapping the player down
		/// </summary>
		protected void StartClimbingDown()
		{
			// Horizontal ropes cannot be climbed down onto.
			if (CurrentRope.RopeType == Rope.RopeTypes.Horizontal)
			{
				return;
			}

            SetClimbingState();

            _controller.ResetColliderSize();

            if (ForceRightFacing)
            {
                _character.Face(Character.FacingDirections.Right);
            }

            // we snap the character down
            if ((_characterGravity != null) && (_characterGravity.ShouldReverseInput()))
            {
                // The x position is aligned with the rope's transform.
                this._controller.transform.position = new Vector2(CurrentRope.transform.position.x, transform.position.y + _climbingDownInitialYTranslation);
            }
            else
            {
                this._controller.transform.position = new Vector2(CurrentRope.transform.position.x, transform.position.y - _climbingDownInitialYTranslation);
            }

        }

        /// <summary>
        /// Shared by the grab and climb-down paths. Sounds start only on entering the state, so
        /// repeat calls while climbing stay silent. Forces are zeroed so earlier velocity is not
        /// carried onto the rope.
        /// </summary>
        protected void SetClimbingState() {

            // we play our climbing sound
            if (_movement.CurrentState != CharacterStates.MovementStates.RopeClimbing)
            {
                PlayAbilityStartSfx();
                PlayAbilityUsedSfx();
            }
            // we set our state to ClimbingRope
            _character.ChangeState(CharacterStates.MovementStates.RopeClimbing);
            _condition.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
            // we reset the current rope climbing speed
            CurrentRopeClimbingSpeed = Vector2.zero;
            // we remove any horizontal or vertical force on our controller
            _controller.SetHorizontalForce(0);
            _controller.SetVerticalForce(0);

            _isOnRope = true;
        }

		/// <summary>
		/// Moves the character horizontally or vertically based on what the user's currently inputting with the controller
		/// </summary>
		protected void Climbing()
		{
            // we apply the appropriate velocity 
            _controller.SetHorizontalForce(_horizontalInput * RopeClimbingSpeed * _horizontalSpeedMultiplier);
            // With input 1, RopeVerticalClimbSpeed 1 and ChainSwingRestriction 0.5, the force set
            // above is 0.5. The sound checks below compare this vector only with zero.
            CurrentRopeClimbingSpeed = Mathf.Abs(_horizontalInput) * transform.right;

			if (_character.IsFacingRight && _horizontalInput < 0f)
            {
                _character.Face(Character.FacingDirections.Left);
			}
			else if (!_character.IsFacingRight && _horizontalInput > 0f)
            {
                _character.Face(Character.FacingDirections.Right);
			}

            // Zip lines receive no rope input; only the horizontal force above applies.
            if (CurrentRope.RopeType == Rope.RopeTypes.Vertical)
            {
                CurrentRopeClimbingSpeed += Mathf.Abs(_verticalInput) * (Vector2)transform.up;

                // Drag keeps its last value while there is no vertical input.
                if (_verticalInput != 0)
                {                   
                    float currentPlayersPositionInUnits = CurrentRope.GetCurrentPlayersPositionInUnits();
                    // Mathf.Lerp clamps t to 0..1. With the defaults, a position of 0.8 units
                    // gives t = (0.8 - 0.32) / 0.96 = 0.5 and drag 5.35. A position of 0.32 or
                    // less gives 10, and 1.28 or more gives 0.7.
                    _rigidBody2D.drag = Mathf.Lerp(MaxDrag, MinDrag, (currentPlayersPositionInUnits - MaxDragDistanceFromTop) / (MinDragDistanceFromTop - MaxDragDistanceFromTop));
                    CurrentRope.UpdateInputRope(_verticalInput);
                }
			}
			else if (CurrentRope.RopeType == Rope.RopeTypes.Horizontal)
			{
				if (_horizontalInput != 0)
				{
					CurrentRope.UpdateInputRope(_horizontalInput);
				}
			}

			// we prevent the character from moving down normally
			_controller.ResetFallAltitude(_controller.gameObject.transform.position.y);

			if ( (CurrentRopeClimbingSpeed != Vector2.zero) && (_abilityInProgressSfxId == 0) )
			{
				PlayAbilityUsedSfx();
			}
			if ( (CurrentRopeClimbingSpeed == Vector2.zero) && (_abilityInProgressSfxId != 0) )
			{
				StopAbilityUsedSfx();
			}
		}

		/// <summary>
		/// Use this method to get the character off the rope, if he was already on it
		/// </summary>
        public void GetOffTheRope()
        {
            // Repeat calls do nothing, so the joints are destroyed and the jump-off force added at
            // most once per grab.
            if (!_isOnRope)
            {
                return;
            }

            _isOnRope = false;

            // Only a rope state is replaced; a state another ability already set is kept.
            if (_character.MovementState.CurrentState == CharacterStates.MovementStates.RopeClimbing)
            {
                _character.ChangeState(CharacterStates.MovementStates.Falling);
                _condition.ChangeState(CharacterStates.CharacterConditions.Normal);

            }

            CurrentRopeClimbingSpeed = Vector2.zero;
            _controller.GravityActive(true);
            _characterBasicMovement.ResetHorizontalSpeed();

            // CurrentRope can already be null here, in which case the rope held last frame is
            // used.
            Rope ropeToUse = CurrentRope;
            if (ropeToUse == null)
            {
                ropeToUse = _previousFrameRope;
            }

            if (ropeToUse)
            {
                ropeToUse.NotOnRope();

                if (ropeToUse.RopeType == Rope.RopeTypes.Horizontal)
                {
                    // Horizontal ropes add a second DistanceJoint2D at index 1, and fewer than two
                    // joints here makes the index throw. The GetComponent below still returns the
                    // first joint.
                    Destroy(gameObject.GetComponents<DistanceJoint2D>()[1]); // we destroy the MS Hookstyle hinge joint
                }

                Destroy(gameObject.GetComponent<DistanceJoint2D>()); // we destroy the PlayerControlled Hinge joint
                         
                // we determine our vertical and horizontal jump forces
                Vector2 _jumpOffRopeMulti = _jumpOffRopeMultiplicator;

                // Vector2 is a struct, so scaling the copy leaves the field unchanged. When
                // leaving from a climb, the state was just set to Falling above, so this halving
                // applies then.
                if (_movement.CurrentState == CharacterStates.MovementStates.Falling)
                {
                    _jumpOffRopeMulti = _jumpOffRopeMulti * 0.5f;
                }

                if (ropeToUse.RopeType == Rope.RopeTypes.ZipLine)
                {
                    // With the defaults and halving, a zip line gives 2 × 0.5 / 3 ≈ 0.33 per axis.
                    // A velocity of (6, 3) then adds forces of about (2, 1).
                    _jumpOffRopeMulti.x = _jumpOffRopeMulti.x / ZipLineJumpSpeedDumper;
                    _jumpOffRopeMulti.y = _jumpOffRopeMulti.y / ZipLineJumpSpeedDumper;
                }

                // we add some horizontal force
                _controller.AddHorizontalForce(_rigidBody2D.velocity.x * _jumpOffRopeMulti.x);

                _controller.AddVerticalForce(_rigidBody2D.velocity.y * _jumpOffRopeMulti.y);
                // Control returns to the controller, with a kinematic body and no leftover
                // velocity.
                _rigidBody2D.bodyType = RigidbodyType2D.Kinematic;
                _rigidBody2D.velocity = new Vector2(0f, 0f);
            }
        }

		/// <summary>
		/// Returns the appropriate rope climbing speed
		/// </summary>
		/// <returns>The rope climbing speed.</returns>
		protected float GetRopeClimbingSpeed()
		{
			// Returns 0 without a rope; zip lines use the vertical speed.
			float returnSpeed = 0;
	
			if (CurrentRope != null)
			{
				if (CurrentRope.RopeType == Rope.RopeTypes.Vertical)
				{
					returnSpeed = RopeVerticalClimbSpeed;
				}

				if (CurrentRope.RopeType == Rope.RopeTypes.Horizontal)
				{
					returnSpeed = RopeHorizontalClimbSpeed;
				}

				if (CurrentRope.RopeType == Rope.RopeTypes.ZipLine)
				{
					returnSpeed = RopeVerticalClimbSpeed;
				}
			}

			return returnSpeed;
		}
		
		/// <summary>
		/// Adds an instruction to start climbing down to the queue
		/// </summary>
		public void StartClimbingDownPublic()
		{
			StartClimbingDown();
		}

		/// <summary>
		/// Returns true if the character is currently in the climbing state (used by rope touch detectors to validate position)
		/// </summary>
		/// <returns><c>true</c> if this instance is player in climbing state; otherwise, <c>false</c>.</returns>
		public bool isPlayerInClimbingState()
		{
			return this._movement.CurrentState == CharacterStates.MovementStates.RopeClimbing;
		}

        public bool OnRopeEnter(Rope rope, Collider2D rope_collider = null)
        {
            // An ignored rope is refused and false returned. When no collider is given, the rope's
            // own Collider2D is tracked.
            if (rope != _ignoredRope)
            {
                RopeColliding = true;

                CurrentRope = rope;

                if (rope_collider == null)
                    _currentRopeCollider = CurrentRope.GetComponent<Collider2D>();
                else
                    _currentRopeCollider = rope_collider;

                return true;
            }

            return false;
        }

        public bool OnRopeLeave(Rope rope, Collider2D _currentRopeCollider = null)
        {

            // Leave events from other ropes are ignored, so touching a second rope does not drop
            // the current one.
            if (rope == CurrentRope)
            {

                // Runs before CurrentRope is cleared so this rope's joints are removed.
                if (_isOnRope)
                    GetOffTheRope();

                RopeColliding = false;
                CurrentRope = null;
                _currentRopeCollider = null;
                // The rope can be grabbed again on its next enter.
                _ignoredRope = null;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Triggered by a rope's touch detector when what we thought was a rope top is actually a horizontal rope
        /// </summary>
        /// <param name="verticalInput">Vertical input.</param>
        public void Climb(float verticalInput)
		{
			_verticalInput = verticalInput;
		}

		/// <summary>
		/// At the start of the ability, we send its parameters to the animator
		/// </summary>
		protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter ("RopeClimbing", AnimatorControllerParameterType.Bool);
			RegisterAnimatorParameter ("RopeClimbingHorizontal", AnimatorControllerParameterType.Bool);
		}
		
		/// <summary>
		/// At the update of the ability, we update its animator state
		/// </summary>
		public override void UpdateAnimator()
		{
			bool isRopeClimbing = (_movement.CurrentState == CharacterStates.MovementStates.RopeClimbing);
			MMAnimator.UpdateAnimatorBool(_animator,"RopeClimbing",(isRopeClimbing),_character._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_character.AnimatorFront,"RopeClimbing",(isRopeClimbing),_character._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_animator, "RopeClimbingHorizontal",(isRopeClimbing) && (CurrentRope != null) && (CurrentRope.RopeType == Rope.RopeTypes.Horizontal),_character._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_character.AnimatorFront, "RopeClimbingHorizontal", (isRopeClimbing) && (CurrentRope != null) && (CurrentRope.RopeType == Rope.RopeTypes.Horizontal), _character._animatorParameters);
            if(isRopeClimbing && CurrentRope != null)
            {
                // On zip lines the climb animation floats stay at 0 regardless of input.
                if (CurrentRope.RopeType != Rope.RopeTypes.ZipLine)
                {
                    MMAnimator.UpdateAnimatorFloat(_animator, "ySpeed", _verticalInput, _character._animatorParameters);
                    MMAnimator.UpdateAnimatorFloat(_character.AnimatorFront, "ySpeed", _verticalInput, _character._animatorParameters);
                    MMAnimator.UpdateAnimatorFloat(_animator, "xSpeed", _horizontalInput, _character._animatorParameters);
                    MMAnimator.UpdateAnimatorFloat(_character.AnimatorFront, "xSpeed", _horizontalInput, _character._animatorParameters);
                }
                else
                {
                    MMAnimator.UpdateAnimatorFloat(_animator, "ySpeed", 0f, _character._animatorParameters);
                    MMAnimator.UpdateAnimatorFloat(_character.AnimatorFront, "ySpeed", 0f, _character._animatorParameters);
                    MMAnimator.UpdateAnimatorFloat(_animator, "xSpeed", 0f, _character._animatorParameters);
                    MMAnimator.UpdateAnimatorFloat(_character.AnimatorFront, "xSpeed", 0f, _character._animatorParameters);
                }
            }
		}

		/// <summary>
		/// Plays the rope sound effect, if any.
		/// If a climbing sound is supplied by the rope, uses it
		/// Defaults to the one defined in the character
		/// </summary>
		public void PlayRopeSfx()
		{
			// The rope's own sound is used when it names one; otherwise the character's sound
			// plays.
			if (CurrentRope != null && CurrentRope.GetComponent<Rope>() && CurrentRope.GetComponent<Rope>().ClimbingSfxName.Length >0) 
			{
				SoundManager.Instance.PlaySound (CurrentRope.GetComponent<Rope>().ClimbingSfxName, this.gameObject);
			}
            else
            { 
                SoundManager.Instance.PlaySound (ClimbingSfxName,this.gameObject);
            }
        }

        public void CutHorizontalRope()
        {
            // Only the second joint is removed; the first DistanceJoint2D stays.
            if (CurrentRope.RopeType == Rope.RopeTypes.Horizontal)
            {
                Destroy(gameObject.GetComponents<DistanceJoint2D>()[1]); // we destroy the MS Hookstyle hinge joint
            }
        }
        /// <summary>
        /// Unlike GetOffTheRope, this adds no jump-off force and sets Idle rather than Falling.
        /// With no rope held it only clears RopeColliding.
        /// </summary>
        public void ResetOnRopeState()
        {
            RopeColliding = false;
            if (CurrentRope != null)
            {
                CurrentRope.NotOnRope();

                if (CurrentRope.RopeType == Rope.RopeTypes.Horizontal)
                {
                    Destroy(gameObject.GetComponents<DistanceJoint2D>()[1]); // we destroy the MS Hookstyle hinge joint
                }

                Destroy(gameObject.GetComponent<DistanceJoint2D>());
                _rigidBody2D.bodyType = RigidbodyType2D.Kinematic;
                _rigidBody2D.velocity = new Vector2(0f, 0f);
                _condition.ChangeState(CharacterStates.CharacterConditions.Normal);
                _character.ChangeState(CharacterStates.MovementStates.Idle);

                CurrentRopeClimbingSpeed = Vector2.zero;
                _controller.GravityActive(true);
                _isOnRope = false;
            }
        }
	}
}
