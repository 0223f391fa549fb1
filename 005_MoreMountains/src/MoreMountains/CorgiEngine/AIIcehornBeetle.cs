/*
 * Drives animation, movement and sounds for a walking beetle whose attack raises a row of icicle
 * spikes. Start caches the brain, movement and animator, marks the beetle started and calls Reset,
 * which sets it patrolling and stops its sounds. SpawnIciclesAttack starts one coroutine per child
 * of IcicleSpikes. Each coroutine enables its child after a delay that grows with the child's
 * index, so the spikes appear one after another. These state methods have no everlight-collision
 * guard.
 */
using UnityEngine;
using System.Collections;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class AIIcehornBeetle : MonoBehaviour
    {
        [Header("Sounds")]
        public string WalkSfxName;
        public string WalkStopSfxName;
        public string AttackSfxName;
        public string IdleSfxName;

        public GameObject IcicleSpikes;
        /// <summary>
        /// Gap between successive spikes: with 0.5 and four children, the spikes appear at 0, 0.5,
        /// 1.0 and 1.5 seconds.
        /// </summary>
        public float _spikesSpawnDelay = 0.5f;

        // animation parameters //
        protected Animator _animator;
        protected AIBrain _brain;
        protected BGCharacterHorizontalMovement _horMovement;
        /// <summary>
        /// Checked by OnEnable, OnDisable and Reset, since Unity calls OnEnable before Start has
        /// cached the components.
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
            _horMovement.MovementSpeedMultiplier = 1f;
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
            }
            if (WalkSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkSfxName, gameObject);
            }
        }

        public void SetAttack()
        {
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Attack");
            // Attacking stops the beetle: the move input is zeroed, the speed multiplier goes back
            // to 1 and the current speed is reset.
            _horMovement.SetHorizontalMove(0);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();
            PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
            }
        }

        protected void SpawnIciclesAttack()
        {
            for (int i = 0; i < IcicleSpikes.transform.childCount; i++)
            {
                // The coroutines run on this component. Unity stops them if the GameObject is
                // deactivated, so spikes not yet shown by then stay hidden.
                StartCoroutine(EnableSpike(i));
            }
        }

        IEnumerator EnableSpike(int index)
        {
            yield return new WaitForSeconds(index * _spikesSpawnDelay);
            // Spikes are only switched on here; nothing in this class switches them off.
            IcicleSpikes.transform.GetChild(index).gameObject.SetActive(true);
        }

        public void ChangeAnimToIdle()
        {
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Idle");
        }

        public void SetWaitAfterAttack()
        {
            // Moves the brain into "WaitAfterAttack" itself before switching to the idle
            // animation.
            _brain.TransitionToState("WaitAfterAttack");
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Idle");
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
            _animator.SetTrigger("Idle");
            _horMovement.SetHorizontalMove(0);
            _horMovement.ResetHorizontalSpeed();
            // Restarts the brain's count of time spent in the current state.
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
            // The walking sound resumes after a freeze only when the brain's current state is
            // named "Walk".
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
                // Sounds are stopped after SetPatrol, including the walk sounds it has just
                // started.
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
