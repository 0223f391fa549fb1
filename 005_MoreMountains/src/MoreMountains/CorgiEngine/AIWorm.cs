/*
 * Drives a worm enemy between walking and a curled defence, using animator triggers and the
 * horizontal movement component. Curling stops horizontal movement and plays the curl sound.
 * _isCurled makes SetCurl's transition and setup run once per curl, while each call still restarts
 * the brain's time in state. Components are fetched in Start, so the _wasStarted checks also keep
 * OnEnable and OnDisable from using them before Start.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Serialization;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// This class controls the worm enemy behavior (persue player, curl and end curl)
    /// </summary>
    public class AIWorm : MonoBehaviour
    {
        [Header("Sounds")]
        public string CurlSfxName;
        public string UncurlSfxName;
        protected Animator _animator;
        protected AIBrain _brain;
        protected BGCharacterHorizontalMovement _horMovement;

        protected bool _wasStarted;
        /// <summary>
        /// True from a curl, or from an everlight collision, until SetPatrol, SetUnCurl or Reset
        /// clears it.
        /// </summary>
        protected bool _isCurled;

        protected void Start()
        {
            _brain = GetComponent<AIBrain>();
            _horMovement = GetComponent<BGCharacterHorizontalMovement>();
            _animator = GetComponent<Animator>();
            _wasStarted = true;

            Reset();
        }

        /// <summary>
        /// Walking state: sets the "Walk" trigger and clears the curled flag.
        /// </summary>
        public void SetPatrol()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            _isCurled = false;
        }

        public void SetCurl()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            // Only the first call of a curl changes the brain state, stops movement and plays the
            // sound. Later calls just restart the state timer below.
            if (!_isCurled)
            {
                _brain.TransitionToState("Curl");
                Helpers.ResetParameters(_animator);
                _animator.SetTrigger("Defense");
                // Zeroes the move input, restores a multiplier of 1 and resets the current
                // horizontal speed, so the worm halts in place.
                _horMovement.SetHorizontalMove(0);
                _horMovement.MovementSpeedMultiplier = 1;
                _horMovement.ResetHorizontalSpeed();

                _isCurled = true;
                
                PersistentSingleton<SoundManager>.Instance.PlaySound(CurlSfxName, gameObject);
            }

            _brain.TimeInThisState = 0;
        }

        /// <summary>
        /// Plays the end-of-curl animation and sound on every call, whether or not the worm is
        /// curled.
        /// </summary>
        public void SetUnCurl()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;
            
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("DefenseEnd");
            _isCurled = false;
            
            PersistentSingleton<SoundManager>.Instance.PlaySound(UncurlSfxName, gameObject);
        }

        /// <summary>
        /// Has no wait guard. It shows the curled pose and halts movement, and leaves the brain
        /// state unchanged.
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

        /// <summary>
        /// Clears the curled flag. After Start it also returns the worm to walking.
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
