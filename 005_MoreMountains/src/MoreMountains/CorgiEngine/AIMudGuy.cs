/*
 * Drives an AI character's animator triggers, horizontal movement and sound effects as its state
 * changes. Awake caches sibling components, and Start sets a started flag and calls Reset. Later
 * OnEnable and OnDisable calls act only once that flag is set. SetIdle, SetPatrol, SetAttack and
 * StartWait all return early while the brain reports it is waiting after an Everlight collision.
 * SetAfterEverlightCollision skips that check and restarts the brain's state timer instead. Each
 * sound plays only when its name is non-empty and a SoundManager instance exists.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// This component handles the animation, movement and sounds of the AI.
    /// </summary>
    public class AIMudGuy : MonoBehaviour
    {
        /// <summary>
        /// Names handed to SoundManager.PlaySound for this object. An empty string skips that sound
        /// in every method that uses it.
        /// </summary>
        [Header("Sounds")]
        public string IdleSfxName;
        public string AttackSfxName;
        public string WalkStartSfxName;
        public string WalkStopSfxName;

        protected Animator _animator;
        protected AIBrain _brain;
        protected BGCharacterHorizontalMovement _horMovement;
        protected BGCharacterJump _characterJump;
        protected BGCharacter _character;
        protected BGCorgiController _controller;
        protected bool _isMoving;
        /// <summary>
        /// Set only in Start. Unity calls OnEnable before Start on first activation, so this flag
        /// keeps that first OnEnable from driving the animator. Start's call to Reset sets the
        /// initial state instead.
        /// </summary>
        protected bool _wasStarted = false;

        /// <summary>
        /// On Awake(), grabs components
        /// </summary>
        protected void Awake()
        {
            // All later methods dereference these cached references, so they must run after Awake.
            _animator = GetComponent<Animator>();
            _brain = GetComponent<AIBrain>();
            _horMovement = GetComponent<BGCharacterHorizontalMovement>();
            _characterJump = GetComponent<BGCharacterJump>();
            _character = GetComponent<BGCharacter>();
            _controller = GetComponent<BGCorgiController>();
        }

        protected void Start()
        {
            _wasStarted = true;
            Reset();
        }

        /// <summary>
        /// Plays the wait animation and stops the movement
        /// </summary>
        public void SetIdle()
        {
            // While the brain is in its post-Everlight wait, this returns before any trigger,
            // movement or sound change. That leaves the wait pose set by
            // SetAfterEverlightCollision untouched.
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("Wait");
            // Zeroes the horizontal input and restores the speed multiplier to 1. Without this, a
            // speed set by another state would carry over.
            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            // Idle sound
            if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);

            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        /// <summary>
        /// Plays the walk animation and resets the movement
        /// </summary>
        public void SetPatrol()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;
            
            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("Walk");
            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            // walk start sounds
            if (WalkStartSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStartSfxName, gameObject);
        }

        /// <summary>
        /// Stops the movement and plays the attack animation
        /// </summary>
        public void SetAttack()
        {
            // Uses the same guard as SetIdle. Here movement is stopped before the animator
            // parameters are reset and the Attack trigger is set.
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;
            
            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();
            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("Attack");

            // attack sound
            if (AttackSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);

            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        /// <summary>
        /// Combines SetIdle with a brain transition to the Wait state. The early return here also
        /// prevents the transition, which SetIdle's own guard alone would not stop.
        /// </summary>
        protected void StartWait()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;
                
            SetIdle();
            _brain.TransitionToState("Wait");
        }

        /// <summary>
        /// Has no Everlight guard, so it always applies. It sets the Wait trigger and halts
        /// movement like SetIdle, but plays no sound. Setting TimeInThisState to 0 restarts the
        /// timer of whatever state the brain is in.
        /// </summary>
        public void SetAfterEverlightCollision()
        {
            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("Wait");

            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            _brain.TimeInThisState = 0f;
        }

        // OnFreeze action
        public void OnFreezeStart()
        {
            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        // OnFreezeEnd action
        public void OnFreezeEnd()
        {
            // The walk-start sound is replayed only when the brain's current state is named
            // "Patrol". Thawing in any other state stays silent.
            if (_brain && _brain.CurrentState.StateName == "Patrol")
            {
                // walk start sound
                if (WalkStartSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                    PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStartSfxName, gameObject);
            }
        }

        /// <summary>
        /// Public, and also reached from Start and OnDisable. Before Start has run it does nothing.
        /// After that it returns the AI to idle through SetIdle, then asks the SoundManager, if
        /// present, to stop every sound on this object.
        /// </summary>
        public void Reset()
        {
            if (_wasStarted)
            {
                SetIdle();

                if(PersistentSingleton<SoundManager>.Instance != null)
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
            }
        }

        /// <summary>
        /// On enable, initializes the animator's initial state
        /// </summary>
        protected void OnEnable()
        {
            // Each re-enable after the first start puts the AI back into its idle pose.
            if (_wasStarted)
                SetIdle();
        }

        /// <summary>
        /// On disable, resets the AI and stops its sounds
        /// </summary>
        protected void OnDisable()
        {
            if (_wasStarted)
                Reset();
        }
    }
}
