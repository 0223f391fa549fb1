/*
 * Controls an enemy bug that forms an ice block and throws it. Its AI brain calls the Set methods
 * when it enters a state and the Start methods to move on to the next one. _hasIceBlock decides
 * which actions are allowed and is mirrored to the horn collider, which is active only without a
 * block, and to the animator's "HasIceBlock" flag. Nearly every action returns early while the
 * brain waits after an Everlight collision; SetAfterEverlightCollision and the freeze sound hooks
 * do not.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class AIBugIceBlock : MonoBehaviour
	{
		public GameObject IceBlockInBug;

		public Vector3 ProjectileSpawnOffset = Vector3.zero;

		public GameObject ThrowObject;

		public GameObject HornCollider;

		[Header("Sounds")]
		public string WalkSfxName;
		public string WalkStopSfxName;
		public string CreateSfxName;
		public string ThrowSfxName;
		public string IdleSfxName;
		

		protected Animator _animator;
		protected AIBrain _brain;
		protected BGCharacter _character;
		protected BGCharacterHorizontalMovement _horMovement;
		protected bool _isMoving;
		protected bool _wasStarted;

		[ReadOnly]
		public bool _hasIceBlock;

		protected void Awake()
		{
			_animator = GetComponent<Animator>();
			_brain = GetComponent<AIBrain>();
			_character = GetComponent<BGCharacter>();
			_horMovement = GetComponent<BGCharacterHorizontalMovement>();

			// The bug begins without a block, with the horn collider active and the carried block
			// hidden.
			_hasIceBlock = false;

			IceBlockInBug.SetActive(_hasIceBlock);
			HornCollider.SetActive(!_hasIceBlock);
		}

		protected void Start()
		{
			// The flag is set before Reset so its guarded idle setup runs. OnEnable fires before
			// Start and skips SetIdle on the first enable.
			_wasStarted = true;
			Reset();
		}

		public void SetIdle()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// Clears the animator parameters before setting the block flag and the "Wait" trigger,
			// so triggers left from earlier states do not fire.
			Helpers.ResetParameters(_animator);
			MMAnimator.UpdateAnimatorBoolIfExists(_animator, "HasIceBlock", _hasIceBlock);
			_animator.SetTrigger("Wait");
			_horMovement.SetHorizontalMove(0f);
			_horMovement.ResetHorizontalSpeed();

			#region Sounds

			if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);
			}

			if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
			}
			#endregion
		}

		public void SetPatrol()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			Helpers.ResetParameters(_animator);
			MMAnimator.UpdateAnimatorBoolIfExists(_animator, "HasIceBlock", _hasIceBlock);
			_animator.SetTrigger("Walk");
			_horMovement.ResetHorizontalSpeed();

			#region Sounds

			if (WalkSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(WalkSfxName, gameObject);
			}
			#endregion
		}

		public void StartCharge()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// Charging is skipped when a block is already held, so the bug goes back to throwing
			// it.
			if (_hasIceBlock)
			{
				return;
			}

			_brain.TransitionToState("ChargeIceBlock");
		}

		public void SetChargeIceBlock()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			if (_hasIceBlock)
			{
				return;
			}

			_horMovement.SetHorizontalMove(0f);
			_horMovement.ResetHorizontalSpeed();
			Helpers.ResetParameters(_animator);
			MMAnimator.UpdateAnimatorBoolIfExists(_animator, "HasIceBlock", _hasIceBlock);
			// The trigger fires while the animator flag is still false. The flag turns true right
			// after, and the horn collider goes off. The carried block object is shown only by
			// EnableBlockInBug.
			_animator.SetTrigger("Charge");

			_hasIceBlock = true;
			HornCollider.SetActive(!_hasIceBlock);
			MMAnimator.UpdateAnimatorBoolIfExists(_animator, "HasIceBlock", _hasIceBlock);

			#region Sounds
			if(WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
				PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
            }

			if (CreateSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(CreateSfxName, gameObject);
			}

			#endregion
		}

		/// <summary>
		/// Calls SetIdle before moving to "WaitAfterCharge" so movement stops and idle sounds play
		/// during the wait.
		/// </summary>
		protected void StartWaitAfterCharge()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			SetIdle();

			_brain.TransitionToState("WaitAfterCharge");
		}

		/// <summary>
		/// Turns the carried block mesh and the horn collider together so they always show opposite
		/// states.
		/// </summary>
		protected void EnableBlockInBug()
		{
			_hasIceBlock = true;
			IceBlockInBug.SetActive(_hasIceBlock);
			HornCollider.SetActive(!_hasIceBlock);
			MMAnimator.UpdateAnimatorBoolIfExists(_animator, "HasIceBlock", _hasIceBlock);
		}

		protected void DisableBlockInBug()
		{
			_hasIceBlock = false;
			IceBlockInBug.SetActive(_hasIceBlock);
			HornCollider.SetActive(!_hasIceBlock);
			MMAnimator.UpdateAnimatorBoolIfExists(_animator, "HasIceBlock", _hasIceBlock);
		}

		public void StartThrow()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// A throw needs a held block. Without one the bug stays in its current state.
			if (!_hasIceBlock)
			{
				return;
			}

			_brain.TransitionToState("ThrowIceBlock");
		}

		public void SetThrowIceBlock()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			if (!_hasIceBlock)
			{
				return;
			}

			_horMovement.SetHorizontalMove(0f);
			_horMovement.ResetHorizontalSpeed();
			Helpers.ResetParameters(_animator);
			MMAnimator.UpdateAnimatorBoolIfExists(_animator, "HasIceBlock", _hasIceBlock);
			_animator.SetTrigger("Throw");
		}

		protected void StartWaitAfterThrow()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			SetIdle();

			_brain.TransitionToState("WaitAfterThrow");
		}

		public void ThrowIceBlock()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// Takes a projectile from the pool. If none is available, nothing is thrown and the
			// bug keeps its block.
			GameObject object1 = BGSpawnSystem.GetNextObject(ThrowObject);
			if (object1)
			{
				Vector3 spawnPosition = transform.position;
				spawnPosition.x += ProjectileSpawnOffset.x;
				spawnPosition.y += ProjectileSpawnOffset.y;
				object1.transform.position = spawnPosition;
				object1.gameObject.SetActive(true);
				object1.gameObject.transform.GetChild(0).gameObject.SetActive(true);
				object1.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
				// Throws toward the side the character faces. The x offset is added unflipped
				// whichever way the bug faces.
				object1.GetComponent<ProjectileBallistic>()
					.SetDirection(transform.right * (_character.IsFacingRight ? 1 : -1),
						transform.rotation,
						_character.IsFacingRight,
						Projectile.ThrowDirection.Normal);

				#region Sounds

				if (ThrowSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.PlaySound(ThrowSfxName, gameObject);
				}

				#endregion

				// Clears the block flag and brings back the horn collider. The carried block
				// object is hidden separately by DisableBlockInBug.
				_hasIceBlock = false;
				HornCollider.SetActive(!_hasIceBlock);
				MMAnimator.UpdateAnimatorBoolIfExists(_animator, "HasIceBlock", _hasIceBlock);
			}
		}

		protected void StartWait()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			SetIdle();

			_brain.TransitionToState("Wait");
		}

		public void SetAfterEverlightCollision()
		{
			Helpers.ResetParameters(_animator);
			MMAnimator.UpdateAnimatorBoolIfExists(_animator, "HasIceBlock", _hasIceBlock);
			_animator.SetTrigger("Wait");
			_horMovement.SetHorizontalMove(0f);
			_horMovement.ResetHorizontalSpeed();
			// Restarts the brain's state timer so the wait after the collision counts from now.
			_brain.TimeInThisState = 0;

			#region Sounds
			if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
			}
			#endregion
		}

		public void OnFreezeStart()
		{
			#region Sounds
			if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
			}
			#endregion
		}

		public void OnFreezeEnd()
		{
			// The walking sound resumes only when the thaw finds the bug patrolling.
			if (_brain && _brain.CurrentState.StateName == "Patrol")
			{
				#region Sounds
				if (WalkSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.PlaySound(WalkSfxName, gameObject);
				}
				#endregion
			}
		}

		public void Reset()
		{
			// Before Start the components may not be set up, so this does nothing.
			if (_wasStarted)
			{
				SetIdle();

				if (PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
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
