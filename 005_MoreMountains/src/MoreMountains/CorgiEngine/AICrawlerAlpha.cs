/*
 * Like AICrawler but without an attack collider. Its setters fire the Walk or Wait animator
 * trigger, activate or deactivate the spline, set CharacterFly speed and play sounds through
 * SoundManager when it exists. Start caches components, flips the sprite vertically for inner
 * paths and calls Reset, which rewinds the spline follower to 0 and re-enters SetFly; OnDisable
 * resets again. Setters return early while the AIBrain reports IsWaitingAfterEverlightCollision.
 * During that wait, the stopped state from SetAfterEverlightCollision stays in place.
 */
namespace MoreMountains.CorgiEngine
{
	using UnityEngine;
	using MoreMountains.Tools;
    using Pixelplacement;

    // this is the component you need to place on a crawler AI prefab
    // and set up from there, it'll take care of making the character follow its spline path
    // and will handle animations and sounds

    public class AICrawlerAlpha : MonoBehaviour
	{
        /// <summary>
        /// Must be assigned: SetFly, SetWait, Reset and SetAfterEverlightCollision all use it
        /// directly.
        /// </summary>
        public Spline SplinePath;
        public bool IsWalkingOnInnerPath;
        public float AggressiveSpeedMultiplier = 1.5f;
        public Vector3 SpawnOffset = Vector3.zero;
        [Header("Projectile")]
        public GameObject ProjectilePrefab;
        public Transform _spawnPos;
        public float _projectileSpeed;
        [Header("Sounds")]
        public string IdleSfxName;
        public string PatrolStartSfxName;
        public string PatrolStopSfxName;
        public string AttackSfxName;

        // storage
        protected CharacterFly _fly;
        protected AIBrain _brain;
        protected Animator _animator;
        /// <summary>
        /// Guards Reset so that OnDisable before Start does not touch the spline or components that
        /// are not yet cached.
        /// </summary>
        protected bool _wasStarted = false;
        protected SpriteRenderer _spriteRenderer;

        /// <summary>
        /// On Start(), we get our components and set our initial state
        /// </summary>
        protected void Start()
		{
            _animator = GetComponent<Animator>();
            _fly = GetComponent<CharacterFly>();
            _brain = GetComponent<AIBrain>();
			_spriteRenderer = GetComponent<SpriteRenderer>();
            _wasStarted = true;
            // Uses the renderer cached just above, so the object needs a SpriteRenderer.
            _spriteRenderer.flipY = IsWalkingOnInnerPath;
            // Called after _wasStarted is set so the follower rewind and SetFly actually run.
            Reset();
        }

        /// <summary>
        /// Enters the moving state: Walk trigger, optional patrol start sound, then spline
        /// activated.
        /// </summary>
        public void SetFly()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            if (PatrolStartSfxName != "" && MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStartSfxName, this.gameObject);
            }
            SplinePath.SetActive(true);
        }

        /// <summary>
        /// Halts: Wait trigger, idle and patrol stop sounds if named, CharacterFly flight stopped
        /// with both axes zeroed, and the spline deactivated.
        /// </summary>
        public void SetWait()
		{
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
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
            SplinePath.SetActive(false);
        }

        public void Reset()
		{
			if (_wasStarted)
			{
                // Rewinds the follower to the spline start; the rotation flag is always true here,
                // where AICrawler passes DoResetRotation.
                SplinePath.ResetFollower(0, true, true);
                SetFly();
                if (MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(this.gameObject);
                }
            }
        }

        /// <summary>
        /// Assigns rather than multiplies, so 1.5 gives a 1.5 multiplier however often it is
        /// called; SetNormalBehaviour restores 1.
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
        /// Runs even while the brain is waiting. Zeroing TimeInThisState restarts the brain's timer
        /// for its current state.
        /// </summary>
        public void SetAfterEverlightCollision()
        {
            if (_fly != null)
            {
                _fly.StopFlight();
                _fly.SetVerticalMove(0);
                _fly.SetHorizontalMove(0);
            }
            SplinePath.SetActive(false);
            _brain.TimeInThisState = 0;
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            if (PatrolStopSfxName != "" && MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStopSfxName, this.gameObject);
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
        /// The patrol start sound plays after a freeze only when the brain's current state is named
        /// Patrol.
        /// </summary>
        public void OnFreezeEnd()
        {
            if (_brain && _brain.CurrentState.StateName == "Patrol" && PatrolStartSfxName != "" && MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(PatrolStartSfxName, this.gameObject);
            }
        }
        

        /// <summary>
        /// Resetting on disable means the crawler is enabled again at the spline start in the
        /// moving state.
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
