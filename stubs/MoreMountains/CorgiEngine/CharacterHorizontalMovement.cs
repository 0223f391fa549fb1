// Stand-in for Corgi Engine CharacterHorizontalMovement and CharacterRun (game's modified kit): walking speed from input
// or from code, turning the character, and the Walking/Idle/Falling states.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class CharacterHorizontalMovement : CharacterAbility
	{
		public float WalkSpeed = 6f;
		public bool ReadInput = true;
		/// the Wwise event played on landing (game addition)
		public string TouchTheGroundSfxName = "";
		public bool IsOnSlipperyTerrain = false;

		public float MovementSpeed { get; set; }
		public float MovementSpeedMultiplier { get; set; }
		/// <summary>
		/// This stub never reads MovementForbidden or the two fields below it, so setting them
		/// changes nothing here. The Corgi Engine class stops the character's own horizontal
		/// movement while MovementForbidden is true.
		/// </summary>
		public bool MovementForbidden { get; set; }
		/// when the forbidding ends (Time.time), 0 for never; and which side is blocked (game additions)
		public float MovementForbiddenTime { get; set; }
		public float MovementForbiddenDirection { get; set; }

		protected float _horizontalMovement;
		protected float _horizontalMovementForce;
		protected float _normalizedHorizontalSpeed;
		protected bool _isPlayer;

		protected override void Initialization()
		{
			base.Initialization();
			MovementSpeed = WalkSpeed;
			MovementSpeedMultiplier = 1f;
			MovementForbidden = false;
			_isPlayer = _character != null && _character.CharacterType == Character.CharacterTypes.Player;
		}

		public override void ProcessAbility()
		{
			base.ProcessAbility();
			HandleHorizontalMovement();
		}

		protected override void HandleInput()
		{
			if (!ReadInput) { return; }
			_horizontalMovement = _horizontalInput;
		}

		public virtual void SetHorizontalMove(float value)
		{
			_horizontalMovement = value;
		}

		/// turns toward the movement, sets Walking/Idle/Falling and the controller's horizontal force
		protected virtual void HandleHorizontalMovement()
		{
			CheckJustGotGrounded();
			if (!AbilityPermitted || _condition.CurrentState != CharacterStates.CharacterConditions.Normal) { return; }

			_normalizedHorizontalSpeed = _horizontalMovement == 0 ? 0 : Mathf.Sign(_horizontalMovement);
			if (_horizontalMovement > 0 && !_character.IsFacingRight) { _character.Flip(); }
			else if (_horizontalMovement < 0 && _character.IsFacingRight) { _character.Flip(); }

			// on the ground, a landed jump or fall becomes Idle or Walking; in the air, walking or a descending jump becomes Falling
			if (_controller.State.IsGrounded && (_movement.CurrentState == CharacterStates.MovementStates.Walking
				|| _movement.CurrentState == CharacterStates.MovementStates.Idle
				|| _movement.CurrentState == CharacterStates.MovementStates.Falling
				|| (_movement.CurrentState == CharacterStates.MovementStates.Jumping && _controller.Speed.y <= 0)))
			{
				_movement.ChangeState(_normalizedHorizontalSpeed == 0 ? CharacterStates.MovementStates.Idle : CharacterStates.MovementStates.Walking);
			}
			if (!_controller.State.IsGrounded && (_movement.CurrentState == CharacterStates.MovementStates.Walking
				|| _movement.CurrentState == CharacterStates.MovementStates.Idle
				|| (_movement.CurrentState == CharacterStates.MovementStates.Jumping && _controller.State.IsFalling)))
			{
				_movement.ChangeState(CharacterStates.MovementStates.Falling);
			}

			float movementFactor = _controller.State.IsGrounded ? _controller.Parameters.SpeedAccelerationOnGround : _controller.Parameters.SpeedAccelerationInAir;
			float movementSpeed = _normalizedHorizontalSpeed * MovementSpeed * MovementSpeedMultiplier * _controller.Parameters.SpeedFactor;
			_horizontalMovementForce = Mathf.Lerp(_controller.Speed.x, movementSpeed, Time.deltaTime * movementFactor);
			_horizontalMovementForce = HandleFriction(_horizontalMovementForce);
			_controller.SetHorizontalForce(_horizontalMovementForce);
		}

		/// high friction (mud, water) divides the force; low friction (ice) eases toward it
		protected virtual float HandleFriction(float force)
		{
			if (_controller.Friction > 1) { force = force / _controller.Friction; }
			if (_controller.Friction < 1 && _controller.Friction > 0)
			{
				force = Mathf.Lerp(_controller.Speed.x, force, Time.deltaTime * _controller.Friction * 10);
			}
			return force;
		}

		protected virtual void CheckJustGotGrounded()
		{
			if (_controller.State.JustGotGrounded) { PlayTouchTheGroundSfx(); }
		}

		protected virtual void PlayTouchTheGroundSfx()
		{
			if (!string.IsNullOrEmpty(TouchTheGroundSfxName) && SoundManager.Instance != null)
			{
				SoundManager.Instance.PlaySound(TouchTheGroundSfxName, gameObject);
			}
		}

		public virtual void ResetHorizontalSpeed()
		{
			MovementSpeed = WalkSpeed;
		}

		protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter("Speed", AnimatorControllerParameterType.Float);
			RegisterAnimatorParameter("Walking", AnimatorControllerParameterType.Bool);
		}

		public override void UpdateAnimator()
		{
			MMAnimator.UpdateAnimatorFloat(_animator, "Speed", Mathf.Abs(_normalizedHorizontalSpeed), _character._animatorParameters);
			MMAnimator.UpdateAnimatorBool(_animator, "Walking", _movement.CurrentState == CharacterStates.MovementStates.Walking, _character._animatorParameters);
		}

		public override void Reset()
		{
			_horizontalMovement = 0f;
			_normalizedHorizontalSpeed = 0f;
		}
	}

	public class CharacterRun : CharacterAbility
	{
		public float RunSpeed = 16f;

		protected override void HandleInput()
		{
			if (IsDownOrPressed(_inputManager.RunButton)) { RunStart(); }
			if (_inputManager.RunButton.State.CurrentState == MMInput.ButtonStates.ButtonUp) { RunStop(); }
		}

		public override void ProcessAbility()
		{
			base.ProcessAbility();
			if (_movement != null && _movement.CurrentState == CharacterStates.MovementStates.Running
				&& (!_controller.State.IsGrounded || Mathf.Abs(_controller.Speed.x) < 0.1f))
			{
				RunStop();
			}
		}

		public virtual void RunStart()
		{
			if (!AbilityPermitted || _condition.CurrentState != CharacterStates.CharacterConditions.Normal
				|| !_controller.State.IsGrounded || _characterBasicMovement == null) { return; }
			_characterBasicMovement.MovementSpeed = RunSpeed;
			if (_movement.CurrentState != CharacterStates.MovementStates.Running)
			{
				_movement.ChangeState(CharacterStates.MovementStates.Running);
				PlayAbilityStartSfx();
			}
		}

		public virtual void RunStop()
		{
			if (_characterBasicMovement != null) { _characterBasicMovement.ResetHorizontalSpeed(); }
			if (_movement != null && _movement.CurrentState == CharacterStates.MovementStates.Running)
			{
				_movement.ChangeState(CharacterStates.MovementStates.Idle);
				PlayAbilityStopSfx();
			}
		}

		protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter("Running", AnimatorControllerParameterType.Bool);
		}

		public override void UpdateAnimator()
		{
			MMAnimator.UpdateAnimatorBool(_animator, "Running", _movement.CurrentState == CharacterStates.MovementStates.Running, _character._animatorParameters);
		}
	}
}
