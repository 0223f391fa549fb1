/*
 * Gives a character an airborne downward dash that pins its vertical force at -MegastompSpeed each
 * frame until it lands, leaves the Normal condition, loses permission or is stopped through
 * StopAbility. StartMegastomp checks the preconditions, enters the Megastomping state, turns on
 * the shield, trail and effects, then starts the CheckExitMegastomp coroutine. That coroutine
 * handles everything after the dash: kickback off Megastompable ground, the cooldown, choosing the
 * next movement state, a one-physics-step paralyze shield with camera shake, jump reset and
 * delayed effect shutdown. ProcessAbility ends the cooldown, and the shared flags
 * _isKeepMegastomping and ProcessParalyzeShield let other code cut a stomp short or suppress its
 * paralyze burst.
 */
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;
using Doozy.Engine;
using Doozy.Engine.UI;
using Com.LuisPedroFonseca.ProCamera2D;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this component to a character and it'll be able to megastomp, which is a dash in the air stopping at the ground to do something. Remember to bind your Megastomp button in the InputManager.
	/// </summary>
	public class BGCharacterMegastomp : CharacterAbility 
	{
		/// <summary>
		/// Gates the paralyze shield burst on landing; it is set back to true at the end of each
		/// stomp and in StopAbility, so clearing it affects only the stomp in progress.
		/// </summary>
		[ReadOnly]
		public bool ProcessParalyzeShield = true;
		/// <summary>
		/// Seconds the coroutine waits after landing before it stops the trail and the megastomp
		/// particle.
		/// </summary>
		public float TurnOffEffectDelay = .07f;
				
		/// the shield gameobject, remove if you don't want one.
		[Header("Megastomp")]
		public GameObject MegastompShield;
		public GameObject TrailObject;
		public GameObject CooldownEffect;
		public GameObject MegastompParalyzeShield;
		public GameObject MegastompEffect;
		public GameObject MegastompParalyzeEffect;
		
		/// the speed of the megastomp
		public float MegastompSpeed = 10f;
		/// <summary>
		/// Seconds after a stomp ends before another may start; e.g. 0.5 ending at Time.time 10
		/// allows the next stomp from 10.5.
		/// </summary>
		public float MegastompCooldown = 0.5f;
		public Color GlowColor;		
	    /// determines whether or not the box collider should be resized while megastomping
	    public bool ResizeBoxCollider;
	    /// <summary>
	    /// An empty string skips the camera shake after a paralyzing landing.
	    /// </summary>
	    public string ShakePresetName = "MegastompShake";
	    /// the size of the boxcollider while megastomping, leave null if you don't want to change its size
	    public Vector2 BoxColliderSize = new Vector2(1f, 1f);

		/// <summary>
		/// Cleared by StopAbility to break the dash loop; a stomp ended this way never triggers the
		/// paralyze burst.
		/// </summary>
		protected bool _isKeepMegastomping = true;
		
		protected CharacterHorizontalMovement _characterHorizontalMovement;
		protected BGCharacterCrouch _characterCrouch;
        protected BGCharacterLadder _characterLadder;
		protected Vector2 _direction;
		protected float _cooldownTimestamp;
		protected bool _isCooldown;
		protected ParticleSystem _megastompEffectParticle;
		protected ParticleSystem _megastompParalyzeEffectParticle;
		protected Collider2D _collider;
		protected Collider2D _colliderParalyze;
		protected TrailRenderer _trail;
		protected BGCharacterJump _characterJump;

        /// <summary>
        /// Sibling abilities are looked up once and may be null, so later uses check for them;
        /// shields start hidden and their BoxCollider2D is cached for toggling.
        /// </summary>
        protected override void Initialization()
		{
			base.Initialization ();
			_isCooldown = false;
			_cooldownTimestamp = 0f;
			_characterHorizontalMovement = this.gameObject.GetComponent<CharacterHorizontalMovement> ();
			_characterCrouch = this.gameObject.GetComponent<BGCharacterCrouch> ();
			_characterLadder = this.gameObject.GetComponent<BGCharacterLadder> ();
			_characterJump = this.gameObject.GetComponent<BGCharacterJump> ();
			
			if (TrailObject) {
				_trail = TrailObject.gameObject.GetComponent<TrailRenderer> ();
			}

			if (MegastompShield)
			{                       
				MegastompShield.SetActive (false);
				_collider = MegastompShield.GetComponent<BoxCollider2D> ();
			}

			if (MegastompParalyzeShield) {
				MegastompParalyzeShield.SetActive (false);
				_colliderParalyze = MegastompParalyzeShield.GetComponent<BoxCollider2D> ();
			}
		}

		protected override void HandleInput()
		{

			if (CheckInput (CharacterStates.MovementStates.Megastomping)) {
				StartMegastomp ();			
			}
		}

        /// <summary>
        /// When the cooldown timestamp passes, the cooldown is cleared and CooldownEffect plays
        /// once, mirrored when the character faces left.
        /// </summary>
        public override void ProcessAbility ()
        {
            base.ProcessAbility ();
            if (_isCooldown) {
                if (Time.time >= _cooldownTimestamp) {
                    _isCooldown = false;
                    Helpers.PlayParticle(CooldownEffect, this.gameObject, true, !_character.IsFacingRight, Vector3.zero);
                }
            }
        }
	    		
		/// <summary>
		/// Starts a megastomp if the character is allowed to do one
		/// </summary>
		public virtual void StartMegastomp()
		{
			// A stomp can only start in the air, in the Normal condition, outside water, off
			// cooldown and not while dashing, stomping or wall clinging.
			if (!AbilityPermitted
			    || (_condition.CurrentState != CharacterStates.CharacterConditions.Normal)
                || (_movement.CurrentState == CharacterStates.MovementStates.Dashing)
                || (_movement.CurrentState == CharacterStates.MovementStates.Megastomping)
                || (_movement.CurrentState == CharacterStates.MovementStates.WallClinging)
                || _controller.State.IsGrounded
                || _isCooldown
			    || _controller.IsInWater)
			{
				return;
			}

			// Records use of the ability for the game-wide all-abilities achievement check.
			PersistentSingleton<GameManager>.Instance.MegaStompUsed = true;
			PersistentSingleton<GameManager>.Instance.CheckAllAbilitiesUsedAchivement();

			_isKeepMegastomping = true;

            _character.ChangeState (CharacterStates.MovementStates.Megastomping, ResizeBoxCollider, BoxColliderSize);
            PlayAbilityStartSfx();
			PlayAbilityUsedSfx();

            _megastompEffectParticle = Helpers.PlayParticle(MegastompEffect, this.gameObject, true, false, Vector3.zero);
            _animator.UpdateAnimatorBool("UsingAbility", true, _character._animatorParameters);

			if (_trail) {
				_trail.emitting = true;
			}
			if (MegastompShield)
			{                                                
				_collider.enabled = true;
				MegastompShield.SetActive(true);
			}

			StopCoroutine(CheckExitMegastomp());
			// From here the coroutine owns the stomp until it lands or is cut off, then does the
			// cleanup.
			StartCoroutine(CheckExitMegastomp());
		}
	       
		/// <summary>
		/// Checks if we should stop megastomping and acts on it
		/// </summary>
		/// <returns>The megastomp.</returns>
	    protected virtual IEnumerator CheckExitMegastomp()
	    {
            // Set only when the dash ends while still Megastomping on a collider tagged
            // Megastompable.
            bool doKickback = false;

	        // Runs once per frame while the flag is set and the state is still Megastomping; a
	        // state change made elsewhere also ends it.
	        while ((_isKeepMegastomping == true) && _movement.CurrentState == CharacterStates.MovementStates.Megastomping) 
	        {
	            // if we're not megastomping anymore, we exit the loop                				 
                if ((_condition.CurrentState != CharacterStates.CharacterConditions.Normal)
                    || !AbilityPermitted || _controller.State.IsGrounded)
                {
                    if (_movement.CurrentState == CharacterStates.MovementStates.Megastomping
                    && _controller.StandingOn != null && _controller.StandingOn.CompareTag("Megastompable"))
                    {
                        //Do Kickback
                        doKickback = true;
                    }

                    break;
                }

                // we maintain our megastomp force to the character's controller
                _controller.SetVerticalForce (-MegastompSpeed);
				// The downward force is reapplied every frame because the controller would
				// otherwise let gravity and other forces take over.
				yield return null;
			}

			// True only for a normal landing; a stomp ended by StopAbility, a condition change or
			// lost permission gets no paralyze burst.
			bool paralyze = false;
			if (
				AbilityPermitted // if the ability is permitted
				&& _isKeepMegastomping
				&& _condition.CurrentState == CharacterStates.CharacterConditions.Normal
				&& _movement.CurrentState == CharacterStates.MovementStates.Megastomping
				&& _controller.State.IsGrounded
			) {
			    paralyze = true;
			}

			if (MegastompShield) {
				_collider.enabled = false;
				MegastompShield.SetActive(false);
			}
			// The cooldown starts however the stomp ended, including early stops.
			_cooldownTimestamp = Time.time + MegastompCooldown;
			_isCooldown = true;

            // Kickback happens before the state change below.
            if (doKickback)
            {
                //Do Kickback
                BGKickback.DoKickback(_controller, KickbackStyles.StompKickback, checkMovementState: false, null, "yui_stun_enemy", new Vector2());
            }

            // at the end of the Megastomp, if we were megastomping, we make it stop	
            if (_movement.CurrentState == CharacterStates.MovementStates.Megastomping)
	        {				
				// On the ground the next state is chosen in this order: crouch in a tunnel, climb
				// down a ladder, crouch for roll or crouch input, walk, then idle when not in
				// water.
				if (_controller.State.IsGrounded) {
					SoundManager.Instance.PlaySound (AbilityStopSfxName, gameObject);
					_controller.UpdateIsInTunnel ();
					if (_characterCrouch != null && _controller.State.InATunnel) {
						_characterCrouch.Crouch (true);
					} else if (_characterLadder != null && CheckInput (CharacterStates.MovementStates.LadderClimbing) && _characterLadder.IsAboveLadderPlatform ()) {
						_characterLadder.StartClimbingDownPublic ();
					}
                    else if (_characterCrouch != null && CheckInput (CharacterStates.MovementStates.Rolling)) {
						_characterCrouch.Crouch (true);
					} else if (_characterCrouch != null && CheckInput (CharacterStates.MovementStates.Crouching)) {
						_characterCrouch.Crouch (true);
					} else if (_characterHorizontalMovement != null && (CheckInput (CharacterStates.MovementStates.Walking)) ) {
						_character.ChangeState (CharacterStates.MovementStates.Walking);
					} else if (!_controller.IsInWater) {
                        _character.ChangeState(CharacterStates.MovementStates.Idle);
                    }

					// A crouch or descent that was refused leaves the state at Megastomping
					if (_movement.CurrentState == CharacterStates.MovementStates.Megastomping) {
						if (_characterHorizontalMovement != null && (CheckInput (CharacterStates.MovementStates.Walking))) {
							_character.ChangeState (CharacterStates.MovementStates.Walking);
						} else if (!_controller.IsInWater) {
							_character.ChangeState (CharacterStates.MovementStates.Idle);
						}
					}
				} else {
					// Still airborne, e.g. after StopAbility mid-dash, so the character is handed
					// to Falling.
					_character.ChangeState (CharacterStates.MovementStates.Falling);
				}
			}
			// UsingAbility is cleared here after the state change, before any paralyze burst.
			_animator.UpdateAnimatorBool ("UsingAbility", false, _character._animatorParameters);

			if (paralyze && MegastompParalyzeShield && ProcessParalyzeShield) {
                // The effect is offset down by half the controller's bounds height so it appears
                // at the character's feet.
                _megastompParalyzeEffectParticle = Helpers.PlayParticle(MegastompParalyzeEffect, this.gameObject, false, false, -0.5f * Vector3.up * _controller.GetBoundsHeight());
                _colliderParalyze.enabled = true;
				MegastompParalyzeShield.SetActive (true);
				// The paralyze collider is enabled for exactly one physics step, long enough to
				// register overlaps, then hidden again.
				yield return new WaitForFixedUpdate ();
				_colliderParalyze.enabled = false;
				MegastompParalyzeShield.SetActive (false);

				if (ShakePresetName != "")
				    Singleton<BGLevelManager>.Instance.Camera2d.gameObject.GetComponent<ProCamera2DShake>().Shake (ShakePresetName);
            }

            if (_characterJump != null) {
                // Landing restores the jump count so the character can jump again right away.
                _characterJump.ResetNumberOfJumps();
            }

			// Re-arms the paralyze shield for the next stomp whether or not it fired this time.
			ProcessParalyzeShield = true;
			yield return new WaitForSeconds(TurnOffEffectDelay);
			if (_trail) {
				_trail.emitting = false;
			}
			if (_megastompEffectParticle)
            {
                // StopEmitting lets particles already emitted finish rather than vanishing.
                _megastompEffectParticle.Stop (true, ParticleSystemStopBehavior.StopEmitting);
            }
		}

		/// <summary>
		/// Only clears flags and the animator bool; the running coroutine notices on its next frame
		/// and does the rest of the cleanup.
		/// </summary>
		public void StopAbility() {
			_isKeepMegastomping = false;
			ProcessParalyzeShield = true;
			_animator.UpdateAnimatorBool ("UsingAbility", false, _character._animatorParameters);
		}

		/// <summary>
		/// Resetting the ability cuts any stomp in progress short.
		/// </summary>
		override public void Reset()
		{
			StopAbility();
		}
		
		/// <summary>
		/// Exposes whether a stomp is still allowed to continue.
		/// </summary>
		public virtual bool IsKeepMegastomping() {
			return _isKeepMegastomping;
		}
		
		/// <summary>
		/// Adds required animator parameters to the animator parameters list if they exist
		/// </summary>
		protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter ("Megastomping", AnimatorControllerParameterType.Bool);
		}

		/// <summary>
		/// At the end of the ability's cycle, we send our Megastomping state to the character's animator
		/// </summary>
		public override void UpdateAnimator()
		{
			// MegastompingId goes back to 0 whenever grounded, before the Megastomping bool is
			// sent.
			if (_controller.State.IsGrounded)
			{
				SetAnimatorMegastompingId(0);
			}
			_animator.UpdateAnimatorBool("Megastomping",(_movement.CurrentState==CharacterStates.MovementStates.Megastomping),_character._animatorParameters);
		}

		/// <summary>
		/// Writes the id to the main animator and, when one exists, to the character's front
		/// animator so both stay in sync.
		/// </summary>
		public void SetAnimatorMegastompingId(int id)
		{
			_animator.UpdateAnimatorInteger ("MegastompingId", id);
			if (_character.AnimatorFront != null) {
				_character.AnimatorFront.UpdateAnimatorInteger ("MegastompingId", id);
			}
		}
	}
}
