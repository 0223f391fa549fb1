using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// An action used to have a character move towards its target
	/// </summary>
	public class AIActionMoveTowardsTarget : AIAction
	{
		/// the horizontal distance to the target under which the character stops moving, unless the target is above
		public float MinimumDistance = 1f;
		/// Set this to true to prevent the character from falling when going to its target
		[Header("Obstacle Detection")]
		public bool AvoidFalling;
		/// the offset to apply to the hole detection on the x axis
		public Vector3 HoleDetectionOffset = new Vector3(0f,0f,0f);
		/// the length of the hole detection raycast
		public float HoleDetectionRaycastLength = 1f;
		/// the offset to apply to the jumpable obstacle detection on the x axis
		public Vector3 JumpableObstacleDetectionOffset = new Vector3(0f,0f,0f);
		/// the length of the the jumpable obstacle detection raycast
		public float JumpableObstacleDetectionRaycastLength = 1f;
		/// if this is set to false, the character won't reset its speed on enter state
		public bool ResetSpeedOnEnterState = true;
		/// if this is set to false, the character won't reset its speed on exit state
		public bool ResetSpeedOnExitState = true;

		// ladder
		public bool UseLadder;
		public bool UseJump;
		public LayerMask LadderLayerMask;

	    protected BGCharacterHorizontalMovement _characterHorizontalMovement;
        protected BGCharacterLadder _characterLadder;
        protected BGCharacterJump _characterJump;
        /// <summary>
        /// Set to true at the start of every PerformAction; a hole check can clear it to skip Move
        /// for that one call.
        /// </summary>
        protected bool _canMoveAvoidFalling = true;
	    /// <summary>
	    /// Counts Move calls while UseLadder is on, so the thresholds of 2 and 50 below are in
	    /// calls, not seconds.
	    /// </summary>
	    protected float _timerLadder;
	    protected Vector2 _direction;
        protected BGCharacter _character;
        protected BGCorgiController _controller;

		/// <summary>
		/// On init we grab the movement, ladder, jump, character and controller components and store them
		/// </summary>
		protected override void Initialization()
		{
            // GetComponent returns null for a missing ladder or jump component, so UseLadder or
            // UseJump must stay off in that case, because their use isn't null-checked.
            _characterHorizontalMovement = this.gameObject.GetComponent<BGCharacterHorizontalMovement>();
            _characterLadder = this.gameObject.GetComponent<BGCharacterLadder>();
            _characterJump = this.gameObject.GetComponent<BGCharacterJump>();
            _character = this.GetComponent<BGCharacter>();
            _controller = this.GetComponent<BGCorgiController>();
            _direction = _character.IsFacingRight ? Vector2.right : Vector2.left;

            
		}

		/// <summary>
		/// On PerformAction, checks for holes and obstacles, then moves towards the target
		/// </summary>
		public override void PerformAction()
		{
			// Both checks run before Move so that a hole found in this call can cancel the move.
			_canMoveAvoidFalling = true ;
			CheckForHoles();
			CheckForJumpableObstacles();
			if (_canMoveAvoidFalling == true)
			{
				Move();
			}
            base.PerformAction();
		}

	    protected bool _isClimbingLadder;
	    protected float _currentClimbingDirection;

		/// <summary>
		/// Performs a raycast to see if a hole is detected, and if hole avoidance is on, makes the character jump or go backwards
		/// </summary>
		protected virtual void CheckForHoles()
		{
			// The check runs only on the ground, so jumping or falling never triggers it mid-air.
			if (!AvoidFalling || !_controller.State.IsGrounded)
            {
                return;
            }

            // The ray starts half the collider width plus the x offset ahead in the facing
            // direction, and half the local y scale below the pivot, then points down. For
            // example, a width of 1 and an offset of 0.2 give a start 0.7 ahead.
            Vector2 direction = _character.IsFacingRight ? Vector2.right : Vector2.left;

            //  The ray is cast from our position + the offset 
            RaycastHit2D raycast = MMDebug.RayCast(new Vector2(this.transform.position.x + direction.x*(HoleDetectionOffset.x+Mathf.Abs(this.GetComponent<BoxCollider2D>().bounds.size.x)/2),
                this.transform.position.y + HoleDetectionOffset.y-this.transform.localScale.y/2), 
				-transform.up, 
				HoleDetectionRaycastLength, 
				_controller.PlatformMask | _controller.MovingPlatformMask | _controller.OneWayPlatformMask | _controller.MovingOneWayPlatformMask, 
				Color.yellow,
				true);
			
			// No ground below the probe counts as a hole.
			if (!raycast) 
			{

                // With UseJump, a hole triggers a jump instead of blocking movement for this call.
                if (UseJump)
                {
                    Jump();
                }
                else
                {
                    _canMoveAvoidFalling = false;
                    _characterHorizontalMovement.SetHorizontalMove(0f);
                    ChangeDirection();

                }
            }
		}

	    protected virtual void CheckForJumpableObstacles()
	    {
            if (!UseJump || !_controller.State.IsGrounded)
            {
                return;
            }

            Vector2 direction = _character.IsFacingRight ? Vector2.right : Vector2.left;
		    // Starts like the hole probe but casts forward, against the plain platform mask only,
		    // so moving and one-way platforms never trigger a jump.
		    RaycastHit2D raycast = MMDebug.RayCast(new Vector2(this.transform.position.x + direction.x*(JumpableObstacleDetectionOffset.x+Mathf.Abs(this.GetComponent<BoxCollider2D>().bounds.size.x)/2),
                this.transform.position.y + JumpableObstacleDetectionOffset.y-this.transform.localScale.y/2), 
                direction, 
				JumpableObstacleDetectionRaycastLength, 
				_controller.PlatformMask, 
				Color.blue,
				true);
			
			if (raycast) 
			{
                Jump();
            }
		}

        protected virtual void ChangeDirection()
	    {
	        _direction = -_direction;
	    }

        protected virtual void Jump()
	    {
            _characterJump.JumpStart();
	    }
        
	    /// <summary>
	    /// Makes the character walk in the right direction
	    /// </summary>
	    protected virtual void Move()
	    {
	        // Without a target, the horizontal move from the previous call stays in effect.
	        if (_brain.Target == null)
	        {
	            return;
	        }

	        if (UseLadder)
	        {
	            _timerLadder++;
	            if (_characterLadder.LadderColliding == true)
	            {
                    if (_isClimbingLadder)
                    {
                        // While climbing, a stalled climb speed after more than 2 calls ends the
                        // climb. After 50 calls, the climb input is repeated. Otherwise neither
                        // branch returns and the horizontal chase below still runs.
                        if (_characterLadder.CurrentLadderClimbingSpeed == Vector2.zero && _timerLadder>2)
                        {
                            _characterLadder.Climb(0);
                            _timerLadder = 0;
                            _isClimbingLadder = false;
                            _currentClimbingDirection = 0;
                            return;
                        }
                        else if (_timerLadder > 50)
                        {
                            _characterLadder.Climb(_currentClimbingDirection);
                            return;
                        }
                }

                else if (_timerLadder > 50 && IsLadderLeadingToTarget())
                {
                    _characterHorizontalMovement.SetHorizontalMove(0f);
                    _isClimbingLadder = true;
                    _timerLadder = 0f;
                    _currentClimbingDirection = 1;
                    // Climbs down when the ladder's position is below the character, and up
                    // otherwise.
                    if (_characterLadder.CurrentLadder.transform.position.y < gameObject.transform.position.y)
                    {
                        _currentClimbingDirection = -1;
                    }
                    _characterLadder.Climb(_currentClimbingDirection);
                    return;

                }
	            }
	            
	        }

	        // Within MinimumDistance horizontally, the character stops unless the target is more
	        // than 0.5 above, in which case it keeps walking.
	        if ((Mathf.Abs(this.transform.position.x - _brain.Target.position.x) < MinimumDistance)
                && (!IsTargetAbove()))
	        {
                _characterHorizontalMovement.SetHorizontalMove(0f);
	            return;
            }
	        
	        // Equal x positions fall through to -1, so the character then walks left.
	        if ((this.transform.position.x < _brain.Target.position.x))
	        {
                _characterHorizontalMovement.SetHorizontalMove(1f);
	            return;
	        }
            _characterHorizontalMovement.SetHorizontalMove(-1f);
        }

	    private bool IsTargetAbove()
	    {
	        bool isTargetAbove = false;
	        // For example, with a self y of 2 and a target y of 2.6 the difference is -0.6, so the
	        // target counts as above.
	        if (this.transform.position.y - _brain.Target.position.y < -0.5f)
	        {
                isTargetAbove = true;
	        }
            return isTargetAbove;
	    }

        private bool IsLadderLeadingToTarget()
	    {
	        bool isLadderLeadingToTarget = false;
	        float targetLadderYDistance = _characterLadder.CurrentLadder.transform.position.y - _brain.Target.position.y;
	        float localTargetLadderYDistance = this.transform.position.y - _brain.Target.position.y;

	        // Both the ladder and the character must be more than 0.5 above the target, or both
	        // more than 0.5 below it. For example, a ladder at 3, self at 4 and target at 1 give 2
	        // and 3, which is true.
	        if ((targetLadderYDistance > 0.5f) && (localTargetLadderYDistance > 0.5f) ||
	            (targetLadderYDistance < -0.5f) && (localTargetLadderYDistance < -0.5f))
	        {
	            isLadderLeadingToTarget = true;
	        }

            return isLadderLeadingToTarget;
	    }

	    /// <summary>
		/// On enter state we reset our speed, if needed
		/// </summary>
		public override void OnEnterState()
		{
			base.OnEnterState ();

			if ((_characterHorizontalMovement!=null) && (ResetSpeedOnEnterState))
			{
				_characterHorizontalMovement.SetHorizontalMove(0f);
			}
        }

		/// <summary>
		/// On exit state we reset our speed, if needed
		/// </summary>
		public override void OnExitState()
		{
			base.OnExitState ();
			
			if ((_characterHorizontalMovement!=null) && (ResetSpeedOnExitState))
			{
				_characterHorizontalMovement.SetHorizontalMove(0f);
			}
		}		
	}
}
