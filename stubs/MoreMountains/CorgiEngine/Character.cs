// Stand-in for Corgi Engine Character (game's modified kit): holds the abilities and runs their life cycle each frame.
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class Character : MonoBehaviour
	{
		public enum CharacterTypes { Player, AI }
		public enum FacingDirections { Left, Right }

		public CharacterTypes CharacterType = CharacterTypes.AI;
		public string PlayerID = "";
		public FacingDirections InitialFacingDirection = FacingDirections.Right;
		public bool IsFacingRight { get; set; }

		public Animator CharacterAnimator;
		/// the animator of the character's front layer (game addition)
		public Animator AnimatorFront;
		public bool UseDefaultMecanim = true;
		public GameObject CharacterModel;
		public Vector3 FlipValue = new Vector3(-1, 1, 1);
		public bool SendStateChangeEvents = true;

		public MMStateMachine<CharacterStates.MovementStates> MovementState;
		public MMStateMachine<CharacterStates.CharacterConditions> ConditionState;

		public InputManager LinkedInputManager { get; protected set; }
		public Animator _animator { get; protected set; }
		public List<string> _animatorParameters { get; set; }

		protected CharacterAbility[] _characterAbilities;
		protected BGCorgiController _controller;
		protected BGHealth _health;
		protected SpriteRenderer _spriteRenderer;

		protected virtual void Awake()
		{
			Initialization();
		}

		protected virtual void Initialization()
		{
			MovementState = new MMStateMachine<CharacterStates.MovementStates>(gameObject, SendStateChangeEvents);
			ConditionState = new MMStateMachine<CharacterStates.CharacterConditions>(gameObject, SendStateChangeEvents);
			IsFacingRight = InitialFacingDirection != FacingDirections.Left;

			_spriteRenderer = GetComponent<SpriteRenderer>();
			if (_controller == null)
			{
				_controller = GetComponent<BGCorgiController>();
			}
			_health = GetComponent<BGHealth>();
			CacheAbilities();
			SetInputManager();
			AssignAnimator();
		}

		/// finds the abilities on this character (and its children)
		public virtual void CacheAbilities()
		{
			_characterAbilities = GetComponentsInChildren<CharacterAbility>();
		}

		/// the player is driven by the InputManager whose PlayerID matches; AI characters have none
		public virtual void SetInputManager()
		{
			LinkedInputManager = null;
			if (CharacterType == CharacterTypes.AI) { UpdateInputManagersInAbilities(); return; }
			foreach (InputManager manager in FindObjectsOfType<InputManager>())
			{
				if (manager.PlayerID == PlayerID) { LinkedInputManager = manager; }
			}
			UpdateInputManagersInAbilities();
		}

		protected virtual void UpdateInputManagersInAbilities()
		{
			if (_characterAbilities == null) { return; }
			foreach (CharacterAbility ability in _characterAbilities)
			{
				ability.SetInputManager(LinkedInputManager);
			}
		}

		public virtual void AssignAnimator()
		{
			_animator = CharacterAnimator != null ? CharacterAnimator : GetComponent<Animator>();
			if (_animator != null) { InitializeAnimatorParameters(); }
		}

		protected virtual void InitializeAnimatorParameters()
		{
			if (_animator == null) { return; }
			_animatorParameters = new List<string>();
			MMAnimator.AddAnimatorParamaterIfExists(_animator, "Grounded", AnimatorControllerParameterType.Bool, _animatorParameters);
			MMAnimator.AddAnimatorParamaterIfExists(_animator, "Alive", AnimatorControllerParameterType.Bool, _animatorParameters);
			MMAnimator.AddAnimatorParamaterIfExists(_animator, "xSpeed", AnimatorControllerParameterType.Float, _animatorParameters);
			MMAnimator.AddAnimatorParamaterIfExists(_animator, "ySpeed", AnimatorControllerParameterType.Float, _animatorParameters);
		}

		protected virtual void Update()
		{
			EveryFrame();
		}

		/// the per-frame work: character status, the abilities' input pass, then (unless the game is paused by a zero
		/// time scale) their normal and late passes, then the animators
		protected virtual void EveryFrame()
		{
			HandleCharacterStatus();
			EarlyProcessAbilities();
			if (Time.timeScale != 0f)
			{
				ProcessAbilities();
				LateProcessAbilities();
			}
			UpdateAnimators();
		}

		protected virtual void EarlyProcessAbilities()
		{
			if (_characterAbilities == null) { return; }
			foreach (CharacterAbility ability in _characterAbilities)
			{
				if (ability.enabled && ability.AbilityInitialized) { ability.EarlyProcessAbility(); }
			}
		}

		protected virtual void ProcessAbilities()
		{
			if (_characterAbilities == null) { return; }
			foreach (CharacterAbility ability in _characterAbilities)
			{
				if (ability.enabled && ability.AbilityInitialized) { ability.ProcessAbility(); }
			}
		}

		protected virtual void LateProcessAbilities()
		{
			if (_characterAbilities == null) { return; }
			foreach (CharacterAbility ability in _characterAbilities)
			{
				if (ability.enabled && ability.AbilityInitialized) { ability.LateProcessAbility(); }
			}
		}

		/// dead characters stop, frozen ones are held in place; abilities check the condition themselves, as in Corgi
		protected virtual void HandleCharacterStatus()
		{
			if (ConditionState == null || _controller == null) { return; }
			if (ConditionState.CurrentState == CharacterStates.CharacterConditions.Dead)
			{
				_controller.SetHorizontalForce(0f);
			}
			if (ConditionState.CurrentState == CharacterStates.CharacterConditions.Frozen)
			{
				_controller.GravityActive(false);
				_controller.SetForce(Vector2.zero);
			}
		}

		protected virtual void UpdateAnimators()
		{
			if (UseDefaultMecanim && _animator != null && _controller != null)
			{
				MMAnimator.UpdateAnimatorBool(_animator, "Grounded", _controller.State.IsGrounded, _animatorParameters);
				MMAnimator.UpdateAnimatorBool(_animator, "Alive", ConditionState.CurrentState != CharacterStates.CharacterConditions.Dead, _animatorParameters);
				MMAnimator.UpdateAnimatorFloat(_animator, "xSpeed", _controller.Speed.x, _animatorParameters);
				MMAnimator.UpdateAnimatorFloat(_animator, "ySpeed", _controller.Speed.y, _animatorParameters);
			}
			if (_characterAbilities == null) { return; }
			foreach (CharacterAbility ability in _characterAbilities)
			{
				if (ability.enabled && ability.AbilityInitialized) { ability.UpdateAnimator(); }
			}
		}

		public virtual void Freeze()
		{
			if (_controller != null)
			{
				_controller.GravityActive(false);
				_controller.SetForce(Vector2.zero);
			}
			ConditionState.ChangeState(CharacterStates.CharacterConditions.Frozen);
		}

		public virtual void UnFreeze()
		{
			if (_controller != null) { _controller.GravityActive(true); }
			if (ConditionState != null) { ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal); }
		}

		/// turns the character (model scale, or the sprite's flipX) and tells the abilities
		public virtual void Flip()
		{
			if (CharacterModel != null)
			{
				CharacterModel.transform.localScale = Vector3.Scale(CharacterModel.transform.localScale, FlipValue);
			}
			else if (_spriteRenderer != null)
			{
				_spriteRenderer.flipX = !_spriteRenderer.flipX;
			}
			IsFacingRight = !IsFacingRight;
			if (_characterAbilities == null) { return; }
			foreach (CharacterAbility ability in _characterAbilities)
			{
				if (ability.enabled) { ability.Flip(); }
			}
		}

		public virtual void Face(FacingDirections facingDirection)
		{
			if (facingDirection == FacingDirections.Right && !IsFacingRight) { Flip(); }
			if (facingDirection == FacingDirections.Left && IsFacingRight) { Flip(); }
		}

		public virtual void SetNormalVisual() { }

		/// brings the character back to life at the spawn point, with full health
		public virtual void RespawnAt(Transform spawnPoint, FacingDirections facingDirection)
		{
			if (!gameObject.activeInHierarchy) { return; }
			Face(facingDirection);
			ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
			Collider2D collider = GetComponent<Collider2D>();
			if (collider != null) { collider.enabled = true; }
			if (_controller != null) { _controller.CollisionsOn(); }
			transform.position = spawnPoint.position;
			if (_health != null)
			{
				_health.ResetHealthToMaxHealth();
				_health.Revive();
			}
		}

		/// moves a living character to a rescue point (game addition): position, facing and forces only, health unchanged
		public virtual void RespawnAt2(Transform spawnPoint, FacingDirections facingDirection)
		{
			if (!gameObject.activeInHierarchy) { return; }
			Face(facingDirection);
			if (_controller != null) { _controller.SetForce(Vector2.zero); }
			transform.position = spawnPoint.position;
		}

		/// resets every ability (Corgi calls it on death)
		public virtual void Reset()
		{
			if (_characterAbilities == null) { return; }
			foreach (CharacterAbility ability in _characterAbilities)
			{
				if (ability.enabled) { ability.Reset(); }
			}
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}
	}
}
