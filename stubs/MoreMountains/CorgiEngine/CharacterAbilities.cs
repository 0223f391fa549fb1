// Stand-in for Corgi Engine abilities (game's modified kit): CharacterJump, CharacterWallClinging, CharacterFly,
// CharacterPush, CharacterGravity and CharacterButtonActivation, in small form.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// jumps: a vertical force from JumpHeight and gravity, a number of jumps restored on landing, shorter jumps on early release
	public class CharacterJump : CharacterAbility
	{
		public int NumberOfJumps = 2;
		public float JumpHeight = 3.025f;
		public bool JumpIsProportionalToThePressTime = true;
		public float JumpMinimumAirTime = 0.1f;
		public float JumpReleaseForceFactor = 2f;

		public int NumberOfJumpsLeft { get; protected set; }
		public bool JumpHappenedThisFrame { get; set; }
		public bool CanJumpStop { get; set; }

		protected float _jumpButtonPressTime = 0f;
		protected bool _jumpButtonPressed = false;
		protected bool _jumpButtonReleased = false;
		protected bool _doubleJumping = false;

		protected override void Initialization()
		{
			base.Initialization();
			ResetNumberOfJumps();
			CanJumpStop = true;
		}

		protected override void HandleInput()
		{
			if (_inputManager.JumpButton.State.CurrentState == MMInput.ButtonStates.ButtonDown) { JumpStart(); }
			if (_inputManager.JumpButton.State.CurrentState == MMInput.ButtonStates.ButtonUp) { JumpStop(); }
		}

		public override void ProcessAbility()
		{
			base.ProcessAbility();
			JumpHappenedThisFrame = false;
			if (!AbilityPermitted) { return; }
			if (_controller.State.JustGotGrounded)
			{
				NumberOfJumpsLeft = NumberOfJumps;
				_doubleJumping = false;
			}
			if (_jumpButtonPressTime != 0 && Time.time - _jumpButtonPressTime >= JumpMinimumAirTime
				&& _controller.Speed.y > Mathf.Sqrt(Mathf.Abs(_controller.Parameters.Gravity))
				&& _jumpButtonReleased && !_jumpButtonPressed)
			{
				_jumpButtonReleased = false;
				if (JumpIsProportionalToThePressTime)
				{
					_jumpButtonPressTime = 0;
					if (JumpReleaseForceFactor == 0f) { _controller.SetVerticalForce(0f); }
					else { _controller.AddVerticalForce(-_controller.Speed.y / JumpReleaseForceFactor); }
				}
			}
		}

		/// grounded, or with jumps left after a first one
		protected virtual bool EvaluateJumpConditions()
		{
			if (!AbilityPermitted || NumberOfJumpsLeft <= 0) { return false; }
			if (_condition.CurrentState != CharacterStates.CharacterConditions.Normal
				&& _condition.CurrentState != CharacterStates.CharacterConditions.ControlledMovement) { return false; }
			if (_movement.CurrentState == CharacterStates.MovementStates.Pushing) { return false; }
			if (!_controller.CanGoBackToOriginalSize()) { return false; }
			return _controller.State.IsGrounded || NumberOfJumpsLeft < NumberOfJumps;
		}

		public virtual void JumpStart()
		{
			if (!EvaluateJumpConditions()) { return; }
			if (_movement.CurrentState == CharacterStates.MovementStates.Crouching
				|| _movement.CurrentState == CharacterStates.MovementStates.LadderClimbing)
			{
				if (_characterBasicMovement != null) { _characterBasicMovement.ResetHorizontalSpeed(); }
			}
			if (_movement.CurrentState == CharacterStates.MovementStates.LadderClimbing)
			{
				CharacterLadder ladder = GetComponent<CharacterLadder>();
				if (ladder != null) { ladder.GetOffTheLadder(); }
			}
			_movement.ChangeState(CharacterStates.MovementStates.Jumping);
			MMCharacterEvent.Trigger(_character, MMCharacterEventTypes.Jump);
			PlayAbilityStartSfx();
			if (NumberOfJumpsLeft != NumberOfJumps) { _doubleJumping = true; }
			NumberOfJumpsLeft = NumberOfJumpsLeft - 1;
			_condition.ChangeState(CharacterStates.CharacterConditions.Normal);
			_controller.GravityActive(true);
			_controller.CollisionsOn();
			_jumpButtonPressTime = Time.time;
			_jumpButtonPressed = true;
			_jumpButtonReleased = false;
			CanJumpStop = true;
			_controller.SetVerticalForce(Mathf.Sqrt(2f * JumpHeight * Mathf.Abs(_controller.Parameters.Gravity)));
			JumpHappenedThisFrame = true;
		}

		public virtual void JumpStop()
		{
			if (!CanJumpStop) { return; }
			_jumpButtonPressed = false;
			_jumpButtonReleased = true;
		}

		public virtual void ResetNumberOfJumps()
		{
			NumberOfJumpsLeft = NumberOfJumps;
		}

		public virtual void ResetJumpButtonReleased()
		{
			_jumpButtonReleased = false;
		}

		protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter("Jumping", AnimatorControllerParameterType.Bool);
			RegisterAnimatorParameter("DoubleJumping", AnimatorControllerParameterType.Bool);
			RegisterAnimatorParameter("HitTheGround", AnimatorControllerParameterType.Bool);
		}

		public override void UpdateAnimator()
		{
			MMAnimator.UpdateAnimatorBool(_animator, "Jumping", _movement.CurrentState == CharacterStates.MovementStates.Jumping, _character._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_animator, "DoubleJumping", _doubleJumping, _character._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_animator, "HitTheGround", _controller.State.JustGotGrounded, _character._animatorParameters);
		}

		public override void Reset()
		{
			ResetNumberOfJumps();
			_doubleJumping = false;
		}
	}

	/// slows the fall while pressing toward a wall in the air
	public class CharacterWallClinging : CharacterAbility
	{
		public float WallClingingSlowFactor = 0.6f;

		protected override void HandleInput()
		{
			WallClinging();
		}

		protected virtual void WallClinging()
		{
			if (!AbilityPermitted || _condition.CurrentState != CharacterStates.CharacterConditions.Normal
				|| _controller.State.IsGrounded || _controller.State.OnAMovingPlatform || _controller.Speed.y > 0) { return; }
			if (PressingTowardWall())
			{
				if (_movement.CurrentState != CharacterStates.MovementStates.WallClinging) { PlayAbilityStartSfx(); }
				_movement.ChangeState(CharacterStates.MovementStates.WallClinging);
				_controller.SlowFall(WallClingingSlowFactor);
			}
		}

		protected virtual bool PressingTowardWall()
		{
			if (_inputManager == null) { return false; }
			return (_controller.State.IsCollidingLeft && _horizontalInput <= -_inputManager.Threshold.x)
				|| (_controller.State.IsCollidingRight && _horizontalInput >= _inputManager.Threshold.x);
		}

		public override void ProcessAbility()
		{
			base.ProcessAbility();
			ExitWallClinging();
		}

		protected virtual void ExitWallClinging()
		{
			if (_movement.CurrentState == CharacterStates.MovementStates.WallClinging)
			{
				if (_controller.State.IsGrounded || _controller.Speed.y >= 0 || !PressingTowardWall())
				{
					_controller.SlowFall(0f);
					_movement.ChangeState(CharacterStates.MovementStates.Idle);
				}
			}
			if (_movement.PreviousState == CharacterStates.MovementStates.WallClinging
				&& _movement.CurrentState != CharacterStates.MovementStates.WallClinging)
			{
				StopAbilityUsedSfx();
			}
		}

		protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter("WallClinging", AnimatorControllerParameterType.Bool);
		}

		public override void UpdateAnimator()
		{
			MMAnimator.UpdateAnimatorBool(_animator, "WallClinging", _movement.CurrentState == CharacterStates.MovementStates.WallClinging, _character._animatorParameters);
		}
	}

	/// free flight without gravity, moved by SetHorizontalMove/SetVerticalMove (the AI's actions call them)
	public class CharacterFly : CharacterAbility
	{
		public float FlySpeed = 6f;
		public bool AlwaysFlying = false;
		/// per-axis speed factors (game addition)
		public float HorizontalSpeedModifier = 1f;
		public float VerticalSpeedModifier = 1f;

		public float MovementSpeedMultiplier { get; set; }
		public bool IsFlying { get; protected set; }

		protected float _horizontalMovement;
		protected float _verticalMovement;

		protected override void Initialization()
		{
			base.Initialization();
			MovementSpeedMultiplier = 1f;
			if (AlwaysFlying) { StartFlight(); }
		}

		protected override void HandleInput()
		{
			if (!IsFlying) { return; }
			_horizontalMovement = _horizontalInput;
			_verticalMovement = _verticalInput;
		}

		public virtual void StartFlight()
		{
			if (!AbilityPermitted || _condition.CurrentState != CharacterStates.CharacterConditions.Normal) { return; }
			IsFlying = true;
			_controller.GravityActive(false);
			_movement.ChangeState(CharacterStates.MovementStates.Flying);
			PlayAbilityStartSfx();
		}

		public virtual void StopFlight()
		{
			if (!IsFlying) { return; }
			IsFlying = false;
			_controller.GravityActive(true);
			_movement.ChangeState(CharacterStates.MovementStates.Idle);
			PlayAbilityStopSfx();
		}

		public override void ProcessAbility()
		{
			base.ProcessAbility();
			if (AlwaysFlying && !IsFlying) { StartFlight(); }
			if (!IsFlying || _condition.CurrentState != CharacterStates.CharacterConditions.Normal) { return; }
			_controller.GravityActive(false);
			if (_horizontalMovement > 0.1f && !_character.IsFacingRight) { _character.Flip(); }
			if (_horizontalMovement < -0.1f && _character.IsFacingRight) { _character.Flip(); }
			float speed = FlySpeed * MovementSpeedMultiplier;
			_controller.SetHorizontalForce(_horizontalMovement * speed * HorizontalSpeedModifier);
			_controller.SetVerticalForce(_verticalMovement * speed * VerticalSpeedModifier);
		}

		public virtual void SetHorizontalMove(float value)
		{
			_horizontalMovement = value;
		}

		public virtual void SetVerticalMove(float value)
		{
			_verticalMovement = value;
		}

		protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter("Flying", AnimatorControllerParameterType.Bool);
		}

		public override void UpdateAnimator()
		{
			MMAnimator.UpdateAnimatorBool(_animator, "Flying", _movement.CurrentState == CharacterStates.MovementStates.Flying, _character._animatorParameters);
		}

		public override void Reset()
		{
			_horizontalMovement = 0f;
			_verticalMovement = 0f;
		}
	}

	/// whether the character may push objects
	public class CharacterPush : CharacterAbility
	{
		/// <summary>
		/// in this stub the ability only holds this flag and never looks for or moves anything,
		/// unlike Corgi Engine's CharacterPush, which detects pushable objects in front of the
		/// character and sets the Pushing state while moving them
		/// </summary>
		public bool CanPush = true;
	}

	/// gravity direction (the game keeps the default: input is never reversed)
	public class CharacterGravity : CharacterAbility
	{
		/// <summary>
		/// this stub never changes the gravity direction or rotates the character, and only answers
		/// whether input should be reversed; Corgi Engine's CharacterGravity reacts to gravity
		/// zones and points and turns the character to match the current gravity
		/// </summary>
		public bool ReverseInputWhenUpsideDown = false;

		public virtual bool ShouldReverseInput()
		{
			return ReverseInputWhenUpsideDown && Mathf.Abs(transform.eulerAngles.z - 180f) < 90f;
		}
	}

	/// lets the character activate the ButtonActivated zone it stands in
	public class CharacterButtonActivation : CharacterAbility
	{
		public bool InButtonActivatedZone { get; set; }
		public ButtonActivated ButtonActivatedZone { get; set; }

		protected override void Initialization()
		{
			base.Initialization();
			InButtonActivatedZone = false;
			ButtonActivatedZone = null;
		}

		protected override void HandleInput()
		{
			if (InButtonActivatedZone && ButtonActivatedZone != null
				&& _inputManager.InteractButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
			{
				ButtonActivation();
			}
		}

		protected virtual void ButtonActivation()
		{
			if (!InButtonActivatedZone || ButtonActivatedZone == null) { return; }
			if (_condition.CurrentState != CharacterStates.CharacterConditions.Normal
				&& _condition.CurrentState != CharacterStates.CharacterConditions.Frozen) { return; }
			if (_movement.CurrentState == CharacterStates.MovementStates.Dashing) { return; }
			if (ButtonActivatedZone.AutoActivation) { return; }
			ButtonActivatedZone.TriggerButtonAction();
		}
	}
}
