/*
 * Drives the animator, horizontal movement and sounds of a walking enemy for each state it is put
 * in. Start caches the brain, movement and animator, marks the component as started and calls
 * Reset, which switches to walking and then stops every sound on the object. SetPatrol and SetWait
 * do nothing while the brain reports it is waiting after an everlight collision.
 * SetAfterEverlightCollision always applies and restarts the brain's state timer. Each sound plays
 * only when its name is non-empty and a SoundManager instance exists.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// This class handles animation for Hermit Crab
    /// </summary>
    public class AIHermitCrabChild : MonoBehaviour
    {
        [Header("Sounds")]
        public string WalkSfxName;
        public string WalkStopSfxName;

        // animation parameters //
        protected Animator _animator;
        protected AIBrain _brain;
        protected BGCharacterHorizontalMovement _horMovement;
        /// <summary>
        /// Set at the end of Start. OnEnable, OnDisable and Reset check it because Unity calls
        /// OnEnable before Start, while the cached references are still null.
        /// </summary>
        protected bool _wasStarted = false;

        protected void Start()
        {
            _brain = GetComponent<AIBrain>();
            _horMovement = GetComponent<BGCharacterHorizontalMovement>();
            _animator = GetComponent<Animator>();
            _wasStarted = true;
            Reset();
        }

        public void SetPatrol()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            // The stop sound is played before the walk sound each time the crab starts walking.
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
            }
            if (WalkSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkSfxName, gameObject);
            }
        }

        public void SetWait()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            // Waiting clears the move input, returns the speed multiplier to 1 and resets the
            // current horizontal speed, so the crab halts on the spot.
            _horMovement.SetHorizontalMove(0);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
            }
        }

        public void SetAfterEverlightCollision()
        {
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            _horMovement.SetHorizontalMove(0);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();
            _brain.TimeInThisState = 0;
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
            }
        }

        public void OnFreezeStart()
        {
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
            }
        }

        public void OnFreezeEnd()
        {
            // The walking sound resumes after a freeze only if the brain's current state is named
            // "Walk"; without a brain nothing plays.
            if (_brain && _brain.CurrentState.StateName == "Walk" && WalkSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkSfxName, gameObject);
            }
        }

        public void Reset()
        {
            if (_wasStarted)
            {
                SetPatrol();
                // Sounds are stopped after SetPatrol has run, so the walk sounds it just started
                // are stopped as well.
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
