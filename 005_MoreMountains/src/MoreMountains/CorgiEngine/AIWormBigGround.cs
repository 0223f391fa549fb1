/*
 * Runs a ground worm that waits, shows a player-nearby indicator and attacks. It does this by
 * toggling an attack damage collider and two indicator objects along with animator triggers and
 * sounds. Awake caches the components, and Start marks the object started and calls Reset, which
 * hides everything, enters Wait and stops all sounds on the object. The public setters return
 * early while the brain reports IsWaitingAfterEverlightCollision. SetAttackColliderSize,
 * SetAfterEverlightCollision and Reset do not check this, though Reset's call to SetWait does.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine 
{
	public class AIWormBigGround : MonoBehaviour
	{
		public GameObject AttackDamageCollider;
		public GameObject IndicatorWait;
		public GameObject IndicatorPlayerNearby;
		/// <summary>
		/// Holds one height per attack frame for SetAttackColliderSize: 17 entries, so frameIndex
		/// must be from 0 to 16.
		/// </summary>
		public float[] AttackColliderSize = new float[] { 0.36f, 0.6f, 0.72f, 0.4f, 0.96f, 0.6f, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.6f, 0.1f, 0.2f, 0.3f, 0.4f, 0.5f };

		[Header("Sounds")]
		public string PlayerNearbySfxName;
		public string PlayerNearbyStopSfxName;
		public string AttackSfxName;

		protected BGCharacter _character;
		protected Animator _animator;
		protected AIBrain _brain;
		protected bool _wasStarted = false;
		protected Collider2D _collider;

		protected void Awake()
		{
			_character = GetComponent<BGCharacter>();
			_animator = GetComponent<Animator>();
			_brain = GetComponent<AIBrain>();
			_collider = GetComponent<Collider2D>();
		}

		protected void Start()
		{
			_wasStarted = true;
			Reset();
		}

		public void SetWait()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// In Wait the damage collider is hidden and only IndicatorWait is shown.
			AttackDamageCollider.SetActive(false);
			IndicatorWait.SetActive(true);
			IndicatorPlayerNearby.SetActive(false);
			// Clears both triggers first, so a trigger set earlier and not yet consumed cannot
			// fire after this one.
			SetAnimationsTriggersOff();
			_animator.SetTrigger("Wait");
			_brain.TransitionToState("Wait");
			if (PlayerNearbyStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PlayerNearbyStopSfxName, gameObject);
			}
		}

		public void SetPatrol()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// Patrol only hides the damage collider and plays the stop cue; it leaves the
			// indicators, animator and brain state as they were.
			AttackDamageCollider.SetActive(false);
			if (PlayerNearbyStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PlayerNearbyStopSfxName, gameObject);
			}
		}

		public void SetPlayerNearby()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			IndicatorWait.SetActive(false);
			IndicatorPlayerNearby.SetActive(true);
			if (PlayerNearbySfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PlayerNearbySfxName, gameObject);
			}
		}

		public void SetAttack()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			IndicatorWait.SetActive(false);
			IndicatorPlayerNearby.SetActive(true);
			SetAnimationsTriggersOff();
			_animator.SetTrigger("Attack");
			if (PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);
			}
			// The nearby cue's stop sound is played right after the attack cue.
			if (PlayerNearbyStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PlayerNearbyStopSfxName, gameObject);
			}
		}

		protected void SetAnimationsTriggersOff()
		{
			_animator.ResetTrigger("Wait");
			_animator.ResetTrigger("Attack");
		}

		public void ActivateAttackCollider()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// The collider is switched on only here; SetWait, SetPatrol and Reset switch it off
			// again.
			AttackDamageCollider.SetActive(true);
		}

		public void SetAttackColliderSize(int frameIndex)
		{
			Vector2 size = AttackDamageCollider.GetComponent<BoxCollider2D>().size;
			Vector2 offset = AttackDamageCollider.GetComponent<BoxCollider2D>().offset;
			// Height comes from the table and the offset is half of it, so the box keeps its lower
			// edge at local y 0 and grows upward. For example, frame 4 gives height 0.96 and
			// offset 0.48, while the width and x offset stay unchanged.
			size.y = AttackColliderSize[frameIndex];
			offset.y = AttackColliderSize[frameIndex] * 0.5f;
			AttackDamageCollider.GetComponent<BoxCollider2D>().size = size;
			AttackDamageCollider.GetComponent<BoxCollider2D>().offset = offset;
		}

		public void SetAfterEverlightCollision()
		{
			Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Wait");
			// Restarts the brain's timer for its current state without moving the brain to another
			// state.
			_brain.TimeInThisState = 0f;
			if (PlayerNearbyStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(PlayerNearbyStopSfxName, gameObject);
			}
		}

		public void Reset()
		{
			if (_wasStarted)
			{
				// Hides everything directly first, because SetWait below returns early during an
				// Everlight wait and would leave these objects shown.
				AttackDamageCollider.SetActive(false);
				IndicatorWait.SetActive(false);
				IndicatorPlayerNearby.SetActive(false);
				if (_wasStarted)
				{
					SetWait();
					if (PersistentSingleton<SoundManager>.Instance != null)
					{
						PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
					}
				}
			}
		}

		/// <summary>
		/// When enabled again, we go back to waiting
		/// </summary>
		protected void OnEnable()
		{
			if (_wasStarted)
			{
				// Re-entering Wait shows IndicatorWait again, which Reset hid on disable.
				SetWait();
			}
		}

		/// <summary>
		/// When disabled, we reset our state and stop our sounds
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
