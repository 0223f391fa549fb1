/*
 * Performs a short horizontal dash at fixed speed, followed by a cooldown. StartDash validates the
 * character's state and detaches it from a ladder, rope or catch. It picks a direction, turns
 * gravity off, enters the Dashing state, starts effects and launches CheckExitDash. That coroutine
 * blocks basic movement and raises _isKeepDashing. FixedUpdate then pushes the character every
 * physics step until the dash time runs out, the state or condition changes, or a wall not tagged
 * "Dashable" is hit. That wall hit requests a kickback. The coroutine then restores movement and
 * gravity, starts the cooldown and picks a follow-up state. ProcessAbility ends the cooldown, but
 * only after the character has touched ground or a ladder or rope.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	public class BGCharacterDash : CharacterAbility
	{
        #region Parameters

        [Header("Dash")]
        public float DashDistance = 0.64f;
        public float DashTimeInSeconds = 0.08666667f;
        /// <summary>
        /// Counted from the end of the dash, not its start.
        /// </summary>
        public float DashCooldown = 0.5f;      
        /// <summary>
        /// Seconds the trail and dash particles keep running after the dash state has been
        /// resolved.
        /// </summary>
        public float TurnOffEffectDelay = 0.07f;
        public GameObject DashShield;
		public GameObject TrailObject;
		public GameObject DashEffect;
        public GameObject CooldownEffect;
        public Color GlowColor;
        public bool ResizeBoxCollider;
		public Vector2 BoxColliderSize = new Vector2(1.0f, 1.0f);

        protected float _slopeAngleSave;
        protected CharacterHorizontalMovement _characterHorizontalMovement;
        protected BGCharacterCrouch _characterCrouch;
        protected BGCharacterLadder _characterLadder;
        protected BGCharacterRope _characterRope;
        protected Vector2 _direction;
        protected Vector2 _computedForce;
        protected float _timeTraveled;

        /// <summary>
        /// Time.time at which the cooldown may end, set in CheckExitDash.
        /// </summary>
        protected float _cooldownTimestamp;
        /// <summary>
        /// True from dash end until ProcessAbility clears it; StartDash refuses while it is set.
        /// </summary>
        protected bool _isCooldown;
        /// <summary>
        /// Set once the character has been grounded or climbing since the dash; only then can the
        /// timestamp end the cooldown.
        /// </summary>
        protected bool _isCooldownAllowed;
        protected bool _wasStartedGrounded;
        /// <summary>
        /// Read by FixedUpdate to keep applying force and by the WaitWhile in CheckExitDash;
        /// clearing it ends the dash.
        /// </summary>
        protected bool _isKeepDashing;
        /// <summary>
        /// Set when the dash is cut short by a wall or by ForceStopDashAndKickback; CheckExitDash
        /// then applies the kickback.
        /// </summary>
        protected bool _doKickback;

        protected ParticleSystem _dashEffectParticle;
        protected TrailRenderer _trail;
		private Renderer _renderer;

        #endregion

        #region Initialization
        protected override void Initialization()
		{
			base.Initialization();

            _wasStartedGrounded = false;
            _isCooldown = false;
            _isCooldownAllowed = false;
            _cooldownTimestamp = 0.0f;

            _characterHorizontalMovement = GetComponent<CharacterHorizontalMovement>();
            _characterCrouch = GetComponent<BGCharacterCrouch>();
            _characterLadder = GetComponent<BGCharacterLadder>();
            _characterRope = GetComponent<BGCharacterRope>();

            if (TrailObject)
            {
                _trail = TrailObject.GetComponent<TrailRenderer>();
            }

			_renderer = GetComponent<Renderer>();

            // The shield is active only between EnableDashShield in StartDash and
            // DisableDashShield in CheckExitDash.
            DisableDashShield();
        }

		public override void ProcessAbility()
		{
			base.ProcessAbility();

			// Example: a dash ends mid-air at t=10 with a 0.5 cooldown, so the timestamp is 10.5.
			// Landing at t=11 sets the allowed flag, and the next check ends the cooldown at once.
			// Landing at t=10.2 waits until 10.5.
			if (_isCooldown && !_isCooldownAllowed)
            {
                if (_controller.State.IsGrounded || _movement.CurrentState == CharacterStates.MovementStates.LadderClimbing
					|| _movement.CurrentState == CharacterStates.MovementStates.RopeClimbing)
                {
                    _isCooldownAllowed = true;
                }
            }

			if (_isCooldownAllowed && (Time.time >= _cooldownTimestamp))
			{
				_isCooldown = false;
                _isCooldownAllowed = false;

                Helpers.PlayParticle(CooldownEffect, gameObject, true, !_character.IsFacingRight);
                // HUD is told here that the dash is usable again; CheckExitDash told it the dash
                // was unavailable.
                PersistentSingleton<HUDController>.Instance.DashActive();
            }
        }

        protected override void HandleInput()
		{
			if (CheckInput(CharacterStates.MovementStates.Dashing))
			{
                StartDash();
            }
		}

        public virtual void StartDash()
        {
			// Refreshes InATunnel before the checks below, so a dash is refused inside a low
			// tunnel.
			_controller.UpdateIsInTunnel();
            // A condition other than Normal blocks the dash unless the character is climbing a
            // ladder or rope or is in the Catched state.
            if (!AbilityPermitted
                || ((_condition.CurrentState != CharacterStates.CharacterConditions.Normal)
                    && (_movement.CurrentState != CharacterStates.MovementStates.LadderClimbing
                    && _movement.CurrentState != CharacterStates.MovementStates.RopeClimbing
					&& _movement.CurrentState != CharacterStates.MovementStates.Catched))
                || _movement.CurrentState == CharacterStates.MovementStates.Megastomping
                || _movement.CurrentState == CharacterStates.MovementStates.Dashing
                || _movement.CurrentState == CharacterStates.MovementStates.WallClinging
                || _isCooldown
                || _controller.IsInWater
                || _controller.State.InATunnel)
            {
                return;
            }
					
            if (_characterLadder && _movement.CurrentState == CharacterStates.MovementStates.LadderClimbing)
            {
                _characterLadder.GetOffTheLadder();
            }
            else if (_characterRope && _movement.CurrentState == CharacterStates.MovementStates.RopeClimbing)
            {
                _characterRope.GetOffTheRope();
            }
            else if (_condition.CurrentState == CharacterStates.CharacterConditions.ControlledMovement
                && _movement.CurrentState == CharacterStates.MovementStates.Catched)
            {
                _condition.ChangeState(CharacterStates.CharacterConditions.Normal);
            }

            // Without horizontal input the dash follows the facing direction; otherwise only the
            // sign of the input matters, so an input of 0.1 dashes as far as 1.0.
            if (_horizontalInput == 0.0f)
            {
                _direction = _character.IsFacingRight ? Vector2.right : Vector2.left;
            }
            else
            {
                _direction = _horizontalInput > 0.0f ? Vector2.right : Vector2.left;
            }

            _computedForce = (DashDistance / DashTimeInSeconds) * _direction;
            _wasStartedGrounded = _controller.State.IsGrounded;
            _timeTraveled = 0.0f;
            _isKeepDashing = false;
            _doKickback = false;

            // Gravity off and vertical force zeroed keep the dash level; CheckExitDash turns
            // gravity back on.
            _controller.GravityActive(false);
            _controller.SetVerticalForce(0f);
            _controller.ResetFallAltitude();
            _character.ChangeState(CharacterStates.MovementStates.Dashing, ResizeBoxCollider, BoxColliderSize);
			
			PlayAbilityStartSfx();
			PlayAbilityUsedSfx();

            // The last argument tells the effect whether the character faces left.
            _dashEffectParticle = Helpers.PlayParticle(DashEffect, gameObject, true, !_character.IsFacingRight);

			PersistentSingleton<BGInputManager>.Instance.SetVibration(VibrationMode.AllMotors, 0.05f, 0.20f);

			// We start the corresponding feedback
			MMAnimator.UpdateAnimatorBool(_animator, "UsingAbility", true, _character._animatorParameters);
            if (_trail) _trail.emitting = true;

            EnableDashShield();

			PersistentSingleton<GameManager>.Instance.DashUsed = true;
			PersistentSingleton<GameManager>.Instance.CheckAllAbilitiesUsedAchivement();

			StopCoroutine(CheckExitDash());
            StartCoroutine(CheckExitDash());
        }
			
        protected void FixedUpdate()
        {
            // Runs once per physics step, so Time.deltaTime here is the fixed step. With a 0.02 s
            // step, force is applied on five steps and _timeTraveled reaches 0.10, at or past
            // 0.0867, before the sixth.
            if (_isKeepDashing)
            {
                // Losing permission or a condition change ends the dash without a kickback.
                if (!AbilityPermitted || _condition.CurrentState != CharacterStates.CharacterConditions.Normal)
                {
                    _isKeepDashing = false;
                    return;
                }

                if (_timeTraveled >= DashTimeInSeconds
                    || _movement.CurrentState != CharacterStates.MovementStates.Dashing)
                {
                    _isKeepDashing = false;
                    return;
                }                        

                // Hitting a wall that lacks the "Dashable" tag stops the dash and queues a
                // kickback; Dashable walls do not end the dash.
                if (_controller.State.IsCollidingFacing && _controller.CurrentWallCollider 
                    && !_controller.CurrentWallCollider.CompareTag("Dashable"))
                {                        
					_doKickback = true;
					_isKeepDashing = false;
					
					return;
                }

                // The force is set again each step because the controller's horizontal force is
                // not kept by anything else during the dash.
                _controller.SetHorizontalForce(_computedForce.x);
                _timeTraveled += Time.deltaTime;
            }
        }

        protected virtual IEnumerator CheckExitDash()
        {			
			// Movement stays forbidden for the whole dash and is lifted below once the dash flag
			// drops.
			_characterBasicMovement.ForbidMovement(0f, 0f);
			_isKeepDashing = true;

			// WaitWhile polls once per frame, so the exit steps run in the first frame after
			// FixedUpdate clears the flag.
			yield return new WaitWhile(IsKeepDashing);

			if (_characterBasicMovement.MovementForbidden)
			{
				_characterBasicMovement.AllowMovement();

				// Holding input past the threshold in the dash direction carries the character on
				// at walking speed. Example: direction.x 1 with input 0.8 gives WalkSpeed to the
				// right, while input -0.8 makes the product negative and stops it dead.
				if (Mathf.Abs(_horizontalInput) > _inputManager.Threshold.x && (_direction.x * _horizontalInput > 0))
				{
					_controller.SetForce(new Vector2(_direction.x * _characterHorizontalMovement.WalkSpeed, 0));
				}
				else
				{
					_controller.SetForce(Vector2.zero);
				}
			}

			DisableDashShield();

            MMAnimator.UpdateAnimatorBool(_animator, "UsingAbility", false, _character._animatorParameters);
            StopAbilityUsedSfx();
            PlayAbilityStopSfx();

            _controller.GravityActive(true);
            _cooldownTimestamp = Time.time + DashCooldown;
            _isCooldown = true;
            _isCooldownAllowed = false;

            PersistentSingleton<HUDController>.Instance.DashInactive();

            if (_doKickback)
            {
                // Applied after gravity and the cooldown are restored, so the knockback acts on a
                // normally moving character.
                BGKickback.DoKickback(_controller, KickbackStyles.PlatformHitKickback, false);
            }

            // Skipped when something else already changed the state during the dash, keeping that
            // state.
            if (_movement.CurrentState == CharacterStates.MovementStates.Dashing)
            {
                if (_controller.State.IsGrounded)
                {
					// The tunnel check is refreshed so a dash that ends under a low ceiling
					// crouches, whatever the input.
					_controller.UpdateIsInTunnel();

					// Crouch if player is dashing in a small tunnel
					if (_characterCrouch && _controller.State.InATunnel)
					{
						_characterCrouch.Crouch(true);
					}
					// Climbing down
					else if (_characterLadder && CheckInput(CharacterStates.MovementStates.LadderClimbing)
						&& _characterLadder.IsAboveLadderPlatform())
					{
						_characterLadder.StartClimbingDownPublic();
					}
					// Crouching
					else if (_characterCrouch && CheckInput(CharacterStates.MovementStates.Rolling))
					{
						_characterCrouch.Crouch(true);
					}
					else if (_characterCrouch && CheckInput(CharacterStates.MovementStates.Crouching))
					{
						_characterCrouch.Crouch(true);
					}
					// Walking
					else if (_characterHorizontalMovement && CheckInput(CharacterStates.MovementStates.Walking))
					{
						_character.ChangeState(CharacterStates.MovementStates.Walking);
					}
					else if (!_controller.IsInWater)
					{
						_character.ChangeState(CharacterStates.MovementStates.Idle);
					}

					// A crouch or descent that was refused leaves the state at Dashing
					if (_movement.CurrentState == CharacterStates.MovementStates.Dashing)
					{
						if (_characterHorizontalMovement && CheckInput(CharacterStates.MovementStates.Walking))
						{
							_character.ChangeState(CharacterStates.MovementStates.Walking);
						}
						else if (!_controller.IsInWater)
						{
							_character.ChangeState(CharacterStates.MovementStates.Idle);
						}
					}
				}
                else
                {
                    // A dash that ends off the ground hands over to falling, with gravity already
                    // back on.
                    _character.ChangeState(CharacterStates.MovementStates.Falling);
                }
            }
				
            yield return new WaitForSeconds(TurnOffEffectDelay);
				
			if (_trail)
				_trail.emitting = false;

			if (_dashEffectParticle)
			{
				_dashEffectParticle.Stop( true, ParticleSystemStopBehavior.StopEmitting);
			}
		}

        /// <summary>
        /// Lets outside code cut a dash short with a kickback; the running CheckExitDash performs
        /// the exit and the knockback.
        /// </summary>
        public void ForceStopDashAndKickback()
        {
        	_doKickback = true;
        	_isKeepDashing = false;
		}

		/// <summary>
		/// Stops the dash without a kickback; CheckExitDash still runs its normal exit, including
		/// the cooldown.
		/// </summary>
		public virtual void StopAbility()
		{
			_isKeepDashing = false;
			MMAnimator.UpdateAnimatorBool(_animator, "UsingAbility", false, _character._animatorParameters);
		}
		
		public override void Reset()
		{
			StopAbility();
		}

		public virtual bool IsKeepDashing()
        {
            return _isKeepDashing;
        }

        protected void EnableDashShield()
        {
            if (DashShield)
            {
                DashShield.GetComponent<BoxCollider2D>().enabled = true;
                DashShield.SetActive(true);
            }
        }

        protected void DisableDashShield()
        {
            if (DashShield)
            {
                DashShield.GetComponent<BoxCollider2D>().enabled = false;
                DashShield.SetActive(false);
            }
        }

        #endregion

        #region Animator

        protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter ("Dashing", AnimatorControllerParameterType.Bool);
		}

		public override void UpdateAnimator()
		{
			MMAnimator.UpdateAnimatorBool(_animator, "Dashing",(_movement.CurrentState == CharacterStates.MovementStates.Dashing), _character._animatorParameters);

			// AnimatorFront is optional, so the second animator is updated only when present.
			if (_character.AnimatorFront)
			{
				MMAnimator.UpdateAnimatorBool(_character.AnimatorFront, "Dashing",(_movement.CurrentState == CharacterStates.MovementStates.Dashing), _character._animatorParameters);
			}
		}

		#endregion
	}
}
