/*
 * Drives a crab enemy that can hide in its shell. State calls set Animator triggers, stop or
 * restart movement, play named sounds and switch between a normal body collider and a smaller hide
 * collider. _isHidden records the shell posture: SetWait, OnHideEnd and SetAfterEverlightCollision
 * set it, SetFollow, SetJump, SetUnhide, SetAttack and OnUnhideEnd clear it, and SetHide reads it
 * to avoid replaying the Defense animation. Most calls do nothing while the AIBrain waits after an
 * Everlight collision, and SetAfterEverlightCollision forces the hidden posture and restarts the
 * brain's state timer. Start caches the components and the original collider values before the
 * first Reset, so nothing that touches colliders may run before Start.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class AICrab2 : MonoBehaviour
	{
		/// <summary>
		/// Per-frame size of the roll attack collider, picked by SetColliderSize. By default there
		/// are five entries, each 0.16 by 0.16.
		/// </summary>
		public Vector2[] AttackColliderSize = new Vector2[5]
		{
			new Vector2(0.16f, 0.16f),
			new Vector2(0.16f, 0.16f),
			new Vector2(0.16f, 0.16f),
			new Vector2(0.16f, 0.16f),
			new Vector2(0.16f, 0.16f),
		};

		/// <summary>
		/// Per-frame offsets that pair with AttackColliderSize; both arrays need an entry for every
		/// frameIndex that is passed in.
		/// </summary>
		public Vector2[] AttackColliderOffset = new Vector2[5]
		{
			new Vector2(0f, 0f),
			new Vector2(0f, 0f),
			new Vector2(0f, 0f),
			new Vector2(0f, 0f),
			new Vector2(0f, 0f)
		};

		[Header("Sounds")] 
		public string PatrolSfxName;
		public string PatrolStopSfxName;
		public string HideSfxName;
		public string UnhideSfxName;
		public string JumpSfxName;
		public string AttackSfxName;
		/// <summary>
		/// Enabled by SetAttack, and disabled by SetPatrol, SetWait and SetAfterEverlightCollision.
		/// </summary>
		public GameObject AttackCollider;
		/// <summary>
		/// Only the offset of its BoxCollider2D changes, switching between the value captured at
		/// Start and _spikesColliderOffset.
		/// </summary>
		public GameObject SpikesCollider;
		
		protected Animator _animator;
		protected AIBrain _brain;
		protected BGCharacterHorizontalMovement _horMovement;
		protected bool _wasStarted;
		protected BGCorgiController _controller;
		protected BGCharacter _character;
		protected BoxCollider2D _collider;
		/// <summary>
		/// Captured in Start and restored by SetNormalCollider.
		/// </summary>
		protected Vector2 _colliderOriginalSize;
		protected Vector2 _colliderSpikesOriginalOffset;
		/// <summary>
		/// These two come from serialized values; no code here writes them.
		/// </summary>
		[ReadOnly] public Vector2 _hideColliderSize;
		[ReadOnly] public Vector2 _spikesColliderOffset;
		protected BoxCollider2D _attackCollider;
		protected bool _isHidden;
		/// <summary>
		/// The x offset of the body collider as captured at Start. It is mirrored to its negative
		/// when the character faces left.
		/// </summary>
		protected float _xOffset;

		protected void Start()
		{
			_brain = GetComponent<AIBrain>();
			_horMovement = GetComponent<BGCharacterHorizontalMovement>();
			_animator = GetComponent<Animator>();
			_controller = GetComponent<BGCorgiController>();
			_collider = GetComponent<BoxCollider2D>();
			_character = GetComponent<BGCharacter>();
			// The originals must be captured before Reset runs SetWait, which shrinks the collider
			// to the hide size.
			_colliderOriginalSize = _collider.size;
			_colliderSpikesOriginalOffset = SpikesCollider.GetComponent<BoxCollider2D>().offset;
			_xOffset = _collider.offset.x;
			_attackCollider = AttackCollider.GetComponent<BoxCollider2D>();
			_wasStarted = true;
			Reset();
		}

		public void SetPatrol()
		{
			// Like most state calls here, this does nothing while the brain waits after an
			// Everlight collision.
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Walk");
			InactivateRollAttackCollider();
			
			if(PatrolSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolSfxName, gameObject);
			}
        }

		public void SetHide()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// Hiding is accepted only from Patrol, Follow or Hide. A call made in Wait, Attack or
			// any other state is ignored, sounds included.
			if (_brain.CurrentState.StateName == "Patrol" || _brain.CurrentState.StateName == "Follow" || _brain.CurrentState.StateName == "Hide")
			{
				_brain.TransitionToState("Hide");
				
				// When the crab is already hidden, the Defense animation and the collider shrink
				// are not repeated. _isHidden itself becomes true only later, in OnHideEnd.
				if(!_isHidden)
				{
					Helpers.ResetParameters(_animator);
					_animator.SetTrigger("Defense");

					SetHideCollider();
				}
				
				_horMovement.SetPlayerStand(false);
				_horMovement.ResetHorizontalSpeed();
				
				if(PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
				}
				
				if(HideSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.PlaySound(HideSfxName, gameObject);
				}
			}
        }

		public void SetFollow()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}
			
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Follow");
			_horMovement.ResetHorizontalSpeed();
			// Only the flag is cleared; the body collider keeps whatever size the previous state
			// left.
			_isHidden = false;
			
			if(PatrolSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolSfxName, gameObject);
			}
		}

		public void SetJump()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			_horMovement.SetPlayerStand(false);
			_isHidden = false;
			
			if(PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
			}
			if(JumpSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(JumpSfxName, gameObject);
			}
		}

		public void SetUnhide()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// The collider returns to full size as unhiding starts, before DefenseEnd plays.
			// OnUnhideEnd sets it again and moves the brain to Patrol.
			SetNormalCollider();
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("DefenseEnd");
			_horMovement.SetPlayerStand(false);
			_horMovement.ResetHorizontalSpeed();
			_isHidden = false;
            
			if(UnhideSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(UnhideSfxName, gameObject);
			}
		}

		public void SetWait()
		{
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }

            // The transition comes first, then the crab halts and closes its shell. Wait is the
            // hidden posture, so the flag, the hide collider and the disabled roll collider all
            // match it.
            _brain.TransitionToState("Wait");
            _horMovement.SetHorizontalMove(0f);
			_horMovement.ResetHorizontalSpeed();
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Idle");
			_isHidden = true;
			SetHideCollider();
			InactivateRollAttackCollider();
			
			if(PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
			}
		}

		public void SetAttack()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			_isHidden = false;
			// The attack starts at full body size with the roll collider live, and SetColliderSize
			// then reshapes that collider frame by frame.
			SetNormalCollider();
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Attack");
			_horMovement.SetPlayerStand(false);
			_horMovement.ResetHorizontalSpeed();
			ActivateRollAttackCollider();
			
			if(PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
			}
			if(AttackSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);
			}
		}


		private void SetHideCollider()
		{
			// The collider is resized, then offset, then RecalculateRays runs, so the rays are
			// rebuilt after both changes and match the final box. For example, with _xOffset at
			// 0.05 the offset is 0.05 facing right and -0.05 facing left.
			_controller.ResizeCollider(_hideColliderSize);
			
			Vector3 offset = _collider.offset;
			offset.x = _character.IsFacingRight ? _xOffset : _xOffset * -1f;
			_collider.offset = offset;
			
			_controller.RecalculateRays();
			
			// The spikes box is looked up on every call and is not cached.
			SpikesCollider.GetComponent<BoxCollider2D>().offset = _spikesColliderOffset;
		}

		private void SetNormalCollider()
		{
			// This mirrors SetHideCollider, but uses the size and spikes offset captured at Start.
			_controller.ResizeCollider(_colliderOriginalSize);
			
			Vector3 offset = _collider.offset;
			offset.x = _character.IsFacingRight ? _xOffset : _xOffset * -1f;
			_collider.offset = offset;
			
			_controller.RecalculateRays();
			
			SpikesCollider.GetComponent<BoxCollider2D>().offset = _colliderSpikesOriginalOffset;
		}
		
		private void OnHideEnd()
		{
			// The flag and the collider change even during the post-collision wait; only the brain
			// transition is skipped.
			_isHidden = true;
			SetHideCollider();
			
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}
			
			_brain.TransitionToState("Wait");
		}

		private void OnUnhideEnd()
		{
			// As in OnHideEnd, only the transition to Patrol depends on the guard.
			_isHidden = false;
			SetNormalCollider();
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}
			
			_brain.TransitionToState("Patrol");
		}

		public void SetColliderSize(int frameIndex)
		{
			// frameIndex must fall within both arrays (0 to 4 with the defaults), or the indexing
			// throws. For example, SetColliderSize(2) copies AttackColliderSize[2] and
			// AttackColliderOffset[2]; z is dropped on the way back to Vector2.
			Vector3 size = AttackColliderSize[frameIndex];
			_attackCollider.size = size;
			
			Vector3 offset = AttackColliderOffset[frameIndex];
			_attackCollider.offset = offset;
		}

		public void ActivateRollAttackCollider()
		{
			AttackCollider.SetActive(true);
		}
		
		public void InactivateRollAttackCollider()
		{
			AttackCollider.SetActive(false);
		}
		
		public void SetAfterEverlightCollision()
		{
			// The shell closes only if it is open, so an already hidden crab does not replay the
			// Defense animation.
			if(!_isHidden)
			{
				Helpers.ResetParameters(_animator);
				_animator.SetTrigger("Defense");

				SetHideCollider();
				_isHidden = true;
			}
			
			_horMovement.SetPlayerStand(false);
			_horMovement.ResetHorizontalSpeed();
			// Zeroing TimeInThisState restarts the brain's timer in its current state. The roll
			// collider is also turned off, whatever the crab was doing.
			_brain.TimeInThisState = 0f;
			InactivateRollAttackCollider();
			
			if(PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
			}
		}

		public void OnFreezeStart()
		{
			// Plays only the patrol stop cue; nothing else changes.
			if(PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
			}
		}

		public void OnFreezeEnd()
		{
			if(_brain)
			{
				// The patrol sound resumes only in Patrol or Follow, and no sound resumes in Hide,
				// Wait or Attack.
				if (_brain.CurrentState.StateName == "Patrol" || _brain.CurrentState.StateName == "Follow")
				{
					if(PatrolSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
					{
						PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolSfxName, gameObject);
					}
				}
			}
		}

		/// <summary>
		/// Returns to waiting and stops all sounds
		/// </summary>
		public void Reset()
		{
			if (_wasStarted)
			{
				// SetWait may return early during the post-collision wait, but every sound on this
				// object is still stopped.
				SetWait();
				if(PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
				}
			}
		}

		/// <summary>
		/// On enable we init if appropriate
		/// </summary>
		protected void OnEnable()
		{
			if (_wasStarted)
			{
				// Each re-enable after the first Start returns the crab to the hidden Wait
				// posture.
				SetWait();
			}
		}

		/// <summary>
		/// On disable we reset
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
