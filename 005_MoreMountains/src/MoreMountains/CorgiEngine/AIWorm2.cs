/*
 * Drives a second worm enemy that walks, curls into a defence, uncurls and waits, using animator
 * triggers and the horizontal movement component. It adds a rolling attack that swaps the normal
 * spike collider for a curl spike collider and disables the body's BoxCollider2D. SetPatrol always
 * swaps those colliders back. As in the first worm, _isCurled makes curl setup run once per curl,
 * and the _wasStarted checks keep the enable hooks from running before Start fetches the
 * components.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Serialization;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// This class controls the worm 2 enemy behavior (persue player, curl and end curl)
    /// </summary>
    public class AIWorm2 : MonoBehaviour
    {
        public GameObject SpikesCollider;
        public GameObject CurlSpikesCollider;
        /// <summary>
        /// Brain state entered when a curl starts. It can be set per instance, with "Curl" as the
        /// default.
        /// </summary>
        public string DefenseStartStateName = "Curl";
        protected Animator _animator;
        protected AIBrain _brain;
        protected BGCharacterHorizontalMovement _horMovement;

        protected bool _wasStarted;
	    protected BGCorgiController _controller;
        protected BoxCollider2D _collider;
        protected Vector2 _colliderOriginalSize;
        protected Vector2 _tempColliderSize;
        protected bool _isCurled;

        protected void Start()
        {
            _brain = GetComponent<AIBrain>();
            _horMovement = GetComponent<BGCharacterHorizontalMovement>();
            _animator = GetComponent<Animator>();
            _controller = GetComponent<BGCorgiController>();
            _collider = GetComponent<BoxCollider2D>();
            // Stores the collider's starting size and a size 0.1 wide with the same height. For
            // example, a 1×2 collider gives 0.1×2.
            _colliderOriginalSize = _collider.size;
            _tempColliderSize = new Vector2(0.1f, _colliderOriginalSize.y);
            _wasStarted = true;

            Reset();
        }

        /// <summary>
        /// Restores a speed multiplier of 1 and the "Walk" trigger, then turns off the roll-attack
        /// colliders.
        /// </summary>
        public void SetPatrol()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            _horMovement.MovementSpeedMultiplier = 1;
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            _isCurled = false;
            InactivateRollAttackCollider();
        }

        public void SetCurl()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            // Transition and movement stop happen once per curl. The state timer is still zeroed
            // on every call.
            if (!_isCurled)
            {
                _brain.TransitionToState(DefenseStartStateName);
                Helpers.ResetParameters(_animator);
                _animator.SetTrigger("Defense");
                _horMovement.SetHorizontalMove(0);
                _horMovement.MovementSpeedMultiplier = 1;
                _horMovement.ResetHorizontalSpeed();

                _isCurled = true;
            }

            _brain.TimeInThisState = 0;
        }

        public void SetUnCurl()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;
            
            // Unlike the first worm, uncurling acts only while curled, and it also halts
            // horizontal movement.
            if (_isCurled)
            {
                Helpers.ResetParameters(_animator);
                _animator.SetTrigger("DefenseEnd");
                _horMovement.SetHorizontalMove(0);
                _horMovement.MovementSpeedMultiplier = 1;
                _horMovement.ResetHorizontalSpeed();
                _isCurled = false;
            }
        }
        
        /// <summary>
        /// Moves the brain to "Wait" and shows the "Idle" animation. There is no flag or collider
        /// change.
        /// </summary>
        public void SetWait()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            _brain.TransitionToState("Wait");
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Idle");
        }

        /// <summary>
        /// Has no wait guard. It shows the curled pose, halts movement and restarts the brain's
        /// state timer without changing the state.
        /// </summary>
        public void SetAfterEverlightCollision()
        {
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Defense");
            _horMovement.SetHorizontalMove(0);
            _horMovement.MovementSpeedMultiplier = 1;
            _horMovement.ResetHorizontalSpeed();
            _isCurled = true;
            _brain.TimeInThisState = 0;
        }

        public void ActivateRollAttackCollider()
        {
            // The activeSelf check makes repeated calls harmless. The curl spikes turn on while
            // the normal spikes and the body collider turn off.
            if (!CurlSpikesCollider.activeSelf)
            {
                CurlSpikesCollider.SetActive(true);
                SpikesCollider.SetActive(false);
                _collider.enabled = false;
            }
        }
        
        public void InactivateRollAttackCollider()
        {
            // Reverses ActivateRollAttackCollider, and only when the curl spikes are active.
            if (CurlSpikesCollider.activeSelf)
            {
                CurlSpikesCollider.SetActive(false);
                SpikesCollider.SetActive(true);
                _collider.enabled = true;
            }
        }
        
        /// <summary>
        /// Clears the curled flag. After Start it returns to walking, which also restores the
        /// normal colliders.
        /// </summary>
        public void Reset()
        {
            _isCurled = false;
            
            if(_wasStarted)
                SetPatrol();
        }
        
        protected void OnEnable()
        {
            if(_wasStarted)
                SetPatrol();
        }

        /// <summary>
        /// Resets the worm and stops every sound on this GameObject, only after Start.
        /// </summary>
        protected void OnDisable()
        {
            if(_wasStarted)
            { 
                Reset();
                
                if (PersistentSingleton<SoundManager>.Instance != null)
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
            }
        }
    }
}
