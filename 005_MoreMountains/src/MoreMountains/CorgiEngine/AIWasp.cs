/*
 * Drives a wasp enemy through patrol, follow, melee and ranged attacks, a stomp reaction on a
 * second spline, and a wait after an everlight collision. Each state method sets an animator
 * trigger and CharacterFly's speed multiplier, re-enables StompCollider, chooses which spline is
 * active and plays sounds. Following and patrol share state: SetFollow records where following
 * began, and SetBackToPatrol moves TargetPoint back to that position. The stomp reaction takes two
 * calls in order: StartAfterStomp sets _isInAfterStomp and moves the brain to "AfterStomp", and
 * SetAfterStomp acts only while that flag is set, then clears it. The state methods,
 * SpawnProjectile and ActivateAttackCollider return early while the brain waits after an everlight
 * collision.
 */
#region

using MoreMountains.Tools;
using Pixelplacement;
using UnityEngine;

#endregion

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    ///     This class controls the wasp enemy behavior (idle, walk, shoot, attack, stomp attack, respawn after everlight
    ///     collision)
    /// </summary>
    public class AIWasp : MonoBehaviour
    {
        /// <summary>
        /// Main path, enabled by the idle, patrol and follow methods. SetAfterStomp and
        /// SetAfterEverlightCollision disable it.
        /// </summary>
        public Spline SplinePath;
        /// <summary>
        /// Path used after a stomp. SetAfterStomp moves it to the wasp and enables it; its first
        /// follower is rewound in StartAfterStomp.
        /// </summary>
        public Spline SplinePathAfterStomp;
        public float FlySpeedMultiplier = 1f;
        /// <summary>
        /// With the defaults, following runs 75% faster than patrol (1.75 against 1). The speed
        /// after a stomp uses the same 1.75 factor.
        /// </summary>
        public float FollowSpeedMultiplier = 1.75f;
        public float AfterStompSpeedMultiplier = 1.75f;
        /// <summary>
        /// Turned off only by StartAfterStomp. Reset and every state method except SetAfterStomp,
        /// SetBackToPatrol and SetAfterEverlightCollision turn it back on.
        /// </summary>
        public GameObject StompCollider;
        /// <summary>
        /// Turned on only by ActivateAttackCollider. StartWait, SetWait and
        /// SetAfterEverlightCollision turn it off.
        /// </summary>
        public GameObject AttackDamageCollider;
        /// <summary>
        /// SetBackToPatrol moves this object to the position recorded when following began.
        /// </summary>
        public GameObject TargetPoint;
        /// <summary>
        /// The projectile is spawned at _spawnPos plus SpawnOffset, with the offset rotated by the
        /// wasp's local rotation.
        /// </summary>
        [Header("Projectile")]
        public GameObject ProjectilePrefab;
        public Transform _spawnPos;
        public float _projectileSpeed;
        public Vector3 SpawnOffset = Vector3.zero;
        /// <summary>
        /// Empty names skip their sound. Some calls here use SoundManager.Instance without checking
        /// that it exists.
        /// </summary>
        [Header("Sounds")]
        public string IdleSfxName;
        public string PatrolStartSfxName;
        public string PatrolStopSfxName;
        public string AttackRangeSfxName;
        public string AttackMeleeSfxName;
        protected Animator _animator;
        protected CharacterFly _fly;
        protected AIBrain _brain;
        protected SpriteRenderer _spriteRenderer;
        protected bool _wasStarted;
        /// <summary>
        /// Position recorded on the first SetFollow of a chase. It stays the default zero vector
        /// until SetFollow has run once.
        /// </summary>
        protected Vector3 _posBeforeFollow;
        /// <summary>
        /// Set by StartAfterStomp and cleared by SetAfterStomp, SetBackToPatrol and Reset. It makes
        /// the two stomp steps run once each, in order.
        /// </summary>
        protected bool _isInAfterStomp;
        protected BGCharacter _character;
        /// <summary>
        /// Component whose IsFollowing flag is written here: false on patrol and Reset, true on
        /// follow.
        /// </summary>
        protected AIDecisionAIIsFollowing _isFollowing;

        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _fly = GetComponent<CharacterFly>();
            _brain = GetComponent<AIBrain>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _isFollowing = GetComponent<AIDecisionAIIsFollowing>();
            _character = GetComponent<BGCharacter>();
        }

        /// <summary>
        /// Start runs Reset after setting the flag, so the wasp begins placed at the start of its
        /// path and idle.
        /// </summary>
        protected void Start()
        {
            _wasStarted = true;
            Reset();
        }

        /// <summary>
        /// Idle uses the "Wait" trigger at patrol speed on the main spline.
        /// </summary>
        public void SetIdle()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            StompCollider.SetActive(true);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            _fly.MovementSpeedMultiplier = FlySpeedMultiplier;

            if (IdleSfxName != "") PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);

            if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);

            SplinePath.SetActive(true);
            SplinePathAfterStomp.SetActive(false);
        }

        /// <summary>
        /// Clears IsFollowing, so the next SetFollow records a fresh starting position.
        /// </summary>
        public void SetPatrol()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            StompCollider.SetActive(true);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            _fly.MovementSpeedMultiplier = FlySpeedMultiplier;

            if (PatrolStartSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStartSfxName, gameObject);

            _isFollowing.IsFollowing = false;

            SplinePath.SetActive(true);
            SplinePathAfterStomp.SetActive(false);
        }

        /// <summary>
        /// Follow uses the "Follow" trigger at FollowSpeedMultiplier and keeps the main spline
        /// active.
        /// </summary>
        public void SetFollow()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            StompCollider.SetActive(true);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Follow");
            _fly.MovementSpeedMultiplier = FollowSpeedMultiplier;

            if (PatrolStartSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStartSfxName, gameObject);

            // The position is recorded only when not already following, so repeated SetFollow
            // calls during one chase keep the point where it began.
            if (!_isFollowing.IsFollowing) _posBeforeFollow = gameObject.transform.position;
            _isFollowing.IsFollowing = true;

            SplinePath.SetActive(true);
            SplinePathAfterStomp.SetActive(false);
        }

        /// <summary>
        /// Melee attack: sets the trigger and sounds only. The damage collider is enabled
        /// separately through ActivateAttackCollider.
        /// </summary>
        public void SetAttack()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            StompCollider.SetActive(true);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Attack");

            if (AttackMeleeSfxName != "") PersistentSingleton<SoundManager>.Instance.PlaySound(AttackMeleeSfxName, gameObject);

            if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
        }

        /// <summary>
        /// Ranged attack: sets the "Shoot" trigger and sounds. The projectile itself is created by
        /// SpawnProjectile.
        /// </summary>
        public void SetShootAttack()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            StompCollider.SetActive(true);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Shoot");

            if (AttackRangeSfxName != "") PersistentSingleton<SoundManager>.Instance.PlaySound(AttackRangeSfxName, gameObject);

            if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
        }

        private void SpawnProjectile()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            // Takes a projectile from BGSpawnSystem. If nothing is returned, no shot is fired.
            GameObject projectile = BGSpawnSystem.GetNextObject(ProjectilePrefab, false);

            if (projectile)
            {
                // The offset turns with the wasp. For example, an offset of (1,0,0) under a 90° z
                // rotation becomes (0,1,0).
                var spawnOffset = transform.localRotation * SpawnOffset;

                projectile.transform.position = _spawnPos.position + spawnOffset;
                projectile.transform.rotation = transform.rotation;
                projectile.gameObject.SetActive(true);
                // The body is made Dynamic so physics moves the projectile after it is spawned.
                projectile.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;


                ProjectileBallistic ProjectileBallistic = projectile.GetComponent<ProjectileBallistic>();
                Vector3 projectileDirection = transform.right * (_character.IsFacingRight ? 1 : -1);

                projectile.transform.LookAt(
                    LevelManager.Instance.Players[0].gameObject.transform.position, transform.right);

                // The angle is the z rotation from the facing direction to the vector toward the
                // first player. Facing right with the player straight above the projectile gives
                // 90.
                float angleZ = Quaternion.FromToRotation(_character.IsFacingRight ? Vector3.right : Vector3.left,
                    LevelManager.Instance.Players[0].gameObject.transform.position - projectile.transform.position)
                    .eulerAngles.z;

                // For a left-facing wasp the angle is mirrored by negating it.
                if (_character.IsFacingRight == false)
                    angleZ = -angleZ;

                ProjectileBallistic.DirectionAngle = angleZ;
                ProjectileBallistic.SetDirection(projectileDirection, transform.rotation, _character.IsFacingRight);
                // Final rotation is angleZ − 180 about z. In the example above, 90 gives −90.
                projectile.transform.localRotation = Quaternion.Euler(0, 0, -(180 - angleZ));
            }
        }

        public void ActivateAttackCollider()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            StompCollider.SetActive(true);
            AttackDamageCollider.SetActive(true);
        }

        /// <summary>
        /// Moves the brain to "Wait", disables the damage collider and plays the idle sounds.
        /// Unlike SetWait, it does not touch the animator.
        /// </summary>
        protected virtual void StartWait()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            StompCollider.SetActive(true);
            AttackDamageCollider.SetActive(false);

            _brain.TransitionToState("Wait");

            if (IdleSfxName != "") PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);

            if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
        }

        /// <summary>
        /// First stomp step. It disables StompCollider, rewinds the after-stomp follower to the
        /// start, and changes the brain state.
        /// </summary>
        public void StartAfterStomp()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            // Later calls are ignored until SetAfterStomp, SetBackToPatrol or Reset clears the
            // flag.
            if (_isInAfterStomp)
                return;

            StompCollider.SetActive(false);

            _isInAfterStomp = true;
            _brain.TransitionToState("AfterStomp");
            // Assumes the after-stomp spline has at least one follower. Both progress values are
            // zeroed so the path restarts from its beginning.
            SplinePathAfterStomp.followers[0].MovementProgress = 0;
            SplinePathAfterStomp.followers[0].percentage = 0;
        }

        /// <summary>
        /// Second stomp step. It runs only after StartAfterStomp and clears the flag when done.
        /// </summary>
        public void SetAfterStomp()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            if (!_isInAfterStomp)
                return;

            _fly.MovementSpeedMultiplier = AfterStompSpeedMultiplier;
            // Moving the spline to the wasp makes the after-stomp path start where the stomp
            // happened.
            SplinePathAfterStomp.transform.position = transform.position;
            SplinePathAfterStomp.SetActive(true);
            SplinePath.SetActive(false);

            _isInAfterStomp = false;
        }

        public void SetWait()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            StompCollider.SetActive(true);
            AttackDamageCollider.SetActive(false);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");

            if (IdleSfxName != "") PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);

            if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
        }

        /// <summary>
        /// Returns to patrol speed and the "Walk" trigger, and points TargetPoint back at
        /// _posBeforeFollow.
        /// </summary>
        public void SetBackToPatrol()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            _isInAfterStomp = false;

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            _fly.MovementSpeedMultiplier = FlySpeedMultiplier;

            if (PatrolStartSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStartSfxName, gameObject);

            TargetPoint.transform.position = _posBeforeFollow;
        }

        /// <summary>
        /// Has no wait guard. It halts flight on both axes, disables the damage collider and the
        /// main spline, and shows the "Wait" pose.
        /// </summary>
        public void SetAfterEverlightCollision()
        {
            if (_fly != null)
            {
                _fly.StopFlight();
                _fly.SetVerticalMove(0);
                _fly.SetHorizontalMove(0);
            }

            AttackDamageCollider.SetActive(false);
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            _fly.MovementSpeedMultiplier = FlySpeedMultiplier;


            SplinePath.SetActive(false);

            // Restarts the brain's count of time spent in its current state.
            _brain.TimeInThisState = 0;

            if (IdleSfxName != "") PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);

            if (PatrolStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, gameObject);
        }

        /// <summary>
        /// The flags and StompCollider are reset on every call. Repositioning, going idle and
        /// stopping sounds happen only after Start.
        /// </summary>
        public void Reset()
        {
            _isFollowing.IsFollowing = false;
            _isInAfterStomp = false;
            StompCollider.SetActive(true);

            if (_wasStarted)
            {
                // Places the wasp at the first child of the main spline's transform.
                transform.position = SplinePath.transform.GetChild(0).transform.position;
                SetIdle();

                if (PersistentSingleton<SoundManager>.Instance != null)
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
            }
        }

        /// <summary>
        /// Re-enabling returns the wasp to idle; before Start this does nothing.
        /// </summary>
        protected void OnEnable()
        {
            if (_wasStarted) SetIdle();
        }

        protected void OnDisable()
        {
            // Disabling runs Reset, so a re-enabled wasp starts again at the path's first child.
            if (_wasStarted) Reset();
        }
    }
}
