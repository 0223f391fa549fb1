/*
 * Drives a snake enemy that has both a close attack collider and a spit projectile, turning state
 * calls into animator triggers, movement changes, collider toggles and sound cues. Awake takes the
 * AIBrain, Animator, BGCharacter and BGCharacterHorizontalMovement from the same object. Most
 * actions return with no effect while the brain reports IsWaitingAfterEverlightCollision.
 * SetAfterEverlightCollision and the freeze sound hooks skip that check. Start marks the component
 * as started and calls Reset, and OnEnable and OnDisable act only after that, so the first enable,
 * which Unity runs before Start, leaves setup to Start.
 */
using UnityEngine;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class AISnakeTwins : MonoBehaviour
	{
		public float FollowSpeedMultiplier = 1.5f;

		// sounds
		[Header("Sounds")]
		public string AttackSfxName;
		public string IdleSfxName;
		public string SpitSfxName;
		public string PatrolStartSfxName;
		public string PatrolStopSfxName;

		public GameObject AttackDamageCollider;
		public GameObject SpitProjectileObject;
		public Vector3 SpitProjectileSpawnOffset = Vector3.zero;

		protected Animator _animator;
		protected AIBrain _brain;
		protected BGCharacter _character;
		protected BGCharacterHorizontalMovement _horMovement;
		protected bool _isMoving;
		protected bool _wasStarted;
		protected void Awake()
		{
			_animator = GetComponent<Animator>();
			_brain = GetComponent<AIBrain>();
			_character = GetComponent<BGCharacter>();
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
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			// sounds
			if ((IdleSfxName != "") && (SoundManager.Instance != null))
			{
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
			_animator.SetTrigger("Follow");

			// Following sets the multiplier to FollowSpeedMultiplier (1.5 by default) instead of
			// the 1 that the other actions use. It keeps the current horizontal move, and the next
			// SetIdle, SetPatrol or SetAttack puts the multiplier back to 1.
			_horMovement.MovementSpeedMultiplier = FollowSpeedMultiplier;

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

		public void SetSpitAttack()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			// stop moving
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			Helpers.ResetParameters(_animator);
			// The spit attack plays the "Attack2" trigger. The projectile itself is launched by
			// SpitProjectile, not here.
			_animator.SetTrigger("Attack2");

			// sounds
			if ((PatrolStopSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(PatrolStopSfxName, gameObject);
			}
		}

		protected void StartWaitAfterSpitAttack()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			AttackDamageCollider.SetActive(false);
			SetIdle();
			// Works like StartWait, but the brain goes to "WaitAfterSpitAttack" instead of "Wait".
			_brain.TransitionToState("WaitAfterSpitAttack");
		}

		public void SpitProjectile()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			// Nothing is launched when GetNextObject returns no object. For the launch to work,
			// the spawned object must carry Rigidbody2D and ProjectileBallistic components.
			GameObject spawnedObject = BGSpawnSystem.GetNextObject(SpitProjectileObject, false);

			if (spawnedObject)
			{
				Vector3 spawnPosition = this.transform.position;

				// The x offset is mirrored by facing. With offset (0.5, 0.2, 0) at x = 10, the
				// spawn x is 10.5 facing right and 9.5 facing left, y always gains 0.2, and the z
				// offset is not used.
				if (_character.IsFacingRight)
				{
					spawnPosition.x += SpitProjectileSpawnOffset.x;
				}
				else
				{
					spawnPosition.x -= SpitProjectileSpawnOffset.x;
				}

				spawnPosition.y += SpitProjectileSpawnOffset.y;
				spawnedObject.transform.position = spawnPosition;
				spawnedObject.transform.rotation = this.transform.rotation;
				spawnedObject.gameObject.SetActive(true);

				// The body is set to Dynamic after activation so physics moves the projectile.
				spawnedObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

				ProjectileBallistic projectile = spawnedObject.GetComponent<ProjectileBallistic>();
				// The launch direction is this object's right vector, negated when facing left.
				Vector3 projectileDirection = this.transform.right * ((_character.IsFacingRight) ? 1 : -1);
				// LookAt turns the projectile's forward axis toward the first entry in
				// LevelManager.Instance.Players, using this object's right vector as up, so that
				// list must hold a player.
				projectile.transform.LookAt(LevelManager.Instance.Players[0].gameObject.transform.position, this.transform.right);
				projectile.SetDirection(projectileDirection, this.transform.rotation, _character.IsFacingRight, Projectile.ThrowDirection.Normal, 0f);
				PersistentSingleton<SoundManager>.Instance.PlaySound(SpitSfxName, gameObject);
			}
		}

		public void ActivateAttackCollider()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			AttackDamageCollider.SetActive(true);

			// sounds
			PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);
		}
		public void InactivateAttackCollider()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			// Closes the window opened by ActivateAttackCollider without changing the animation or
			// the brain state.
			AttackDamageCollider.SetActive(false);
		}

		protected void StartWait()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			AttackDamageCollider.SetActive(false);
			SetIdle();
			_brain.TransitionToState("Wait");
		}

		/// <summary>
		/// Plays the idle after everlight collision.
		/// </summary>
		public void SetAfterEverlightCollision()
		{
			// With no waiting guard, this runs during the post-collision wait, and zeroing
			// TimeInThisState restarts the brain's timer for the current state.
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Wait");

			// stop moving
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			//Restart state timer
			_brain.TimeInThisState = 0f;
		}

		public void OnFreezeStart()
		{
			if ((PatrolStopSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(PatrolStopSfxName, gameObject);
			}
		}

		public void OnFreezeEnd()
		{
			// The patrol start cue resumes only if the brain's current state is named "Patrol", so
			// a snake frozen while attacking or waiting stays silent.
			if (_brain && _brain.CurrentState.StateName == "Patrol" && (PatrolStartSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(PatrolStartSfxName, gameObject);
			}
		}

		/// <summary>
		/// Gets called when the object respawns
		/// </summary>
		public void Reset()
		{
			if (_wasStarted)
			{
				// The collider and sound cleanup happen even if SetIdle returned early because the
				// brain was waiting.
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
