/*
 * Drives one crab enemy's look and sound from state-change calls. Each Set method restarts the
 * Animator on one trigger, adjusts the move, speed multiplier and speed of
 * BGCharacterHorizontalMovement, toggles the attack damage collider and plays named sounds through
 * the SoundManager singleton. Most calls first ask the AIBrain whether it is waiting after an
 * Everlight collision; if so they do nothing, or only part of their work.
 * SetAfterEverlightCollision puts the crab into that waiting posture. Components are cached in
 * Awake, and _wasStarted, set in Start, keeps Reset, OnEnable and OnDisable from acting before the
 * first Start.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class AICrab1 : MonoBehaviour
	{
		/// <summary>
		/// Turned on only by ActivateAttackCollider, and turned off by SetIdle, SetPatrol,
		/// StartWait, SetAfterEverlightCollision and Reset.
		/// </summary>
		public GameObject AttackDamageCollider;

		/// <summary>
		/// Each sound plays only when its name is non-empty and a SoundManager instance exists, so
		/// an empty name silences that cue.
		/// </summary>
		[Header("Sounds")]
		public string AttackSfxName;
		public string AttackStopSfxName;
		public string IdleSfxName;
		public string FollowSfxName;
		public string FollowStopSfxName;

		/// <summary>
		/// Applied by SetFollow. SetIdle, SetPatrol, SetAttack and SetAfterEverlightCollision set
		/// the multiplier back to 1, so with the default the crab moves 1.5 times its base speed
		/// only while following.
		/// </summary>
		public float FollowSpeedMultiplier = 1.5f;

		protected Animator _animator;
		protected MoreMountains.Tools.AIBrain _brain;
		protected BGCharacterHorizontalMovement _horMovement;
		protected bool _isMoving;
		/// <summary>
		/// Unity runs Awake and OnEnable before Start, so until this is set OnEnable, Reset and
		/// OnDisable do nothing, and the first reset is left to Start.
		/// </summary>
		protected bool _wasStarted;

		/// <summary>
		/// On Awake we grab the components we'll need
		/// </summary>
		protected void Awake()
		{
			_animator = GetComponent<Animator>();
			_brain = GetComponent<MoreMountains.Tools.AIBrain>();
			_horMovement = GetComponent<BGCharacterHorizontalMovement>();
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
			// While the brain waits after an Everlight collision, the pose set by
			// SetAfterEverlightCollision is kept and nothing below runs.
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			AttackDamageCollider.SetActive(false);
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Wait");
			// Zero move, a multiplier of 1 and a speed reset together stop the crab in place and
			// undo the speed boost from SetFollow.
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			// The idle cue plays together with both stop cues, whichever state the crab came from.
			if(IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);	
			}
			if(FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, gameObject);	
			}
			if(AttackStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackStopSfxName, gameObject);	
			}
		}

		public void SetPatrol()
		{
			// These three steps run before the guard, so during the post-collision wait the Walk
			// animation still starts and the collider still turns off, while movement and sounds
			// stay as SetAfterEverlightCollision left them.
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Walk");
			AttackDamageCollider.SetActive(false);

			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}
			
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();
			
			// Both stop cues play before FollowSfxName, which patrol shares with follow.
			if(FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, gameObject);	
			}
			if(AttackStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackStopSfxName, gameObject);	
			}
			if(FollowSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowSfxName, gameObject);	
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
			// Only the multiplier changes; the current horizontal move and the attack collider are
			// left as they were.
			_horMovement.MovementSpeedMultiplier = FollowSpeedMultiplier;
			
			if(FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, gameObject);	
			}
			if(AttackStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackStopSfxName, gameObject);	
			}
			if(FollowSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowSfxName, gameObject);	
			}
		}

		public void SetAttack()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// The crab is halted before the Attack trigger, and the damage collider stays off
			// until ActivateAttackCollider is called.
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Attack");
			
			if(AttackStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackStopSfxName, gameObject);	
			}
			if(FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, gameObject);	
			}
		}

		public void ActivateAttackCollider()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}
			// The collider stays on until SetIdle, SetPatrol, StartWait,
			// SetAfterEverlightCollision or Reset turns it off.
			AttackDamageCollider.SetActive(true);
			if(AttackSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);
			}
		}
		protected void StartWait()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// SetIdle repeats the guard. The brain switches to "Wait" after the animation and
			// movement have already been set to idle.
			AttackDamageCollider.SetActive(false);
			SetIdle();
			_brain.TransitionToState("Wait");
		}

		public void SetAfterEverlightCollision()
		{
			// This has no guard, because it sets the posture that the other methods' guards then
			// keep. Zeroing TimeInThisState restarts the brain's clock for its current state.
			AttackDamageCollider.SetActive(false);
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Wait");
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();
			_brain.TimeInThisState = 0f;

			if(AttackStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackStopSfxName, gameObject);	
			}
			if(FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, gameObject);	
			}
		}

		// Everlight collision events
		public void OnFreezeStart()
		{
			// Plays only the stop cues; animation, movement and colliders are left alone.
			if(FollowStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(FollowStopSfxName, gameObject);	
			}
			if(AttackStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackStopSfxName, gameObject);	
			}
		}

		public void OnFreezeEnd()
		{
			if(_brain)
			{
				// CurrentState is read without a null check, so the brain must have a state by
				// now. The follow sound resumes in Patrol or Follow, the attack sound resumes in
				// Attack, and no sound resumes in any other state.
				if (_brain.CurrentState.StateName == "Patrol" || _brain.CurrentState.StateName == "Follow")
				{
					if(FollowSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
					{
						PersistentSingleton<SoundManager>.Instance.PlaySound(FollowSfxName, gameObject);	
					}
				}
			}
			
			if(_brain)
			{
				if (_brain.CurrentState.StateName == "Attack")
				{
					if(AttackSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
					{
						PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);	
					}
				}
			}
		}
		/// <summary>
		/// Returns to idle, disables the attack collider and stops all sounds
		/// </summary>
		public void Reset()
		{
			// Unity also calls a method named Reset in the editor when the component is reset, and
			// this flag makes that call do nothing. SetIdle may return early during the
			// post-collision wait, but the collider is still turned off and every sound on this
			// object is still stopped.
			if (_wasStarted)
			{
				SetIdle();
				AttackDamageCollider.SetActive(false);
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
			// Each re-enable after the first Start returns the crab to idle.
			if (_wasStarted)
			{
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
