/*
 * Drives a crab enemy that has a stomp collider and an attack whose shape changes by frame. State
 * calls restart the Animator on one trigger, stop or boost horizontal movement and play named
 * sounds through the SoundManager singleton. Two child objects are swapped: ActivateAttackCollider
 * turns on AttackDamageCollider and turns off StompCollider, and only StartWait and Reset turn
 * stomp back on. During an attack, SetColliderSize reshapes the damage box from two parallel
 * arrays. _wasStarted, set in Start, holds back Reset, OnEnable and OnDisable until the first
 * Start.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class AICrab3 : MonoBehaviour
	{
		public GameObject AttackDamageCollider;
		public GameObject StompCollider;
		/// <summary>
		/// With the default of 1.5, SetFollow moves the crab at 1.5 times its base speed. SetIdle,
		/// SetPatrol, SetAttack and SetAfterEverlightCollision set the multiplier back to 1.
		/// </summary>
		public float FollowSpeedMultiplier = 1.5f;
		

		/// <summary>
		/// Size of the damage box for each frame, picked by SetColliderSize; by default there are
		/// five identical entries of 0.16 by 0.16.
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
		/// Offsets for each frame that pair with AttackColliderSize by index.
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
		public string AttackSfxName;

		protected Animator _animator;
		protected MoreMountains.Tools.AIBrain _brain;
		protected BGCharacterHorizontalMovement _horMovement;
		protected BoxCollider2D _attackCollider;
		protected bool _isMoving;
		protected bool _isAttacking;
		protected bool _wasStarted;

		/// <summary>
		/// On Awake we grab the components we'll need
		/// </summary>
		protected void Awake()
		{
			_animator = GetComponent<Animator>();
			_brain = GetComponent<MoreMountains.Tools.AIBrain>();
			_horMovement = GetComponent<BGCharacterHorizontalMovement>();
			// AttackDamageCollider must already be assigned at Awake, because its box is fetched
			// here for SetColliderSize.
			_attackCollider = AttackDamageCollider.GetComponent<BoxCollider2D>();
		}

		// Start is called before the first frame update
		protected void Start()
		{
			// The flag must be set before calling Reset, which would otherwise skip all of its
			// work.
			_wasStarted = true;
			Reset();
		}

		// Animation Events
		public void SetIdle()
		{
			// While the brain waits after an Everlight collision, this call and the other guarded
			// calls below do nothing.
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Wait");
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();
			InactivateAttackCollider();
			
			if(PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
			}
		}

		public void SetPatrol()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Walk");
			// Patrol also zeroes the move and sets the multiplier to 1, which clears any follow
			// boost before walking.
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();
			InactivateAttackCollider();
			
			if(PatrolSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolSfxName, gameObject);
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
			InactivateAttackCollider();
			// Only the multiplier changes here; the current horizontal move is kept.
			_horMovement.MovementSpeedMultiplier = FollowSpeedMultiplier;
			
			if(PatrolSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolSfxName, gameObject);
			}
		}

		public void SetAttack()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Attack");
			// Set here and cleared only in Reset.
			_isAttacking = true;
			
			if(PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
			}
		}

		public void ActivateAttackCollider()
		{
			// The damage box goes on and the stomp box goes off, and stomp stays off until
			// StartWait or Reset.
			AttackDamageCollider.SetActive(true);
			StompCollider.SetActive(false);
			PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);
		}

		// Animation Events
		public void SetColliderSize(int frameIndex)
		{
			// For example, SetColliderSize(3) copies AttackColliderSize[3] and
			// AttackColliderOffset[3]. An index outside either array throws.
			Vector3 size = AttackColliderSize[frameIndex];
			_attackCollider.size = size;
			
			Vector3 offset = AttackColliderOffset[frameIndex];
			_attackCollider.offset = offset;
		}
		
		public void InactivateAttackCollider()
		{
			// StompCollider is left off here; only StartWait and Reset restore it.
			AttackDamageCollider.SetActive(false);
		}
		protected void StartWait()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			AttackDamageCollider.SetActive(false);
			// Stomp is turned back on before SetIdle runs, and the brain then moves to Wait.
			StompCollider.SetActive(true);
			SetIdle();
			_brain.TransitionToState("Wait");
		}

		public void SetAfterEverlightCollision()
		{
			// This has no guard, leaves both colliders as they are, and zeroes the brain's timer
			// for its current state.
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Wait");
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();
			_brain.TimeInThisState = 0f;

			if(PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);	
			}
		}

		// Everlight collision events
		public void OnFreezeStart()
		{
			if(PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);	
			}
		}

		public void OnFreezeEnd()
		{
			if(_brain)
			{
				// The patrol sound resumes only in Patrol or Follow.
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
		/// Returns to idle, restores the colliders and stops all sounds
		/// </summary>
		public void Reset()
		{
			if (_wasStarted)
			{
				// Even if SetIdle returns early during the post-collision wait, the attack flag
				// and the collider pair are still restored and every sound on this object is
				// stopped.
				SetIdle();
				_isAttacking = false;
				AttackDamageCollider.SetActive(false);
				StompCollider.SetActive(true);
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
				// Each re-enable after the first Start returns the crab to idle.
				SetIdle();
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
