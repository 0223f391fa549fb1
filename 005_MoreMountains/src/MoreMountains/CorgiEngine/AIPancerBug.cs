using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// This component handles the animation, movement and sounds of the AI.
    /// </summary>
    public class AIPancerBug1 : AIWorm2
    {
    }

    /// <summary>
    /// This component handles the animation, movement and sounds of the AI.
    /// </summary>
    public class AIPancerBug3 : MonoBehaviour
    {
        /// <summary>
        /// Speed multiplier used only for the dash in SetAttack. A value of 1 keeps walking speed;
        /// 2.5 makes the roll two and a half times as fast.
        /// </summary>
        public float AttackRollSpeed = 1f;

        [Header("Sounds")]
        public string IdleSfxName;
        public string WalkSfxName;
        public string WalkStopSfxName;
        public string AttackChargeSfxName;
        public string AttackDashSfxName;
        public string AttackHitSfxName;

        protected Animator _animator;
        protected AIBrain _brain;
        protected BGCharacterHorizontalMovement _horMovement;
        protected bool _wasStarted = false;
        /// <summary>
        /// True from SetPrepareAttack until SetAfterAttack, SetPatrol or Reset. SetHit reads it to
        /// choose the next state.
        /// </summary>
        protected bool _isAttacking;

        /// <summary>
        /// Components are fetched here rather than in Awake, so they stay null until Start. The
        /// _wasStarted checks keep OnEnable and OnDisable from using them earlier.
        /// </summary>
        protected void Start()
        {
            _brain = GetComponent<AIBrain>();
            _horMovement = GetComponent<BGCharacterHorizontalMovement>();
            _animator = GetComponent<Animator>();
            _wasStarted = true;

            Reset();
        }

        /// <summary>
        /// Plays the walk animation at normal speed
        /// </summary>
        public void SetPatrol()
        {
            _horMovement.MovementSpeedMultiplier = 1f;
            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("Walk");
            _isAttacking = false;

            // walk sound
            if (WalkSfxName != "")
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkSfxName, gameObject);
        }

        /// <summary>
        /// A hit during an attack only sends the brain to AttackEnd. Otherwise the bug stops, plays
        /// Hit and goes to WaitBeforeAttack. Both paths play the hit and walk-stop sounds.
        /// </summary>
        public void SetHit()
        {
            if(_isAttacking)
            {
                _brain.TransitionToState("AttackEnd");
            }
            else
            {
                _brain.TransitionToState("WaitBeforeAttack");
                _horMovement.SetHorizontalMove(0f);
                _horMovement.MovementSpeedMultiplier = 1f;
                _horMovement.ResetHorizontalSpeed();
                Helpers.ResetParameters (_animator);
                _animator.SetTrigger("Hit");
            }

            // Hit sound
            if (AttackHitSfxName != "")
                PersistentSingleton<SoundManager>.Instance.PlaySound(AttackHitSfxName, gameObject);

            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        /// <summary>
        /// Called by the AI action attack
        /// </summary>
        public void SetPrepareAttack()
        {
            // Set before anything else, so a hit during the charge-up already counts as an attack
            // in SetHit.
            _isAttacking = true;
            Helpers.ResetParameters (_animator);

            _animator.SetTrigger("Attack");

            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            // attack charge sound
            if (AttackChargeSfxName != "")
                PersistentSingleton<SoundManager>.Instance.PlaySound(AttackChargeSfxName, gameObject);

            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        /// <summary>
        /// Called by the AIDecisionPancerReadyToAttack
        /// </summary>
        public void SetChangeToAttack()
        {
            _brain.TransitionToState("Attack");
        }

        /// <summary>
        /// Called by the AI action attack
        /// </summary>
        public void SetAttack()
        {
            // Only the multiplier changes. The animation and input set by SetPrepareAttack are
            // kept, and _isAttacking stays true.
            _horMovement.MovementSpeedMultiplier = AttackRollSpeed;

            // attack dash sound
            if(AttackDashSfxName != "")
                PersistentSingleton<SoundManager>.Instance.PlaySound(AttackDashSfxName, gameObject);

            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        /// <summary>
        /// Called by the AI action attack
        /// </summary>
        public void SetAfterAttack()
        {
            _isAttacking = false;
            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("AttackEnd");

            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            // Idle sound
            if (IdleSfxName != "")
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);
            
			// Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }
        

        /// <summary>
        /// Changes the animation only. Movement, sound and AI state are left as they are.
        /// </summary>
        public void ChangeAnimToIdle()
        {
            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("Idle");
        }

        /// <summary>
        /// Called by the AI action attack
        /// </summary>
        public void SetWaitAfterAttack()
        {
            // _isAttacking is not cleared here.
            _brain.TransitionToState("WaitAfterAttack");
            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("Idle");

            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();
        }

        public void SetAfterEverlightCollision()
        {
            Helpers.ResetParameters (_animator);

            _animator.SetTrigger("Wait");

            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            _brain.TimeInThisState = 0f;

            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        // freezer temporarily action
        public void OnFreezeStart()
        {
            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        // freezer temporarily action
        public void OnFreezeEnd()
        {
            // The check is for a state named "Walk", and the walk sound resumes only in that
            // state.
            if (_brain && _brain.CurrentState.StateName == "Walk")
            {
                // walk sound
                if (WalkSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                    PersistentSingleton<SoundManager>.Instance.PlaySound(WalkSfxName, gameObject);
            }
        }

        public void Reset()
        {
            if (_wasStarted)
            {
                // SetPatrol plays the walk sound, and the stop below cuts it off along with every
                // other sound on the object.
                SetPatrol();

                if(PersistentSingleton<SoundManager>.Instance != null)
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
            }
            // Cleared outside the guard, so the flag is also false after a Reset made before
            // Start.
            _isAttacking = false;
        }

        /// <summary>
        /// On enable, initializes the animator's initial state
        /// </summary>
        protected void OnEnable()
        {
            // Re-enabling restarts patrol here, not idle.
            if(_wasStarted)
                SetPatrol();
        }

        /// <summary>
        /// On disable, resets the AI and stops its sounds
        /// </summary>
        protected void OnDisable()
        {
            if(_wasStarted)
                Reset();
        }
    }
}
