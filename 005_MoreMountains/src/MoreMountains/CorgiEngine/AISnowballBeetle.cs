/*
 * Drives a beetle enemy that walks, curls, rolls with a separate attack collider, spawns spike
 * mines and uncurls, turning state calls into animator triggers, movement settings, collider swaps
 * and sound cues. Start gathers all component references, including the BoxCollider2D whose size
 * it records, rather than Awake doing so. As a result, Reset and the enable and disable hooks do
 * nothing until Start has set _wasStarted. Most actions return with no effect while the brain
 * reports IsWaitingAfterEverlightCollision. During the roll the body collider is off and
 * AttackCollider is on, and SetPatrol reverses that swap. Mines are capped per curl by a counter
 * that SetCurl resets.
 */
using UnityEngine;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Controls the animated snowball beetle NPC's interactions, movement patterns and sound fx.
	/// </summary>
	public class AISnowballBeetle : MonoBehaviour
	{
		//
		// Public variables
		//
		public float AttackRollSpeed = 1f;
		/// <summary>
		/// Per-curl limit for SpawnSpikeMine. With 7, the eighth and later calls after a SetCurl do
		/// nothing.
		/// </summary>
		public int MaxSpikesToSpawn = 7;

		// sounds
		[Header("Sounds")]
		public string WalkSfxName;
		public string WalkStopSfxName;
		public string CurlSfxName;
		public string UncurlSfxName;
		public string HitSfxName;

		// Game object references
		public GameObject AttackCollider;
        public GameObject SpikeMine;
		public Vector3 SpawnOffset;

		// Class references
		protected Animator _animator;
		protected AIBrain _brain;
		protected BGCharacterHorizontalMovement _horMovement;
		protected bool _wasStarted;
		protected BGCorgiController _controller;
		protected BGCharacter _character;
		protected BoxCollider2D _collider;
		protected Vector2 _colliderOriginalSize;
		protected Vector2 _tempColliderSize;

		protected int _spikesCounter;

		/// <summary>
		/// On Start, grab our Animator, Brain and Movement references to configure Animations and Movements.
		/// </summary>
		protected void Start()
		{
			_brain = GetComponent<AIBrain>();
			_horMovement = GetComponent<BGCharacterHorizontalMovement>();
			_animator = GetComponent<Animator>();
			_controller = GetComponent<BGCorgiController>();
			_character = GetComponent<BGCharacter>();
			_collider = this.gameObject.GetComponent<BoxCollider2D>();
			_colliderOriginalSize = _collider.size;
			// This narrow size goes to ChangeState during the roll. An original size of (1.2, 0.8)
			// gives (0.1, 0.8).
			_tempColliderSize = new Vector2(0.1f, _colliderOriginalSize.y);
			_wasStarted = true;
			Reset();
		}

		//
		// Methods
		//

		/// <summary>
		/// Sets the Animator's TriggerParameter to the "Walk" state and applies all the corresponding parameters to move in a horizontal axis.
		/// Plays the corresponding sound with the SoundManager.
		/// </summary>
		public void SetPatrol()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			// change move speed
			_horMovement.MovementSpeedMultiplier = 1f;

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Walk");

			// Entering patrol ends any roll: the attack collider is switched off and the body
			// collider back on, unless the brain is waiting.
			InactivateRollAttackCollider();

			if ((WalkStopSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(WalkStopSfxName, gameObject);
			}
			if ((WalkSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(WalkSfxName, gameObject);
			}
			
		}

		/// <summary>
		/// Sets the Animator's TriggerParameter to the "Attack" state and stops all horizontal movement.
		/// Plays the corresponding sound with the SoundManager.
		/// </summary>
		public void SetCurl()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			// Each curl resets the mine counter, giving SpawnSpikeMine a fresh budget of
			// MaxSpikesToSpawn.
			_spikesCounter = 0;
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Attack");

			// stop moving
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			PersistentSingleton<SoundManager>.Instance.PlaySound(CurlSfxName, gameObject);

			// sounds
			if ((WalkStopSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(WalkStopSfxName, gameObject);
			}
		}

		public void SetUnCurl()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("AttackEnd");

			// stop moving
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			if ((WalkStopSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(WalkStopSfxName, gameObject);
			}

			PersistentSingleton<SoundManager>.Instance.PlaySound(HitSfxName, gameObject);
			PersistentSingleton<SoundManager>.Instance.PlaySound(UncurlSfxName, gameObject);
		}

		public void SetWait()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			Helpers.ResetParameters(_animator);
			// Unlike the other states, waiting leaves the horizontal move and speed untouched and
			// only changes the animation and sounds.
			_animator.SetTrigger("Idle");
			
			if ((WalkStopSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(WalkStopSfxName, gameObject);
			}

			PersistentSingleton<SoundManager>.Instance.PlaySound(UncurlSfxName, gameObject);
		}

		public void SetAttack()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			// change move speed
			_horMovement.MovementSpeedMultiplier = AttackRollSpeed;
			// Passes the narrowed size to BGCharacter.ChangeState before the collider swap.
			// InactivateRollAttackCollider later passes a zero Vector2.
			_character.ChangeState(_tempColliderSize);

			ActivateRollAttackCollider();

			// sounds
			if ((WalkStopSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(WalkStopSfxName, gameObject);
			}
		}

		public void ActivateRollAttackCollider()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			AttackCollider.SetActive(true);
			// This method and InactivateRollAttackCollider always set AttackCollider and the body
			// BoxCollider2D to opposite states.
			_collider.enabled = false;
		}

		public void InactivateRollAttackCollider()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
				return;

			_character.ChangeState(new Vector2());
			AttackCollider.SetActive(false);
			_collider.enabled = true;
		}

		protected void SpawnSpikeMine()
		{
			// There is no brain guard here. The counter only advances when BGSpawnSystem returned
			// an object, so a failed spawn does not use up the budget.
			if (_spikesCounter < MaxSpikesToSpawn)
			{
				GameObject spawnedObject = BGSpawnSystem.GetNextObject(SpikeMine, false);

				if (spawnedObject)
				{
					spawnedObject.transform.position = this.gameObject.transform.position;

					// The mine is scaled to face the beetle's direction and the whole SpawnOffset
					// vector is applied. With offset (0.5, 0.2, 0), facing right moves the mine by
					// (-0.5, -0.2) and facing left moves it by (+0.5, +0.2).
					if (_character.IsFacingRight)
					{
						spawnedObject.transform.localScale = Vector3.one;
                        spawnedObject.transform.position -= SpawnOffset;
					}
					else
					{
                        spawnedObject.transform.localScale = new Vector3(-1, 1, 1);
                        spawnedObject.transform.position += SpawnOffset;
                    }
					
					spawnedObject.gameObject.SetActive(true);
					_spikesCounter++;
				}
			}
		}

		/// <summary>
		/// Plays the idle after everlight collision.
		/// </summary>
		public void SetAfterEverlightCollision()
		{
			// Runs with no waiting guard. Zeroing TimeInThisState restarts the brain's timer for
			// the current state.
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Idle");

			// stop moving
			_horMovement.SetHorizontalMove(0f);
			_horMovement.MovementSpeedMultiplier = 1f;
			_horMovement.ResetHorizontalSpeed();

			//Restart state timer
			_brain.TimeInThisState = 0f;
			if ((WalkStopSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(WalkStopSfxName, gameObject);
			}
		}

		public void OnFreezeStart()
		{
			if ((WalkStopSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(WalkStopSfxName, gameObject);
			}
		}

		public void OnFreezeEnd()
		{
			// The walk cue resumes only if the brain's current state is named "Walk".
			if (_brain && _brain.CurrentState.StateName == "Walk" && (WalkSfxName != "") && (SoundManager.Instance != null))
			{
				SoundManager.Instance.PlaySound(WalkSfxName, gameObject);
			}
		}

		/// <summary>
		/// Gets called when the object respawns
		/// </summary>
		public void Reset()
		{
			if (_wasStarted)
			{
				// Respawn puts the beetle back into patrol, which also undoes a roll, then stops
				// every sound on this object.
				SetPatrol();
				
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
				// Re-enabling resumes patrol. OnDisable's Reset does the same and also stops
				// sounds.
				SetPatrol();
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
