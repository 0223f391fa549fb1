// Stand-in for Corgi Engine Ladder and CharacterLadder (game's modified kit): ladder zones the character grabs with
// vertical input, climbing without gravity until it leaves the zone, lands or jumps.
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class Ladder : MonoBehaviour
	{
		public enum LadderTypes { Vertical, Horizontal, BiDirectional }

		public LadderTypes LadderType = LadderTypes.Vertical;
		public GameObject LadderPlatform;
		public bool CenterCharacterOnLadder = true;
		public float CenterCharacterOnLadderOffset = 0f;
		/// climbs with the rope animation (game addition)
		public bool UseRopeAnimation = false;

		protected List<CharacterLadder> _climbers = new List<CharacterLadder>();

		protected virtual void OnTriggerEnter2D(Collider2D collider)
		{
			CharacterLadder characterLadder = collider.GetComponent<CharacterLadder>();
			if (characterLadder == null) { return; }
			characterLadder.LadderColliding = true;
			characterLadder.CurrentLadder = this;
			if (!_climbers.Contains(characterLadder)) { _climbers.Add(characterLadder); }
		}

		protected virtual void OnTriggerStay2D(Collider2D collider)
		{
			CharacterLadder characterLadder = collider.GetComponent<CharacterLadder>();
			if (characterLadder == null) { return; }
			characterLadder.LadderColliding = true;
			characterLadder.CurrentLadder = this;
		}

		protected virtual void OnTriggerExit2D(Collider2D collider)
		{
			CharacterLadder characterLadder = collider.GetComponent<CharacterLadder>();
			if (characterLadder == null) { return; }
			characterLadder.LadderColliding = false;
			characterLadder.CurrentLadder = null;
			_climbers.Remove(characterLadder);
		}

		/// moves the characters climbing this ladder up by the given amount (game addition, for ladders that change length)
		public virtual void UpdatePlayerOnLadder(float deltaY)
		{
			foreach (CharacterLadder climber in _climbers)
			{
				if (climber == null || climber.CurrentLadder != this) { continue; }
				Vector3 position = climber.transform.position;
				position.y += deltaY;
				climber.transform.position = position;
			}
		}
	}

	public class CharacterLadder : CharacterAbility
	{
		public float LadderClimbingSpeed = 2f;
		public bool ForceRightFacing = false;
		/// the front-layer animator (game addition)
		public Animator AnimatorFront;

		public bool LadderColliding { get; set; }
		public Ladder CurrentLadder { get; set; }
		public Vector2 CurrentLadderClimbingSpeed { get; set; }
		/// AI characters climb without input thresholds (game addition)
		public bool IsAI { get { return _character != null && _character.CharacterType == Character.CharacterTypes.AI; } }

		protected override void Initialization()
		{
			base.Initialization();
			CurrentLadderClimbingSpeed = Vector2.zero;
		}

		public override void ProcessAbility()
		{
			base.ProcessAbility();
			HandleLadderClimbing();
		}

		protected virtual void HandleLadderClimbing()
		{
			if (!AbilityPermitted || (_condition.CurrentState != CharacterStates.CharacterConditions.Normal
				&& _condition.CurrentState != CharacterStates.CharacterConditions.ControlledMovement)) { return; }

			float threshold = _inputManager != null ? _inputManager.Threshold.y : 0.1f;
			if (LadderColliding && CurrentLadder != null)
			{
				bool climbing = _movement.CurrentState == CharacterStates.MovementStates.LadderClimbing;
				if (climbing && _controller.State.IsGrounded && _verticalInput < -threshold) { GetOffTheLadder(); return; }
				if (!climbing && _verticalInput > threshold) { StartClimbing(); }
				if (_movement.CurrentState == CharacterStates.MovementStates.LadderClimbing) { Climbing(); }
				if (CurrentLadder != null && CurrentLadder.LadderPlatform != null)
				{
					if (_movement.CurrentState == CharacterStates.MovementStates.LadderClimbing && AboveLadderPlatform()) { GetOffTheLadder(); }
					else if (_movement.CurrentState != CharacterStates.MovementStates.LadderClimbing && _verticalInput < -threshold
						&& AboveLadderPlatform() && _controller.State.IsGrounded) { StartClimbingDown(); }
				}
			}
			else if (_movement.CurrentState == CharacterStates.MovementStates.LadderClimbing)
			{
				GetOffTheLadder();
			}
		}

		protected virtual void StartClimbing()
		{
			if (CurrentLadder.LadderPlatform != null && AboveLadderPlatform()) { return; }
			if (ForceRightFacing) { _character.Face(Character.FacingDirections.Right); }
			SetClimbingState();
			if (CurrentLadder.CenterCharacterOnLadder && CurrentLadder.LadderType == Ladder.LadderTypes.Vertical)
			{
				_controller.transform.position = new Vector2(CurrentLadder.transform.position.x, _controller.transform.position.y);
			}
		}

		protected virtual void SetClimbingState()
		{
			_movement.ChangeState(CharacterStates.MovementStates.LadderClimbing);
			_condition.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
			CurrentLadderClimbingSpeed = Vector2.zero;
			_controller.SetHorizontalForce(0);
			_controller.SetVerticalForce(0);
			_controller.GravityActive(false);
		}

		protected virtual void StartClimbingDown()
		{
			SetClimbingState();
			_controller.transform.position = new Vector2(_controller.transform.position.x, _controller.transform.position.y - 0.1f);
		}

		protected virtual void Climbing()
		{
			_controller.GravityActive(false);
			switch (CurrentLadder.LadderType)
			{
				case Ladder.LadderTypes.Vertical:
					_controller.SetHorizontalForce(0);
					_controller.SetVerticalForce(_verticalInput * LadderClimbingSpeed);
					CurrentLadderClimbingSpeed = new Vector2(0f, Mathf.Abs(_verticalInput));
					break;
				case Ladder.LadderTypes.Horizontal:
					_controller.SetVerticalForce(0);
					_controller.SetHorizontalForce(_horizontalInput * LadderClimbingSpeed);
					CurrentLadderClimbingSpeed = new Vector2(Mathf.Abs(_horizontalInput), 0f);
					break;
				default:
					_controller.SetHorizontalForce(_horizontalInput * LadderClimbingSpeed);
					_controller.SetVerticalForce(_verticalInput * LadderClimbingSpeed);
					CurrentLadderClimbingSpeed = new Vector2(Mathf.Abs(_horizontalInput), Mathf.Abs(_verticalInput));
					break;
			}
		}

		public virtual void GetOffTheLadder()
		{
			_condition.ChangeState(CharacterStates.CharacterConditions.Normal);
			_movement.ChangeState(CharacterStates.MovementStates.Idle);
			CurrentLadderClimbingSpeed = Vector2.zero;
			_controller.GravityActive(true);
		}

		/// whether the character's feet are above the ladder's platform
		protected virtual bool AboveLadderPlatform()
		{
			if (!LadderColliding || CurrentLadder == null || CurrentLadder.LadderPlatform == null) { return false; }
			return _controller.ColliderBottomPosition.y >= CurrentLadder.LadderPlatform.transform.position.y;
		}

		protected override void InitializeAnimatorParameters()
		{
			RegisterAnimatorParameter("LadderClimbing", AnimatorControllerParameterType.Bool);
			RegisterAnimatorParameter("LadderClimbingSpeed", AnimatorControllerParameterType.Float);
		}

		public override void UpdateAnimator()
		{
			MMAnimator.UpdateAnimatorBool(_animator, "LadderClimbing", _movement.CurrentState == CharacterStates.MovementStates.LadderClimbing, _character._animatorParameters);
			MMAnimator.UpdateAnimatorFloat(_animator, "LadderClimbingSpeed", CurrentLadderClimbingSpeed.magnitude, _character._animatorParameters);
		}
	}
}
