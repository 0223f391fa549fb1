/*
 * Switches a worm enemy between patrol, curl, uncurl, wait and rolling-attack poses by setting
 * animator triggers, horizontal speed, which colliders are live, and which sound cues play. Start
 * caches the sibling components that every other method reads, so none of the public methods may
 * run before it. Every public setter except SetAfterEverlightCollision returns at once while the
 * brain reports IsWaitingAfterEverlightCollision. The _wasStarted flag keeps OnEnable and
 * OnDisable away from uncached fields, since Unity calls OnEnable before Start on the first
 * enable.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
	public class AIWorm3 : MonoBehaviour
	{
		public GameObject AttackCollider;
		public GameObject SpikesCollider;
		public float AttackRollSpeed = 1f;

		[Header("Sounds")] public string WalkSfxName;
		public string WalkStopSfxName;
		public string CurlSfxName;
		public string UncurlSfxName;
		public string AttackStartSfxName;
		public string AttackRollSfxName;
		public string AttackRollStopSfxName;

		protected Animator _animator;
		protected AIBrain _brain;
		protected BGCharacterHorizontalMovement _horMovement;
		protected bool _wasStarted = false;
		protected BGCorgiController _controller;
		protected BGCharacter _character;
		protected BoxCollider2D _collider;
		protected Vector2 _colliderOriginalSize;
		protected Vector2 _tempColliderSize;

		protected void Start()
		{
			_brain = GetComponent<AIBrain>();
			_horMovement = GetComponent<BGCharacterHorizontalMovement>();
			_animator = GetComponent<Animator>();
			_controller = GetComponent<BGCorgiController>();
			_character = GetComponent<BGCharacter>();
			_collider = GetComponent<BoxCollider2D>();
			_colliderOriginalSize = _collider.size;
			// Keeps the original height but narrows the width to 0.1; for example, an original
			// size of (0.8, 0.5) gives (0.1, 0.5), which SetAttack hands to
			// _character.ChangeState.
			_tempColliderSize = new Vector2(0.1f, _colliderOriginalSize.y);
			_wasStarted = true;
			Reset();
		}

		public void SetPatrol()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// Puts back the speed multiplier that SetAttack raised to AttackRollSpeed;
			// InactivateRollAttackCollider below then restores the spikes and the body collider.
			_horMovement.MovementSpeedMultiplier = 1f;
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Walk");
			StopSound();
			InactivateRollAttackCollider();
			if (PersistentSingleton<SoundManager>.Instance != null && WalkSfxName != "")
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(WalkSfxName, gameObject);
			}
		}

		public void SetCurl()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// SetCurl moves the brain to "Curl" itself, while SetUnCurl leaves the brain state
			// unchanged.
			_brain.TransitionToState("Curl");
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Defense");
			// Zeroes both the input and the current speed, so the curled worm does not keep moving
			// on leftover velocity.
			_horMovement.SetHorizontalMove(0);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();
			StopSound();
			PersistentSingleton<SoundManager>.Instance.PlaySound(CurlSfxName, gameObject);
		}

		public void SetUnCurl()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("DefenseEnd");
			_horMovement.SetHorizontalMove(0);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();
			StopSound();
			PersistentSingleton<SoundManager>.Instance.PlaySound(UncurlSfxName, gameObject);
		}

		public void SetWait()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			_brain.TransitionToState("Wait");
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Idle");
			StopSound();
		}

		public void SetAttack()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// The multiplier stays at AttackRollSpeed until SetPatrol, SetCurl, SetUnCurl or
			// SetAfterEverlightCollision sets it back to 1.
			_horMovement.MovementSpeedMultiplier = AttackRollSpeed;
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Attack");
			_character.ChangeState(_tempColliderSize);
			StopSound();
			// This call runs StopSound and plays the roll cue, so the roll cue starts before the
			// attack-start cue played on the next line.
			ActivateRollAttackCollider();
			PersistentSingleton<SoundManager>.Instance.PlaySound(AttackStartSfxName, gameObject);
		}

		public void ActivateRollAttackCollider()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// While rolling, only AttackCollider is live: the spikes and this object's own
			// BoxCollider2D are switched off, and InactivateRollAttackCollider reverses all three.
			AttackCollider.SetActive(true);
			SpikesCollider.SetActive(false);
			_collider.enabled = false;
			StopSound();
			if (AttackRollSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackRollSfxName, gameObject);
			}
		}

		public void InactivateRollAttackCollider()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// Passes a zero size, unlike the narrowed size that SetAttack passes.
			_character.ChangeState(new Vector2(0, 0));
			AttackCollider.SetActive(false);
			SpikesCollider.SetActive(true);
			_collider.enabled = true;
			StopSound();
		}

		/// <summary>
		/// Has no Everlight guard, so it can run while that wait is active; it also restarts the
		/// brain's timer for the current state at 0.
		/// </summary>
		public void SetAfterEverlightCollision()
		{
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Defense");
			_horMovement.SetHorizontalMove(0);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();
			_brain.TimeInThisState = 0f;
			StopSound();
		}

		/// <summary>
		/// Stops nothing itself: it plays the roll-stop and walk-stop cues, each only when its name
		/// is non-empty and a SoundManager exists. Every setter calls it before starting a new cue.
		/// </summary>
		protected void StopSound()
		{
			if (PersistentSingleton<SoundManager>.Instance != null && AttackRollStopSfxName != "")
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackRollStopSfxName, gameObject);
			}

			if (PersistentSingleton<SoundManager>.Instance != null && WalkStopSfxName != "")
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
			}
		}

		public void OnFreezeStart()
		{
			if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
			}
		}

		public void OnFreezeEnd()
		{
			// The walk cue only comes back if the brain's current state is named "Walk"; in any
			// other state the worm stays silent after a freeze.
			if (_brain && _brain.CurrentState.StateName == "Walk" && WalkSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(WalkSfxName, gameObject);
			}
		}

		public void Reset()
		{
			// Does nothing before Start has run, so the Reset call at the end of Start is the
			// first one that can stop sounds.
			if (_wasStarted && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
			}
		}

		/// <summary>
		/// When enabled again, we go back to patrolling
		/// </summary>
		protected void OnEnable()
		{
			if (_wasStarted)
			{
				SetPatrol();
			}
		}

		/// <summary>
		/// When disabled, we stop our sounds
		/// </summary>
		protected void OnDisable()
		{
			if (_wasStarted)
			{
				Reset();
			}
		}
	}
}
