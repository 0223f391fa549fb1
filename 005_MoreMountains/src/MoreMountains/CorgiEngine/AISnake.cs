/*
 * Drives a snake enemy's animator, horizontal movement and sound cues from state calls, using the
 * AIBrain, Animator and BGCharacterHorizontalMovement that Awake takes from the same object. Each
 * action sets one animator trigger, changes movement and plays its named sounds. Before doing any
 * of that, the action returns with no effect while the brain reports
 * IsWaitingAfterEverlightCollision. SetAfterEverlightCollision is the exception and runs
 * regardless. Start marks the component as started and calls Reset. The enable and disable hooks
 * act only after that, so the first enable, which Unity runs before Start, leaves setup to Start.
 */
using UnityEngine;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class AISnake : MonoBehaviour
	{
		public float FollowSpeedMultiplier = 1.5f;

		// sounds
		[Header("Sounds")]
		public string AttackSfxName;
		public string IdleSfxName;
		public string PatrolStartSfxName;
		public string PatrolStopSfxName;

		public GameObject AttackDamageCollider;

		protected Animator _animator;
		protected AIBrain _brain;
		protected BGCharacterHorizontalMovement _horMovement;
		protected bool _isMoving;
		protected bool _wasStarted;
		protected void Awake()
		{
			_animator = GetComponent<Animator>();
			_brain = GetComponent<AIBrain>();
			_horMovement = GetComponent<BGCharacterHorizontalMovement>();
		}

		protected void Start()
		{
			_wasStarted = true;
			Reset();
		}

		public void SetIdle()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Wait");

			// stop moving
			_horMovement.SetHorizontalMove(0f);
			// Along with the zero move and ResetHorizontalSpeed, the multiplier goes back to 1, so
			// the speed of an earlier state does not carry over.
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			// sounds
			if ((IdleSfxName != "") && (SoundManager.Instance != null))
			{
				// Each cue plays only when its name is non-empty and a SoundManager instance
				// exists, so a blank name silences that cue.
				SoundManager.Instance.PlaySound(IdleSfxName, gameObject);
			}

			if ((PatrolStopSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(PatrolStopSfxName, gameObject);
			}
		}

		public void SetPatrol()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Walk");

			// change move speed
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			// sounds
			if ((PatrolStartSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(PatrolStartSfxName, gameObject);
			}
		}

		public void SetFollow()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			Helpers.ResetParameters(_animator);
			// Unlike SetPatrol and SetAttack, this leaves the current horizontal move and the
			// speed multiplier as they are.
			_animator.SetTrigger("Follow");

			// sounds
			if ((PatrolStartSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(PatrolStartSfxName, gameObject);
			}
		}

		public void SetAttack()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			// stop moving
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Attack");

			// sounds
			if ((PatrolStopSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(PatrolStopSfxName, gameObject);
			}
		}

		public void ActivateAttackCollider()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			// The collider stays active until StartWait or Reset switches it off.
			AttackDamageCollider.SetActive(true);

			// sounds
			if ((AttackSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(AttackSfxName, gameObject);
			}
		}

		protected void StartWait()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			// The collider goes off first so it is not left active while idling, and then the
			// brain is sent to its "Wait" state.
			AttackDamageCollider.SetActive(false);
			SetIdle();
			_brain.TransitionToState("Wait");
		}

		/// <summary>
		/// Plays the idle after everlight collision.
		/// </summary>
		public void SetAfterEverlightCollision()
		{
			// There is no waiting guard here, so this runs even while
			// IsWaitingAfterEverlightCollision is true. Zeroing TimeInThisState makes the brain's
			// timer for the current state count from this call.
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Wait");

			// stop moving
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			//Restart state timer
			_brain.TimeInThisState = 0f;
		}

		/// <summary>
		/// Gets called when the object respawns
		/// </summary>
		public void Reset()
		{
			// Before Start nothing happens. After Start, the collider is turned off and sounds are
			// stopped even when SetIdle returned early.
			if (_wasStarted)
			{
				SetIdle();
				AttackDamageCollider.SetActive(false);
				if (SoundManager.Instance != null)
				{
					SoundManager.Instance.StopAllSoundsOnGameObject(this.gameObject);
				}
			}
		}

		protected void OnEnable()
		{
			if (_wasStarted)
			{
				SetIdle();
			}
		}
		protected void OnDisable()
		{
			if (_wasStarted)
			{
				Reset();
			}
		}
	}
}
