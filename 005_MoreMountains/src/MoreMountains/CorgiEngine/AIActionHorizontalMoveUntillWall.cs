using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This action makes the character move horizontally in the direction it faces, optionally jumping at regular intervals
	/// </summary>
	public class AIActionHorizontalMoveUntillWall : AIAction
	{
		/// The speed at which the object should move
		public float HorizontalSpeed = 1f;
        /// <summary>
        /// Counted in PerformAction calls, not seconds, because _timerJump drops by one per call.
        /// </summary>
        public float TimeBetweenJumps = 1f;
        public bool DoJumping = false;

	    protected BGCorgiController _controller;

        protected BGCharacter _character;

        protected BGCharacterHorizontalMovement _characterHorizontalMovement;

        protected BGCharacterJump _characterJump;

        protected Vector2 _direction;

        protected Vector2 _startPosition;
        
        protected Vector2 _initialDirection;

        protected float _timerJump;
	    

		/// <summary>
		/// On init we grab the needed components and store the initial direction
		/// </summary>
		protected override void Initialization()
		{
            _controller = this.GetComponent<BGCorgiController>();
            _character = this.GetComponent<BGCharacter>();
            _characterHorizontalMovement = this.GetComponent<BGCharacterHorizontalMovement>();
            // Without jumping, the direction is fixed at state entry; only airborne calls with
            // DoJumping read the facing again.
            _direction = _character.IsFacingRight ? Vector2.right : Vector2.left;
            _initialDirection = _direction;
            _characterJump = base.gameObject.GetComponent<BGCharacterJump>();
		}

		/// <summary>
		/// Moves the character
		/// </summary>
		public override void PerformAction()
		{
            Move();
            base.PerformAction();
		}

	    protected void Move()
	    {
	        if (DoJumping)
	        {
	            // When jumping, the character moves only while airborne and stands still on the
	            // ground, so it advances in hops.
	            if (!_controller.State.IsGrounded)
	            {
                    _direction = _character.IsFacingRight ? Vector2.right : Vector2.left;
                    _characterHorizontalMovement.SetHorizontalMove(_direction.x);
	            }
	            else
	            {
	                _characterHorizontalMovement.SetHorizontalMove(0f);
	            }
	            // With TimeBetweenJumps = 1, the timer goes 0 → -1 (jump, reset to 1), then 1 → 0,
	            // then 0 → -1 (jump), so one jump starts every TimeBetweenJumps + 1 calls.
	            _timerJump--;
	            if (_timerJump < 0f)
	            {
                    _characterJump.JumpStart();
                    _timerJump = TimeBetweenJumps;
	            }
	        }
	        else
	        {
                _characterHorizontalMovement.SetHorizontalMove(_direction.x);
	        }
	        

	    }

        /// <summary>
        /// On enter state we reset the movement, speed, jump timer and direction
        /// </summary>
        public override void OnEnterState()
        {
            base.OnEnterState();
            _characterHorizontalMovement.SetHorizontalMove(0f);
            // MovementSpeed is set on the movement component, so it stays at HorizontalSpeed after
            // this state exits.
            _characterHorizontalMovement.MovementSpeed = HorizontalSpeed;
            // Zeroing the timer makes the first jump start on the first PerformAction after entry.
            _timerJump = 0f;
            _direction = _character.IsFacingRight ? Vector2.right : Vector2.left;
        }

        /// <summary>
        /// On exit state we stop the horizontal movement
        /// </summary>
        public override void OnExitState()
        {
            base.OnExitState();
            _characterHorizontalMovement.SetHorizontalMove(0f);
        }

    }
}
