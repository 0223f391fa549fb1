using UnityEngine;
using MoreMountains.Tools;
using DG.Tweening;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Walker with a melee strike. The damage collider is turned on only by ActivateAttackCollider,
	/// which also plays the attack sound. SetAttack leaves the collider as it is, while Idle,
	/// Patrol and Follow turn it off.
	/// </summary>
	public class AIShadowGloom : MonoBehaviour
	{
		public GameObject AttackDamageCollider;
		public float FollowSpeedMultiplier = 1.5f;
        [Header("Sounds")]
        public string AttackSfxName;
        public string IdleSfxName;
		public string FollowSfxName;

		// Component
		protected Animator _animator;
		protected AIBrain _brain;
		protected BGCharacterHorizontalMovement _horMovement;

		protected bool _isMoving = false;
		protected uint _loopSfxId;
		protected bool _wasStarted = false;
		
		#region SETUP		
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
        #endregion SETUP

        #region CALL BACKS

        #region NODE TREE CALL BACK
        // call from node tree
        public void SetIdle()
		{
			AttackDamageCollider.SetActive(false);

			Helpers.ResetParameters(_animator);			
			_animator.SetTrigger("Wait");

			_horMovement.SetHorizontalMove(0); // there can be inertia and we don't want that
			_horMovement.MovementSpeedMultiplier = 1.0f; // reset speed to normal, this might chage faster in other places
            _horMovement.ResetHorizontalSpeed(); // there can be inertia and we don't want that

			if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				_loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(IdleSfxName, _loopSfxId, this.gameObject);
			}
		}

		public void SetPatrol()
		{
            AttackDamageCollider.SetActive(false);

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");

            _horMovement.SetHorizontalMove(0); // there can be inertia and we don't want that
            _horMovement.MovementSpeedMultiplier = 1.0f; // reset speed to normal, this might chage faster in other places
            _horMovement.ResetHorizontalSpeed(); // there can be inertia and we don't want that

            if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                _loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(IdleSfxName, _loopSfxId, this.gameObject);
            }
        }
        
		public void SetFollow()
		{
			AttackDamageCollider.SetActive(false);

            Helpers.ResetParameters(_animator);
			_animator.SetTrigger("Follow");
            // Only Follow raises the multiplier. Idle, Patrol and Attack set it back to 1.
            _horMovement.MovementSpeedMultiplier = FollowSpeedMultiplier;
            
            if (FollowSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                _loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(FollowSfxName, _loopSfxId, this.gameObject);
            }
        }
        
		public void SetAttack()
		{
            _horMovement.SetHorizontalMove(0);
            _horMovement.MovementSpeedMultiplier = 1.0f;
            _horMovement.ResetHorizontalSpeed();

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Attack");
        }

		public void ActivateAttackCollider()
		{
			AttackDamageCollider.SetActive(true);
            PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, this.gameObject);
        }

		#endregion NODE TREE CALL BACK

		#region OTHER CALL BACK		
		protected void StartWait()
		{
			AttackDamageCollider.SetActive(false);
			SetIdle();

			// The brain is asked for Wait only after the collider is off and idle is set.
			_brain.TransitionToState("Wait");
		}
		#endregion  OTHER CALL BACK
		#endregion CALL BACKS

		// Reset is help on spawn
		// this is called when death and always when object is spawn
		public void Reset()
		{
			// SetIdle starts the idle loop, which is then stopped and its id cleared, so after a
			// reset the collider is off and no loop plays.
			if (_wasStarted)
			{
                SetIdle();
                AttackDamageCollider.SetActive(false);
				if (PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.StopLoopedSound(_loopSfxId);
					_loopSfxId = 0;
				}
            }
		}

		/// <summary>
		/// Re-enabling restarts idle and its looped sound, which the Reset on disable had stopped.
		/// </summary>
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
