using System.Collections;
using MoreMountains.Tools;
using UnityEngine;
using JALVIBEX.ConsoleManagers.Achievements;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this component to a character and it'll be able to roll, which is a dash on the ground. Remember to bind your Roll button in the InputManager.
	/// </summary>
	public class BGCharacterRoll : CharacterAbility 
	{
        /// the shield gameobject, remove if you don't want one.
        [Header("Roll")]
	    public GameObject RollShield;
        
        /// determines whether or not the box collider should be resized while rolling
	    public bool ResizeBoxCollider;
	    /// the size of the boxcollider while rolling, leave null if you don't want to change its size
	    public Vector2 BoxColliderSize = new Vector2(1f, 1f);

		/// the distance of the roll
		public float RollDistance = 0.64f;
		/// the duration (in seconds) of the roll 
		public float RollTimeInSeconds = 0.8666667f;
		/// <summary>
		/// Seconds counted from the end of a roll.
		/// </summary>
		public float RollCooldown = 0.5f;

		/// <summary>
		/// Stays false until CheckExitRoll finishes the collider change, so FixedUpdate applies no
		/// force before then.
		/// </summary>
		protected bool _isKeepRolling = true;

		protected CharacterHorizontalMovement _characterHorizontalMovement;
		protected BGCharacterCrouch _characterCrouch;
        protected BGCharacterLadder _characterLadder;
		protected CharacterPush _characterPush;
		protected Vector2 _direction;
		protected Vector2 _computedForce;
		protected float _timeTraveled;
		protected float _cooldownTimestamp;
		protected bool _doKickback;
		protected bool _isCooldown;
		protected ParticleSystem _cooldownEffect;
		protected Collider2D _collider;
		protected BGCollision _hitboxCollision;
		protected SurfaceModifier _frictionTest;


        protected override void Initialization()
		{
			base.Initialization ();
			_isCooldown = false;
			_cooldownTimestamp = 0f;
            // Requires a child named "RollCooldownEffect" with a ParticleSystem; without it Find
            // returns null and this line throws.
            _cooldownEffect = transform.Find("RollCooldownEffect").GetComponent<ParticleSystem>();
            _characterHorizontalMovement = this.gameObject.GetComponent<CharacterHorizontalMovement>();
			_characterCrouch = this.gameObject.GetComponent<BGCharacterCrouch> ();
			_characterLadder = this.gameObject.GetComponent<BGCharacterLadder>();
            _characterPush = this.gameObject.GetComponent<CharacterPush>();
            // RollShield, when assigned, must carry a BoxCollider2D.
            _collider = RollShield ? RollShield.GetComponent<BoxCollider2D>() : null;
			if (RollShield)
			{
				RollShield.SetActive (false);
				_collider.enabled = false;
			}
		}

        /// <summary>
        /// Ends the cooldown once Time.time reaches the timestamp and plays the cooldown particle
        /// once.
        /// </summary>
        public override void ProcessAbility ()
        {
            base.ProcessAbility ();
            if (_isCooldown) {
                if (Time.time >= _cooldownTimestamp) {
                    _isCooldown = false;
                    if (_cooldownEffect != null) {
                        _cooldownEffect.Play ();
                    }
                }
            }
        }

        protected override void HandleInput()
		{

			if (CheckInput (CharacterStates.MovementStates.Rolling)) {
				StartRoll ();			
			}

			// Crouching with walk input inside a tunnel becomes a roll, after turning toward the
			// input, so the character can move through low passages.
			if ((_movement.CurrentState == CharacterStates.MovementStates.Crouching) && CheckInput(CharacterStates.MovementStates.Walking))
			{            
				_controller.UpdateIsInTunnel ();

				if (_controller.State.InATunnel) {
					//	 calculates the move vector for a horizontal move
					if (_horizontalInput > _inputManager.Threshold.x)
					{
						// Input within plus or minus the threshold leaves the facing unchanged.
						_character.Face(Character.FacingDirections.Right);
					}
					else if (_horizontalInput < -_inputManager.Threshold.x)
					{
						_character.Face(Character.FacingDirections.Left);                
					}

					StartRoll ();
				}
			}

		}
	    		
		/// <summary>
		/// Starts a roll if the character is allowed to do one
		/// </summary>
		public virtual void StartRoll()
		{
			// A roll can only start on the ground, outside mud, water and physics volumes, and
			// outside cooldown.
			if (!AbilityPermitted
			    || (_condition.CurrentState != CharacterStates.CharacterConditions.Normal)
				|| (_movement.CurrentState == CharacterStates.MovementStates.Rolling)
				|| (_movement.CurrentState == CharacterStates.MovementStates.Dashing)
				|| (_movement.CurrentState == CharacterStates.MovementStates.Megastomping)
				|| _controller.IsInMud
				|| _controller.IsInWater
				|| _collisionWithPhysics.IsCollidingWithPhysicsVolume
				|| !_controller.State.IsGrounded
				|| _isCooldown)
			{
				return;
			}

			_direction = (_character.IsFacingRight) ? Vector2.right : Vector2.left;
			// Constant roll speed; with the defaults 0.64 / 0.8666667 gives about 0.74 units per
			// second.
			_computedForce = RollDistance / RollTimeInSeconds * _direction;
			_timeTraveled = 0;

			_isKeepRolling = false;
			_doKickback = false;
			if (_characterPush != null) {
				// Pushing is disabled for the roll and restored in CheckExitRoll.
				_characterPush.CanPush = false;
			}

            _character.ChangeState (CharacterStates.MovementStates.Rolling, ResizeBoxCollider, BoxColliderSize);
            PlayAbilityStartSfx();
			PlayAbilityUsedSfx();

			if (RollShield)
			{
				_collider.enabled = true;
				RollShield.SetActive(true);
			}

            // Progress goes up by one for every roll that starts.
            MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(YesterMorrowAchievements.THEY_SEE_ME_ROLLIN, 1);

            StopCoroutine(CheckExitRoll());
			StartCoroutine(CheckExitRoll());
		}

		/// <summary>
		/// Called at FixedUpdate, performs the roll and handles collisions
		/// </summary>
		protected void FixedUpdate()
		{
			if (_isKeepRolling == true)
			{
				// as the roll force is not a constant force we reapply it at each fixedupdate (or each frame in Update)
				// we also stop the dash if we hit a collider above or to the sides.

				_controller.UpdateIsInTunnel();
				if ((_condition.CurrentState != CharacterStates.CharacterConditions.Normal) || !AbilityPermitted)
				{
					_isKeepRolling = false;
					return;
				}

				// Inside a tunnel the time limit and state check are skipped, so the roll
				// continues until it leaves the tunnel or hits a wall.
				if (!_controller.State.InATunnel) {
					if ((_timeTraveled >= RollTimeInSeconds)
					    || (_movement.CurrentState != CharacterStates.MovementStates.Rolling)) {
						_isKeepRolling = false;
						return;
					}
				}

				// Hitting something in front ends the roll and queues a kickback for
				// CheckExitRoll.
				if (_controller.State.IsCollidingFacing) {
					_doKickback = true;
					_isKeepRolling = false;
					return;
				}

				_frictionTest = null;
				if (_controller.StandingOn != null)
				{
					_frictionTest = _controller.StandingOn.GetComponentNoAlloc<SurfaceModifier>();
				}

				if (_frictionTest != null && _frictionTest.isActiveAndEnabled && _frictionTest.IsActive())
				{
					// On an active SurfaceModifier the force is added rather than set and scaled
					// by five times the surface friction.
					_controller.AddHorizontalForce(_computedForce.x * (5*_controller.StandingOnCollider.GetComponent<SurfaceModifier>().Friction));
				}
				else
				{
					// we apply that force to the controller
					_controller.SetHorizontalForce (_computedForce.x);
				}

				// we increment our timer
				_timeTraveled += Time.deltaTime;

			}
		}

		/// <summary>
		/// Checks if we should stop rolling and acts on it
		/// </summary>
		/// <returns>The roll.</returns>
		protected virtual IEnumerator CheckExitRoll()
		{
			// we wait until the collider change is done
			yield return new WaitWhile(_character.IsChangingCollider);

			// we freeze the controller
			_characterBasicMovement.ForbidMovement(0f, 0f);

			// Force is applied only after the collider change, while normal movement is forbidden.
			_isKeepRolling = true;

			// WaitWhile re-checks IsKeepRolling every frame; FixedUpdate or StopAbility clears it.
			while (_isKeepRolling == true) 
			{
				// if we're not rolling anymore, we exit the loop
				yield return new WaitWhile(IsKeepRolling);
            }

            // Movement is re-allowed only if it is still forbidden.
            if (_characterBasicMovement.MovementForbidden) {
				_characterBasicMovement.AllowMovement();
			}

			if (RollShield)
			{
				_collider.enabled = false;
				RollShield.SetActive(false);
			}

			if (_characterPush != null) {
				_characterPush.CanPush = true;
			}

			StopAbilityUsedSfx();
            PlayAbilityStopSfx();
			// The cooldown starts at the end of the roll, after the shield and sounds have
			// stopped.
			_cooldownTimestamp = Time.time + RollCooldown;
			_isCooldown = true;

			if (_doKickback) {
				//Do Kickback
				BGKickback.DoKickback (_controller, KickbackStyles.PlatformHitKickback, checkMovementState: false, null, "yui_stun_enemy", new Vector2 ());
			}

			// at the end of the roll, if we were rolling, we make it stop
			if (_movement.CurrentState == CharacterStates.MovementStates.Rolling)
            {
				if (_controller.State.IsGrounded) {
					_controller.UpdateIsInTunnel ();
					// Inside a tunnel the state is set to Crouching directly rather than through
					// BGCharacterCrouch.
					if (_controller.State.InATunnel) {
						_movement.ChangeState (CharacterStates.MovementStates.Crouching);		
					} else if (_characterLadder != null && CheckInput (CharacterStates.MovementStates.LadderClimbing) && _characterLadder.IsAboveLadderPlatform ()) {
						_characterLadder.StartClimbingDownPublic ();
					} else if(_characterCrouch != null && CheckInput(CharacterStates.MovementStates.Rolling))
					{
						_characterCrouch.Crouch(true);
					}else if(_characterCrouch != null && CheckInput(CharacterStates.MovementStates.Crouching))
					{
                        _characterCrouch.Crouch(true);
					} else if (_characterHorizontalMovement != null && (CheckInput (CharacterStates.MovementStates.Walking))) {
						_character.ChangeState (CharacterStates.MovementStates.Walking);
					}
                    else if (!_controller.IsInWater) {
                        _character.ChangeState(CharacterStates.MovementStates.Idle);
                    }

					// A crouch or descent that was refused leaves the state at Rolling
					if (_movement.CurrentState == CharacterStates.MovementStates.Rolling) {
						if (_characterHorizontalMovement != null && (CheckInput (CharacterStates.MovementStates.Walking))) {
							_character.ChangeState (CharacterStates.MovementStates.Walking);
						} else if (!_controller.IsInWater) {
							_character.ChangeState (CharacterStates.MovementStates.Idle);
						}
					}
				}
                else
                {
                    _character.ChangeState(CharacterStates.MovementStates.Falling);
                }

			}
		}

		/// <summary>
		/// Adds required animator parameters to the animator parameters list if they exist
		/// </summary>
		protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter ("Rolling", AnimatorControllerParameterType.Bool);
		}
		
		/// <summary>
		/// At the end of the ability's cycle, we send our Rolling state to the character's animator
		/// </summary>
		public override void UpdateAnimator()
		{
			_animator.UpdateAnimatorBool("Rolling",(_movement.CurrentState==CharacterStates.MovementStates.Rolling),_character._animatorParameters);
		}

		/// <summary>
		/// FixedUpdate stops pushing on its next step; the CheckExitRoll cleanup follows on the
		/// next frame.
		/// </summary>
		public virtual void StopAbility() {
			_isKeepRolling = false;
		}

		override public void Reset()
		{
			StopAbility();
		}
		
		public virtual bool IsKeepRolling() {
			return _isKeepRolling;
		}
	}
}
