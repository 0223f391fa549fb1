// Stand-in for Corgi Engine CharacterAbility (game's modified kit): the base of every character ability, driven by Character each frame.
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class CharacterAbility : MonoBehaviour
	{
		/// Wwise event names played through the game's SoundManager
		public string AbilityStartSfxName = "";
		public string AbilityInProgressSfxName = "";
		public string AbilityStopSfxName = "";

		public bool AbilityPermitted = true;
		public bool AbilityInitialized { get { return _abilityInitialized; } }

		protected BGCharacter _character;
		protected BGHealth _health;
		protected BGCharacterHorizontalMovement _characterBasicMovement;
		protected CharacterGravity _characterGravity;
		protected CollisionWithPhysicsVolumeCheck _collisionWithPhysics;
		protected BGCorgiController _controller;
		protected InputManager _inputManager;
		protected Animator _animator;
		protected MMStateMachine<CharacterStates.MovementStates> _movement;
		protected MMStateMachine<CharacterStates.CharacterConditions> _condition;
		protected uint _abilityInProgressSfxId = 0;
		protected bool _abilityInitialized = false;
		protected float _verticalInput;
		protected float _horizontalInput;

		public virtual string HelpBoxText() { return ""; }

		protected virtual void Start()
		{
			Initialization();
		}

		protected virtual void Initialization()
		{
			_character = GetComponent<BGCharacter>();
			_controller = GetComponent<BGCorgiController>();
			_characterBasicMovement = GetComponent<BGCharacterHorizontalMovement>();
			_characterGravity = GetComponent<CharacterGravity>();
			_collisionWithPhysics = GetComponent<CollisionWithPhysicsVolumeCheck>();
			_health = GetComponent<BGHealth>();
			if (_character != null)
			{
				BindAnimator();
				_inputManager = _character.LinkedInputManager;
				_movement = _character.MovementState;
				_condition = _character.ConditionState;
			}
			_abilityInitialized = true;
		}

		public virtual void SetInputManager(InputManager inputManager)
		{
			_inputManager = inputManager;
		}

		public virtual void BindAnimator()
		{
			_animator = _character._animator;
			if (_animator != null) { InitializeAnimatorParameters(); }
		}

		protected virtual void InitializeAnimatorParameters() { }

		/// reads the primary movement from the input manager, then lets the ability read its buttons
		protected virtual void InternalHandleInput()
		{
			if (_inputManager == null) { return; }
			_verticalInput = _inputManager.PrimaryMovement.y;
			_horizontalInput = _inputManager.PrimaryMovement.x;
			HandleInput();
		}

		protected virtual void HandleInput() { }

		/// whether the input asks for the given movement state (game addition): the primary movement points that way
		/// (walking, crouching, climbing), the state's button went down this frame (jump, dash, roll, megastomp, debug
		/// moving), or the run button is held
		protected virtual bool CheckInput(CharacterStates.MovementStates state)
		{
			if (_inputManager == null) { return false; }
			switch (state)
			{
				case CharacterStates.MovementStates.Walking:
					return Mathf.Abs(_horizontalInput) > _inputManager.Threshold.x;
				case CharacterStates.MovementStates.Crouching:
					return _verticalInput < -_inputManager.Threshold.y;
				case CharacterStates.MovementStates.LadderClimbing:
				case CharacterStates.MovementStates.RopeClimbing:
					return Mathf.Abs(_verticalInput) > _inputManager.Threshold.y;
				case CharacterStates.MovementStates.Jumping:
					return IsDown(_inputManager.JumpButton);
				case CharacterStates.MovementStates.Dashing:
					return IsDown(_inputManager.DashButton);
				case CharacterStates.MovementStates.Running:
					return IsDownOrPressed(_inputManager.RunButton);
				case CharacterStates.MovementStates.Rolling:
					return IsDown(_inputManager.RollButton);
				case CharacterStates.MovementStates.Megastomping:
					return IsDown(_inputManager.MegastompButton);
				case CharacterStates.MovementStates.DebugMoving:
					return IsDown(_inputManager.DebugMovingButton);
				default:
					return false;
			}
		}

		protected static bool IsDown(MMInput.IMButton button)
		{
			return button != null && button.State.CurrentState == MMInput.ButtonStates.ButtonDown;
		}

		protected static bool IsDownOrPressed(MMInput.IMButton button)
		{
			return button != null && (button.State.CurrentState == MMInput.ButtonStates.ButtonDown
				|| button.State.CurrentState == MMInput.ButtonStates.ButtonPressed);
		}

		public virtual void EarlyProcessAbility()
		{
			InternalHandleInput();
		}

		public virtual void ProcessAbility() { }

		public virtual void LateProcessAbility() { }

		public virtual void UpdateAnimator() { }

		public virtual void Flip() { }

		public virtual void Reset() { }

		protected virtual void PlayAbilityStartSfx()
		{
			if (!string.IsNullOrEmpty(AbilityStartSfxName) && SoundManager.Instance != null)
			{
				SoundManager.Instance.PlaySound(AbilityStartSfxName, gameObject);
			}
		}

		protected virtual void PlayAbilityUsedSfx()
		{
			if (!string.IsNullOrEmpty(AbilityInProgressSfxName) && _abilityInProgressSfxId == 0 && SoundManager.Instance != null)
			{
				_abilityInProgressSfxId = SoundManager.Instance.PlaySound(AbilityInProgressSfxName, gameObject);
			}
		}

		protected virtual void StopAbilityUsedSfx()
		{
			if (_abilityInProgressSfxId != 0 && SoundManager.Instance != null)
			{
				SoundManager.Instance.StopLoopedSound(_abilityInProgressSfxId);
			}
			_abilityInProgressSfxId = 0;
		}

		protected virtual void PlayAbilityStopSfx()
		{
			if (!string.IsNullOrEmpty(AbilityStopSfxName) && SoundManager.Instance != null)
			{
				SoundManager.Instance.PlaySound(AbilityStopSfxName, gameObject);
			}
		}

		/// adds the parameter to the character's list if the animator has it
		protected virtual void RegisterAnimatorParameter(string parameterName, AnimatorControllerParameterType parameterType)
		{
			if (_animator == null || _character == null || _character._animatorParameters == null) { return; }
			MMAnimator.AddAnimatorParamaterIfExists(_animator, parameterName, parameterType, _character._animatorParameters);
		}

		protected virtual void OnRespawn() { }

		protected virtual void OnDeath()
		{
			StopAbilityUsedSfx();
		}

		protected virtual void OnHit() { }

		protected virtual void OnEnable()
		{
			if (_health == null) { _health = GetComponent<BGHealth>(); }
			if (_health != null)
			{
				_health.OnRevive += OnRespawn;
				_health.OnDeath += OnDeath;
				_health.OnHit += OnHit;
			}
		}

		protected virtual void OnDisable()
		{
			if (_health != null)
			{
				_health.OnRevive -= OnRespawn;
				_health.OnDeath -= OnDeath;
				_health.OnHit -= OnHit;
			}
		}
	}
}
