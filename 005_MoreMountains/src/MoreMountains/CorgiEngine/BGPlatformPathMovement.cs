using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.Events;
using DG.Tweening;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// A platform behaviour to use with path movement
	/// </summary>
	public class BGPlatformPathMovement : BGPathMovement, Respawnable
    {
        /// States available for this object
        public enum States { Off, On }

		/// <summary>
		/// When checked, CanMove requires a grounded controller whose collider bottom is at or
		/// above the platform top, within _toleranceY.
		/// </summary>
		[Header("Activation")]
		[Information("Check the <b>Only Moves When Player Is Colliding</b> checkbox to have the object wait for a collision with your player to start moving.",InformationAttribute.InformationType.Info,false)]
		/// if this is true, the platform won't move unless the player is touching it
		public bool OnlyMovesWhenPlayerIsColliding = false;
		/// an event to trigger when the object starts colliding
		public UnityEvent EventWhenStartsColliding;
		/// an event to trigger when the collision with the platform ends
		public UnityEvent EventWhenStopsColliding;

		[Header("Sounds")]
		public string StartsCollidingSfxName;
		public string StopsCollidingSfxName;

		[Space(10)]
		/// if this is true, the object will reset to its original position (set in the inspector) when the player respawns
		public bool ResetPositionWhenPlayerRespawns = false;
		public bool AnimateState = false;
		public GameObject AnimateStateObject;
		public GameObject AnimateStateObject2;

		public MMStateMachine<BGPlatformPathMovement.States> State;
		[Space(10)]
		[ReadOnly]
		public string CurrentState;

		protected Collider2D _collider2D;
		protected float _platformTopY;
		/// <summary>
		/// Height slack for the "on top" test. With a platform top at 2.0, a collider bottom at
		/// 1.96 counts as standing on it, but one at 1.94 does not.
		/// </summary>
		protected const float _toleranceY = 0.05f;
		protected Animator _animator;
		protected Animator _animator2;
		protected CorgiController _collidingController;
		protected bool _collidingWithPlayer = false;
		protected bool _collidingPlayerEventInvoke = false;
		

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		protected override void Initialization()
		{
			base.Initialization ();
			_collider2D=this.GetComponent<Collider2D>();
			// The state machine and animators exist only when AnimateState is on. Otherwise State
			// stays null and every On/Off state call does nothing.
			if (AnimateState)
			{
				State = new MMStateMachine<BGPlatformPathMovement.States>(gameObject, false);
				State.ChangeState(States.Off);
				// AnimateStateObject must be assigned when AnimateState is on. AnimateStateObject2
				// is optional.
				_animator = AnimateStateObject.GetComponent<Animator>();	
				if (_animator != null)
				{
					Helpers.ResetParameters(_animator);
				}
				if (AnimateStateObject2 != null)
				{
					_animator2 = AnimateStateObject2.GetComponent<Animator>();	
					if (_animator2 != null)
					{
						Helpers.ResetParameters(_animator2);
					}
				}
				InitState();
			}
		}

		/// <summary>
		/// Rules are checked in this order: time freeze, player contact, then script authorization.
		/// A freezable platform stays still during a time freeze whatever the other rules say.
		/// </summary>
		public override bool CanMove
		{
			get
			{
				// Check that the time is not freezed
				if ((BGLevelManager.Instance != null) && (BGLevelManager.Instance.IsTimeFreezeActivated) && (IsFreezable))
				{
					return false;
				}

				if (OnlyMovesWhenPlayerIsColliding)
				{
					// we check that it's dealing with the player
					if (_collidingWithPlayer==false)
					{
						return false;
					}

					// we check that the object stands above the platform
					if (_collidingController==null)
					{
						return false;
					}
					// The height is checked again every time CanMove is read. A player who slips
					// below the top edge while still inside the trigger stops the platform.
					_platformTopY = (_collider2D!=null) ? _collider2D.bounds.max.y : transform.position.y;
					if (_collidingController.ColliderBottomPosition.y < _platformTopY - _toleranceY)
					{
						return false;
					}
				}

				// A platform that is not script-activated moves freely. A script-activated one
				// waits for SetMovementAuthorization(true).
				return (!ScriptActivated || _scriptActivatedAuthorization);
			}
		}

		/// <summary>
		/// When the player collides with the platform, if needed we enable the platform
		/// </summary>
		/// <param name="collider">Collider.</param>
		public virtual void OnTriggerEnter2D(Collider2D collider)
		{			
			if (!isActiveAndEnabled)
			{
				return;
			}

			CorgiController controller=collider.GetComponent<CorgiController>();
			if (controller==null)
			{
				return;
			}

			// If our corgi is not grounded, we do nothing and exit
			if (!controller.State.IsGrounded)
			{
				return;
			}
						
			// The controller is kept even when the height test below fails, so CanMove can recheck
			// it later.
			_collidingController = controller;
			
			_platformTopY = (_collider2D!=null) ? _collider2D.bounds.max.y : transform.position.y;
			if (_collidingController.ColliderBottomPosition.y < _platformTopY - _toleranceY)
			{
				return;
			}

			// we set our collision caught to true
			_collidingWithPlayer=true;

			// if we need to play a sound when collision starts
			if (!_collidingPlayerEventInvoke)
			{
				if (EventWhenStartsColliding!=null)
				{
					EventWhenStartsColliding.Invoke();
					_collidingPlayerEventInvoke=true;
				}

				if (SoundManager.Instance!=null)
				{
					SoundManager.Instance.PlaySound(StartsCollidingSfxName,this.gameObject);
				}
			}
		}

		/// <summary>
		/// On trigger stay event with a check on whether the corgi controller is on top or not
		/// </summary>
		/// <param name="collider"></param>
		public virtual void OnTriggerStay2D(Collider2D collider)
		{
			// Once the start event has fired, staying in the trigger does nothing more. Before
			// that, each step re-runs the entry checks, so a late landing still counts.
			if (_collidingPlayerEventInvoke)
			{
				return;
			}
			
			OnTriggerEnter2D(collider);
		}

		/// <summary>
		/// On trigger exit, we make our platform go back to its disabled state
		/// </summary>
		/// <param name="collider">Collider.</param>
		public virtual void OnTriggerExit2D(Collider2D collider)
		{
			if (!isActiveAndEnabled)
			{
				return;
			}

			CorgiController controller=collider.GetComponent<CorgiController>();
			if (controller==null)
			{
				return;
			}

			// The stop event and sound fire only if a valid contact had started.
			if (_collidingWithPlayer)
			{
				if (EventWhenStopsColliding!=null)
				{					
					EventWhenStopsColliding.Invoke();
					_collidingPlayerEventInvoke=false;
				}
				
				if (SoundManager.Instance!=null)
				{
					SoundManager.Instance.PlaySound(StopsCollidingSfxName,this.gameObject);
				}
			}

			_collidingWithPlayer=false;
			_collidingController=null;
		}

		/// <summary>
		/// When the player respawns, we reinitialize our platform
		/// </summary>
		/// <param name="checkpoint">Checkpoint.</param>
		/// <param name="player">Player.</param>
		public virtual void OnPlayerRespawn(CheckPoint checkpoint, Character player)
		{
			if (ResetPositionWhenPlayerRespawns)
			{
				// This re-runs the full Initialization, including the reset of the animation
				// state.
				Initialization();
			}
		}

        /// <summary>
        /// Authorize the movement so that this latform can start moving
        /// </summary>
        /// <param name="status"></param>
        public override void SetMovementAuthorization(bool status)
		{
			_scriptActivatedAuthorization = status;

			if (_stateComponent != null)
			{
				// The bool is passed to the state component as 1 for authorized and 0 for
				// forbidden.
				int dummyState = 0;
				if (status)
				{ 
					dummyState = 1;
				}
				else
				{
					dummyState = 0;
				}
				_stateComponent.SetState(dummyState);
				if (dummyState == 0)
				{
					if (State != null)
					{
						InitStateOff();
					}
				}
				else
				{
					if (State != null)
					{
						InitStateOn();
					}
				}

				if ((State != null) && (State.CurrentState == States.Off))
				{
					InitStateOff();
				}
				else if ((State != null) && (State.CurrentState == States.On))
				{
					InitStateOn();
				}
			}
		}

        /// <summary>
        /// Forbids movement and put the object in its inactive animation state
        /// </summary>
        public override void ForbidMovement()
		{
			base.ForbidMovement();
			// Movement is forbidden first, then the Off animation plays.
			InitStateOff();
		}

        /// <summary>
        /// Puts the object in its current animation state
        /// </summary>
        public virtual void InitState()
		{
			// Script-activated platforms always start Off until they are authorized.
			if (ScriptActivated)
			{
				InitStateOff();
				return;
			}

			if ((State != null) && (State.CurrentState == States.Off))
			{
				InitStateOff();
			}	
			else if ((State != null) && (State.CurrentState == States.On))
			{
				InitStateOn();
			}
		}

        /// <summary>
        /// Puts the object in its On state (animation and state machine)
        /// </summary>
        public virtual void InitStateOn()
		{
			// The On triggers fire only on a real transition, so repeated calls don't restart the
			// animation.
			if ((State != null) && (State.CurrentState != States.On))
			{
				State.ChangeState(States.On);
				if (AnimateState)
				{
					if (_animator != null)
					{
						Helpers.ResetParameters(_animator);
						_animator.SetTrigger("On");
					}

					if (_animator2 != null)
					{
						Helpers.ResetParameters(_animator2);
						_animator2.SetTrigger("On");
					}
				}
			}
		}

        /// <summary>
        /// Puts the object in its Off state (animation and state machine)
        /// </summary>
        public virtual void InitStateOff()
		{
			if ((State != null) && (State.CurrentState != States.Off))
			{
				State.ChangeState(States.Off);
				if (AnimateState)
				{
					if (_animator != null)
					{
						Helpers.ResetParameters(_animator);
						_animator.SetTrigger("Off");
					}

					if (_animator2 != null)
					{
						Helpers.ResetParameters(_animator2);
						_animator2.SetTrigger("Off");
					}
				}
			}
		}

        /// <summary>
        /// Sets this object in its On state
        /// </summary>
		public virtual void SetStateOn()
		{
			InitStateOn();
			// A one-shot path is sent to its end instead of being authorized to move again.
			if (CycleOption == MMPathMovement.CycleOptions.OnlyOnce)
			{
				SetOnEnd();
			}
			else
			{
				AuthorizeMovement();
			}
		}

        /// <summary>
        /// Sets this object in its Off state
        /// </summary>
        public virtual void SetStateOff()
		{
			InitStateOff();
		}
	}
}
