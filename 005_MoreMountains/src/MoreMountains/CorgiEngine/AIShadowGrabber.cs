/*
 * Drives a grabbing enemy's presentation and colliders for each behaviour state. Each public Set*
 * method does the same steps for one state: it sets the attack damage object and walk collider,
 * resets the animator and fires one trigger, adjusts horizontal movement, and (except attack)
 * starts a looped sound. Components are cached in Awake. Start sets _wasStarted and then calls
 * Reset, and OnEnable/OnDisable do nothing until Start has run. The looped sound id lives in
 * _loopSfxId, which every state reuses and Reset stops and clears.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A pre-made AI action to handle shadow grabber.
    /// </summary>
    public class AIShadowGrabber : MonoBehaviour
    {
        /// <summary>
        /// Every Set* method deactivates this object and only ActivateAttackCollider turns it on,
        /// so damage exists only from that call until the next state change.
        /// </summary>
        public GameObject AttackDamageCollider;

        [Header("Sounds")]
        public string AttackSfxName;
        public string IdleSfxName;
        public string FollowSfxName;

        /// <summary>
        /// Used only by SetFollow; every other state sets MovementSpeedMultiplier back to 1, so
        /// with 1.5 the follow speed is 1.5 times the other states' multiplier.
        /// </summary>
        public float FollowSpeedMultiplier = 1.5f;

        protected Animator _animator;
        protected BoxCollider2D _walkCollider;
        protected AIBrain _brain;
        protected BGCharacterHorizontalMovement _horMovement;

        protected bool _isMoving;
        /// <summary>
        /// Id of the one looped sound; each PlayLoopedSound call passes the previous id and stores
        /// the returned one, and Reset sets it to 0 after stopping it.
        /// </summary>
        protected uint _loopSfxId;
        /// <summary>
        /// Stays false until Start, so an OnEnable that happens before Start leaves the first setup
        /// to Start's Reset.
        /// </summary>
        protected bool _wasStarted;

        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _brain = GetComponent<AIBrain>();
            _horMovement = GetComponent<BGCharacterHorizontalMovement>();
            _walkCollider = GetComponent<BoxCollider2D>();
        }

        protected void Start()
        {
            _wasStarted = true;
            Reset();
        }

        public void SetIdle()
        {
            AttackDamageCollider.SetActive(false);
            // The walk collider is enabled only in idle and patrol; hide, show, follow and attack
            // disable it.
            _walkCollider.enabled = true;

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            // Idle, hide, show and patrol all loop IdleSfxName. With an empty name no call is made
            // and any loop already running keeps playing.
            if (IdleSfxName != "" && SoundManager.Instance != null)
            {
                _loopSfxId = SoundManager.Instance.PlayLoopedSound(IdleSfxName, _loopSfxId, gameObject);
            }
        }

        public void SetHide()
        {
            AttackDamageCollider.SetActive(false);
            _walkCollider.enabled = false;

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Hide");
            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            if (IdleSfxName != "" && SoundManager.Instance != null)
            {
                _loopSfxId = SoundManager.Instance.PlayLoopedSound(IdleSfxName, _loopSfxId, gameObject);
            }
        }

        public void SetShow()
        {
            AttackDamageCollider.SetActive(false);
            _walkCollider.enabled = false;

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Show");
            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            if (IdleSfxName != "" && SoundManager.Instance != null)
            {
                _loopSfxId = SoundManager.Instance.PlayLoopedSound(IdleSfxName, _loopSfxId, gameObject);
            }
        }

        public void SetPatrol()
        {
            AttackDamageCollider.SetActive(false);
            _walkCollider.enabled = true;

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            if (IdleSfxName != "" && SoundManager.Instance != null)
            {
                _loopSfxId = SoundManager.Instance.PlayLoopedSound(IdleSfxName, _loopSfxId, gameObject);
            }
        }
        
        public void SetFollow()
        {
            AttackDamageCollider.SetActive(false);
            _walkCollider.enabled = false;

            // Unlike the other states, follow does not zero the horizontal move; it only changes
            // the speed multiplier, so current movement goes on at the scaled speed.
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Follow");
            _horMovement.MovementSpeedMultiplier = FollowSpeedMultiplier;

            if (FollowSfxName != "" && SoundManager.Instance != null)
            {
                _loopSfxId = SoundManager.Instance.PlayLoopedSound(FollowSfxName, _loopSfxId, gameObject);
            }
        }
        
        /// <summary>
        /// Attack stops movement and fires the trigger, but the damage object and attack sound are
        /// left to ActivateAttackCollider.
        /// </summary>
        public void SetAttack()
        {
            _walkCollider.enabled = false;
            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Attack");
        }

        public void ActivateAttackCollider()
        {
            AttackDamageCollider.SetActive(true);
            SoundManager.Instance.PlaySound(AttackSfxName, gameObject);
        }

        public void HoldPlayer()
        {
            // Acts only on the first player in LevelManager.Players, switching its condition to
            // ControlledMovement and its movement state to Catched.
            LevelManager.Instance.Players[0].GetComponent<BGCharacter>().ConditionState.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
            LevelManager.Instance.Players[0].GetComponent<BGCharacter>().MovementState.ChangeState(CharacterStates.MovementStates.Catched);
        }

        protected void StartHoldPlayerIfPossible()
        {
        }

        /// <summary>
        /// SetIdle starts the idle loop and the loop is then stopped, so after Reset the grabber
        /// shows the idle animation with no looped sound.
        /// </summary>
        public void Reset()
        {
            if (_wasStarted)
            {
                SetIdle();

                AttackDamageCollider.SetActive(false);
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.StopLoopedSound(_loopSfxId);
                    _loopSfxId = 0;
                }
            }
        }

        /// <summary>
        /// Re-enabling restarts idle, including its loop, which OnDisable's Reset had stopped.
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
