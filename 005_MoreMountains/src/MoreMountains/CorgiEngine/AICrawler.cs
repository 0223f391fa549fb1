/*
 * Drives a crawler enemy's animation, attack hit box, spline movement and sounds from calls made
 * by its AI. Each state setter sets an animator trigger and toggles the attack damage collider and
 * the spline. It also sets CharacterFly speed or stops its motion, and plays sounds through the
 * SoundManager singleton when one exists. Start caches components, flips the sprite for inner
 * paths and calls Reset, which rewinds the spline follower and enters the fly state; OnDisable
 * calls Reset again. While the AIBrain reports IsWaitingAfterEverlightCollision the setters return
 * early. OnValidate and OnEnable rotate worker crawlers and mirror their platform collider.
 */
namespace MoreMountains.CorgiEngine
{
	using UnityEngine;
	using MoreMountains.Tools;
    using Pixelplacement;

    // this is the component you need to place on a crawler AI prefab
    // and set up from there, it'll take care of making the character follow its spline path
    // and will handle animations, attack collider and sounds

    public class AICrawler : MonoBehaviour
	{
        public Spline SplinePath;
        public GameObject AttackDamageCollider;
        /// <summary>
        /// Copied into the sprite's flipY once in Start, so inner-path crawlers are drawn flipped
        /// vertically.
        /// </summary>
        public bool IsWalkingOnInnerPath;
        /// <summary>
        /// Chooses the worker's side: true gives a -90 degree Z rotation, a positive platform
        /// offset x and flipX on; false gives +90 degrees, a negative offset x and flipX off.
        /// </summary>
        public bool IsOnRight = true;
        /// <summary>
        /// Assigned to CharacterFly.MovementSpeedMultiplier by SetAggreesiveBehaviour;
        /// SetNormalBehaviour puts it back to 1.
        /// </summary>
        public float AggressiveSpeedMultiplier = 1.5f;
        /// <summary>
        /// Passed as the last argument of SplinePath.ResetFollower in Reset.
        /// </summary>
        public bool DoResetRotation = true;
        [Header("Worker Only")]
        public bool IsWorker;
        /// <summary>
        /// SetRotationWorker reads and writes its offset, so it must be assigned whenever IsWorker
        /// is true.
        /// </summary>
        public BoxCollider2D WorkerPlatform;
        [Header("Sounds")]
        public string IdleSfxName;
        public string PatrolStartSfxName;
        public string PatrolStopSfxName;
        public string AttackSfxName;

        // storage
        protected CharacterFly _fly;
        protected SpriteRenderer _spriteRenderer;
        protected AIBrain _brain;
        protected Animator _animator;
        /// <summary>
        /// Set at the end of Start's caching; until then Reset only hides the attack collider and
        /// OnDisable does nothing, because the cached components are still unset.
        /// </summary>
        protected bool _wasStarted = false;

        /// <summary>
        /// On Start(), we get our components and set our initial state
        /// </summary>
        protected void Start()
		{
            _animator = GetComponent<Animator>();
            _fly = GetComponent<CharacterFly>();
			_spriteRenderer = GetComponent<SpriteRenderer>();
            _brain = GetComponent<AIBrain>();
            _wasStarted = true;
            // This is set only here, so later changes to IsWalkingOnInnerPath take no effect on
            // the sprite.
            GetComponent<SpriteRenderer>().flipY = IsWalkingOnInnerPath;

            // Runs after _wasStarted is true, so the follower is rewound and SetFly is entered.
            Reset();
        }

        /// <summary>
        /// Runs in the editor when inspector values change, so the worker's rotation and platform
        /// offset follow edits to IsWorker and IsOnRight.
        /// </summary>
        protected void OnValidate()
        {
            SetRotationWorker();

        }

        /// <summary>
        /// Patrol state: hides the attack collider, fires Walk, plays the patrol start sound if a
        /// name is set, then activates the spline.
        /// </summary>
        public void SetFly()
        {
            // While the brain waits after an Everlight collision every state change is ignored, so
            // the stopped state from SetAfterEverlightCollision holds.
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            if (AttackDamageCollider)
            {
                AttackDamageCollider.SetActive(false);
            }
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            if (PatrolStartSfxName != "" && MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStartSfxName, this.gameObject);
            }
            if (SplinePath)
            {
                SplinePath.SetActive(true);
            }
        }

        /// <summary>
        /// Attack while moving: like SetFly, but it turns the damage collider on, fires Attack and
        /// plays no sound.
        /// </summary>
        public void SetFlyBite()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            if (AttackDamageCollider)
            {
                AttackDamageCollider.SetActive(true);
            }
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Attack");
            if (SplinePath)
            {
                SplinePath.SetActive(true);
            }
        }

        /// <summary>
        /// Stops the crawler: Wait trigger, idle and patrol stop sounds when named, CharacterFly
        /// flight stopped with both move axes zeroed, and the spline deactivated.
        /// </summary>
        public void SetWait()
		{
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            if (AttackDamageCollider)
            {
                AttackDamageCollider.SetActive(false);
            }
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            if (IdleSfxName != "" && MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, this.gameObject);
            }
            if (PatrolStopSfxName != "" && MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject);
            }
            if (_fly != null)
            {
                _fly.StopFlight();
                _fly.SetVerticalMove(0);
                _fly.SetHorizontalMove(0);
            }
            if (SplinePath)
            {
                SplinePath.SetActive(false);
            }
        }

        /// <summary>
        /// Always hides the attack collider. After Start it also rewinds the follower to 0,
        /// re-enters SetFly and stops all sounds on this object.
        /// </summary>
        public void Reset()
		{
            if (AttackDamageCollider)
            {
                AttackDamageCollider.SetActive(false);
            }
            if (_wasStarted)
            {
                if (SplinePath)
                {
                    SplinePath.ResetFollower(0, true, DoResetRotation);
                }
                // Returns early while the brain is waiting after an Everlight collision. The
                // follower has still been rewound, but the spline stays in its previous state.
                SetFly();
                if (MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(this.gameObject);
                }
            }
        }

        /// <summary>
        /// Assigns rather than multiplies, so with 1.5 the speed multiplier is 1.5 however many
        /// times this is called.
        /// </summary>
        public void SetAggreesiveBehaviour()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            if (_fly)
            {
                _fly.MovementSpeedMultiplier = AggressiveSpeedMultiplier;

            }
        }

        public void SetNormalBehaviour()
		{
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            if (_fly)
            {
                _fly.MovementSpeedMultiplier = 1f;
            }
        }

        /// <summary>
        /// Has no waiting check, so it runs even while the brain is waiting. It halts flight, hides
        /// the collider, deactivates the spline and fires Wait.
        /// </summary>
        public void SetAfterEverlightCollision()
        {
            if (_fly != null)
            {
                _fly.StopFlight();
                _fly.SetVerticalMove(0);
                _fly.SetHorizontalMove(0);
            }
            if (AttackDamageCollider)
            {
                AttackDamageCollider.SetActive(false);
            }
            if (SplinePath)
            {
                SplinePath.SetActive(false);
            }
            // Zeroing the brain's TimeInThisState restarts its timer for the current state; an
            // AIBrain must be on the object here.
            _brain.TimeInThisState = 0;
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            if (PatrolStopSfxName != "" && MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject);
            }

        }


        /// <summary>
        /// Example: IsOnRight true with a platform offset x of -0.3 gives rotation -90 and offset x
        /// 0.3; false gives 90 and -0.3.
        /// </summary>
        protected void SetRotationWorker()
        {
            if (IsWorker)
            {
                float rotation = IsOnRight ? -90f : 90f;
                transform.localRotation = Quaternion.Euler(0, 0, rotation);
                Vector2 offsetCollider = WorkerPlatform.offset;
                offsetCollider.x = IsOnRight ? Mathf.Abs(offsetCollider.x) : -Mathf.Abs(offsetCollider.x);
                WorkerPlatform.offset = offsetCollider;
            }
        }

        /// <summary>
        /// Sets flipX to IsOnRight, using the renderer cached in Start.
        /// </summary>
        public void SetWorkerFlipRotation()
        {
            if (_spriteRenderer)
            {
                _spriteRenderer.flipX = IsOnRight ? true : false;
            }
        }

        public void OnFreezeStart()
        {
            if (PatrolStopSfxName != "" && MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject);
            }
        }
        /// <summary>
        /// The patrol start sound resumes after a freeze only if the brain's current state is named
        /// Patrol.
        /// </summary>
        public void OnFreezeEnd()
        {
            if (_brain && _brain.CurrentState.StateName == "Patrol" && PatrolStartSfxName != "" && MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStartSfxName, this.gameObject);
            }
        }

        protected void OnEnable()
        {
            SetRotationWorker();

        }

        /// <summary>
        /// Resetting here means a crawler enabled again starts from the spline start in the fly
        /// state.
        /// </summary>
        protected void OnDisable()
		{
            if (_wasStarted)
            {
                Reset();
            }
        }
    }
}
