/*
 * Controls a flying enemy's colliders, animator triggers, fly speed, sounds and spline paths as
 * its AI moves between idle, patrol, follow, attack, wait and after-stomp states. Awake caches the
 * animator, fly ability, brain and follow-decision components. Start marks the hornet started and
 * calls Reset, which places it at the first point of SplinePath and sets it idle. The state
 * methods, apart from SetAfterEverlightCollision, return early while the brain waits after an
 * everlight collision. The follow flag with _posBeforeFollow records where a chase began for
 * SetBackToPatrol, and _isInAfterStomp links StartAfterStomp to SetAfterStomp.
 */
using MoreMountains.Tools;
using UnityEngine;
using Pixelplacement;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// This class handles animation for Hornet
    /// </summary>
    public class AIHornet : MonoBehaviour
    {
        /// <summary>
        /// Enabled only by ActivateAttackCollider and disabled by StartWait, SetWait and
        /// SetAfterEverlightCollision, so damage is dealt from the attack until the next wait.
        /// </summary>
        public GameObject AttackDamageCollider;
        /// <summary>
        /// Moved back to the position recorded when following began, each time SetBackToPatrol
        /// runs.
        /// </summary>
        public GameObject TargetPoint;
        public Spline SplinePath;
        /// <summary>
        /// Active only from SetAfterStomp until a method such as SetIdle, SetPatrol,
        /// SetPatrolAggressive or SetFollow switches it off again. Its first follower is rewound on
        /// each StartAfterStomp.
        /// </summary>
        public Spline SplinePathAfterStomp;

        /// <summary>
        /// Base speed, applied by SetIdle, SetPatrol, SetBackToPatrol and
        /// SetAfterEverlightCollision.
        /// </summary>
        public float FlySpeedMultiplier = 1f;
        public float FlySpeedAggressiveMultiplier = 1f;
        public float FollowSpeedMultiplier = 1.75f;
        public float AfterStompSpeedMultiplier = 1.75f;
        /// <summary>
        /// Switched off by StartAfterStomp so the hornet cannot be stomped again during the
        /// after-stomp phase. Most other state methods and Reset turn it back on.
        /// </summary>
        public GameObject StompCollider;

        [Header("Sounds")]
        public string IdleSfxName;
        public string FlyPassiveStartSfxName;
        public string FlyPassiveStopSfxName;
        public string FlyAgressiveStartSfxName;
        public string FlyAgressiveStopSfxName;
        public string AttackSfxName;

        // animation parameters //
        protected Animator _animator;
        protected CharacterFly _fly;
        protected AIBrain _brain;
        protected bool _wasStarted = false;
        /// <summary>
        /// Recorded only by the first SetFollow of a chase, and stays Vector3.zero until SetFollow
        /// has run once.
        /// </summary>
        protected Vector3 _posBeforeFollow;
        /// <summary>
        /// True from StartAfterStomp until SetAfterStomp, SetBackToPatrol or Reset clears it.
        /// </summary>
        protected bool _isInAfterStomp;
        protected AIDecisionAIIsFollowing _isFollowing;

        /// <summary>
        /// Components are cached here rather than in Start so that Reset, which Start calls, can
        /// already use them.
        /// </summary>
        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _fly = GetComponent<CharacterFly>();
            _brain = GetComponent<AIBrain>();
            _isFollowing = GetComponent<AIDecisionAIIsFollowing>();
        }

        protected void Start()
        {
            _wasStarted = true;
            Reset();
        }

        public void SetIdle()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;
            StompCollider.SetActive(true);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            _fly.MovementSpeedMultiplier = FlySpeedMultiplier;

            if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);
            }

            if (FlyPassiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyPassiveStopSfxName, gameObject);
            }

            if (FlyAgressiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyAgressiveStopSfxName, gameObject);
            }

            // Idle keeps the hornet on its main path with the after-stomp path off.
            SplinePath.SetActive(true);
            SplinePathAfterStomp.SetActive(false);
        }

        public void SetPatrol()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;

            StompCollider.SetActive(true);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            _fly.MovementSpeedMultiplier = FlySpeedMultiplier;
            if (FlyPassiveStartSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyPassiveStartSfxName, gameObject);
            }
            if (FlyAgressiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyAgressiveStopSfxName, gameObject);
            }
            // Clearing the follow flag lets the next SetFollow record a fresh starting position.
            _isFollowing.IsFollowing = false;
            SplinePath.SetActive(true);
            SplinePathAfterStomp.SetActive(false);
        }

        public void SetPatrolAggressive()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;

            // Aggressive patrol leaves the animator untouched. It only raises the speed, swaps the
            // sounds and resets the paths.
            StompCollider.SetActive(true);
            _fly.MovementSpeedMultiplier = FlySpeedAggressiveMultiplier;
            if (FlyAgressiveStartSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyAgressiveStartSfxName, gameObject);
            }
            if (FlyPassiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyPassiveStopSfxName, gameObject);
            }
            _isFollowing.IsFollowing = false;
            SplinePath.SetActive(true);
            SplinePathAfterStomp.SetActive(false);
        }

        public void SetFollow()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;

            StompCollider.SetActive(true);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Follow");
            _fly.MovementSpeedMultiplier = FollowSpeedMultiplier;
            if (FlyAgressiveStartSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyAgressiveStartSfxName, gameObject);
            }
            if (FlyPassiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyPassiveStopSfxName, gameObject);
            }
            // Example: a first SetFollow at (2, 3) records (2, 3). A second call at (5, 3) while
            // still following leaves it at (2, 3), because the flag is already set.
            if (!_isFollowing.IsFollowing) _posBeforeFollow = gameObject.transform.position;
            _isFollowing.IsFollowing = true;

            SplinePath.SetActive(true);
            SplinePathAfterStomp.SetActive(false);
        }

        public void SetAttack()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;

            StompCollider.SetActive(true);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Attack");
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);
            }

            if (FlyPassiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyPassiveStopSfxName, gameObject);
            }

            if (FlyAgressiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyAgressiveStopSfxName, gameObject);
            }
        }

        public void ActivateAttackCollider()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;
            StompCollider.SetActive(true);
            AttackDamageCollider.SetActive(true);
        }

        protected virtual void StartWait()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;
            StompCollider.SetActive(true);
            AttackDamageCollider.SetActive(false);
            // Unlike SetWait, this method also moves the brain into its "Wait" state itself.
            _brain.TransitionToState("Wait");

            if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);
            }

            if (FlyPassiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyPassiveStopSfxName, gameObject);
            }

            if (FlyAgressiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyAgressiveStopSfxName, gameObject);
            }
        }

        public void StartAfterStomp()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;
            // Repeated stomps are ignored until the flag is cleared by SetAfterStomp,
            // SetBackToPatrol or Reset.
            if (_isInAfterStomp) return;
            StompCollider.SetActive(false);
            _isInAfterStomp = true;
            _brain.TransitionToState("AfterStomp");
            // Rewinds the after-stomp path's first follower to the start, so the path needs at
            // least one follower.
            SplinePathAfterStomp.followers[0].MovementProgress = 0;
            SplinePathAfterStomp.followers[0].percentage = 0;
        }

        public void SetAfterStomp()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;
            // Acts only after StartAfterStomp. The path is moved to the hornet's current position
            // so its route begins where the hornet is, and the main path is switched off.
            if (!_isInAfterStomp) return;
            _fly.MovementSpeedMultiplier = AfterStompSpeedMultiplier;
            SplinePathAfterStomp.transform.position = transform.position;
            SplinePathAfterStomp.SetActive(true);
            SplinePath.SetActive(false);
            // Clearing the flag here lets the next stomp start a new after-stomp phase.
            _isInAfterStomp = false;
        }

        public void SetWait()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;
            StompCollider.SetActive(true);
            AttackDamageCollider.SetActive(false);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");

            if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);
            }

            if (FlyPassiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyPassiveStopSfxName, gameObject);
            }

            if (FlyAgressiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyAgressiveStopSfxName, gameObject);
            }
        }

        public void SetBackToPatrol()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision()) return;
            _isInAfterStomp = false;
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            // The base speed is used in both behaviour types; only the sounds depend on whether
            // the brain is aggressive.
            _fly.MovementSpeedMultiplier = FlySpeedMultiplier;
            if (_brain.CurrentBehaviourType == AIBrain.BehaviourTypes.Aggressive)
            {
                if (FlyAgressiveStartSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(FlyAgressiveStartSfxName, gameObject);
                }

                if (FlyPassiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(FlyPassiveStopSfxName, gameObject);
                }
            }
            else
            {
                if (FlyPassiveStartSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(FlyPassiveStartSfxName, gameObject);
                }

                if (FlyAgressiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(FlyAgressiveStopSfxName, gameObject);
                }
            }
            // Sends TargetPoint back to where the last chase began, or to the origin if SetFollow
            // has never run.
            TargetPoint.transform.position = _posBeforeFollow;
        }

        public void SetAfterEverlightCollision()
        {
            if (_fly != null)
            {
                // Flight is stopped and both move inputs are zeroed so the hornet halts where it
                // is.
                _fly.StopFlight();
                _fly.SetVerticalMove(0);
                _fly.SetHorizontalMove(0);
            }
            AttackDamageCollider.SetActive(false);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            _fly.MovementSpeedMultiplier = FlySpeedMultiplier;
            // The main path is switched off, while the after-stomp path keeps whatever state it
            // had.
            SplinePath.SetActive(false);
            // Restarts the brain's count of time spent in the current state.
            _brain.TimeInThisState = 0;

            if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);
            }

            if (FlyPassiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyPassiveStopSfxName, gameObject);
            }

            if (FlyAgressiveStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyAgressiveStopSfxName, gameObject);
            }
        }

        public void Reset()
        {
            // The follow flag, after-stomp flag and stomp collider are reset even before Start has
            // run. Repositioning and idling wait until Start has run.
            _isFollowing.IsFollowing = false;
            _isInAfterStomp = false;
            StompCollider.SetActive(true);

            if (_wasStarted)
            {
                // Puts the hornet at the first child of SplinePath, so the path needs at least one
                // child.
                transform.position = SplinePath.transform.GetChild(0).transform.position;
                SetIdle();
                // Stopping all sounds after SetIdle also silences the sounds SetIdle has just
                // played.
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
                // OnEnable before Start is skipped, and the Reset called in Start handles the
                // first activation instead.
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
