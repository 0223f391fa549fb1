/*
 * Moves a flying AI along a Pixelplacement Spline and drives its animator triggers, fly speed and
 * sound effects. Start sets a started flag and calls Reset. Reset calls SetPatrol, which resets
 * the spline follower, reactivates the path and sets the fly speed, and then stops the looped
 * sound recorded in _loopSfxId. While frozen, the bird's own BoxCollider2D is disabled and the
 * FreezedPlatform object is active in its place. Both are reversed when the freeze ends.
 */
using UnityEngine;
using MoreMountains.Tools;
using Pixelplacement;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// This component handles the animation, flight path and sounds of the AI.
    /// </summary>
    public class AIRaven : MonoBehaviour
    {
        /// <summary>
        /// Copied into CharacterFly.MovementSpeedMultiplier each time SetPatrol runs.
        /// </summary>
        public float FlySpeedMultiplier = 1f;
        /// <summary>
        /// Must be assigned, because both freeze callbacks toggle it. It is always in the opposite
        /// state to the BoxCollider2D.
        /// </summary>
        public GameObject FreezedPlatform;
        public Spline FlySplinePath;

        [Header("Sounds")]
        public string IdleSfxName;
        public string FollowSfxName;
        public string FlySfxName;
        public string FlyStopSfxName;

        protected Animator _animator;
        protected CharacterFly _fly;
        protected BGCharacter _character;
        /// <summary>
        /// Passed to StopLoopedSound in Reset, then set back to 0.
        /// </summary>
        protected uint _loopSfxId = 0;
        protected float _yOffset = 0.02f;
        protected float _pointOffset = 0.36f;
        /// <summary>
        /// Set in Start. Because Unity calls OnEnable before Start on first activation, this keeps
        /// that first OnEnable from starting patrol before Start does.
        /// </summary>
        protected bool _wasStarted = false;
        protected Vector3 _posBeforeFollow;

        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _fly = GetComponent<CharacterFly>();
            _character = GetComponent<BGCharacter>();
        }

        protected void Start()
        {
            _wasStarted = true;
            Reset();
        }

        /// <summary>
        /// Restarts the flight along the spline and plays the fly animation
        /// </summary>
        public void SetPatrol()
        {
            // The follower is reset before the path is reactivated, so each patrol begins from the
            // follower's reset position.
            FlySplinePath.ResetFollower(0, false, false);
            FlySplinePath.SetActive(true);

            Helpers.ResetParameters(_animator);

            _animator.SetTrigger("Fly");

            // Reapplied on every patrol start, so a changed FlySpeedMultiplier takes effect at the
            // next reset or re-enable.
            _fly.MovementSpeedMultiplier = FlySpeedMultiplier;

            if (FlySfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlySfxName, gameObject);
        }
        
        /// <summary>
        /// Plays the wait animation
        /// </summary>
        public void SetWait()
        {
            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("Wait");

            // Play Raven wait SFX
            if(FlyStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyStopSfxName, gameObject);
        }

        public void ActivateAttackCollider()
        {
        }

        /// <summary>
        /// Before Start it does nothing. Afterwards it restarts patrol, then stops the tracked
        /// looped sound and clears its id if a SoundManager exists.
        /// </summary>
        public void Reset()
        {
            if (_wasStarted)
            {
                SetPatrol();

                if(PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.StopLoopedSound(_loopSfxId);
                    _loopSfxId = 0;
                }
            }
        }

        // OnFreeze action
        public void OnFreezeStart()
        {
            // Fetches the BoxCollider2D on every call, so the object must have one.
            GetComponent<BoxCollider2D>().enabled = false;
            FreezedPlatform.SetActive(true);

            // Stop Flying Sound and Loop Sound
            if (FlyStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlyStopSfxName, gameObject);
        }

        // OnFreeze action
        public void OnFreezeEnd()
        {
            // Restores the collider, hides the platform and resumes the fly sound. The animator
            // and the spline are not touched.
            GetComponent<BoxCollider2D>().enabled = true;
            FreezedPlatform.SetActive(false);
            // Flying sound
            if (FlySfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(FlySfxName, gameObject);
        }

        /// <summary>
        /// On enable, initializes the animator's initial state
        /// </summary>
        protected void OnEnable()
        {
            if (_wasStarted)
                SetPatrol();
        }

        /// <summary>
        /// On disable, resets the AI and stops its looped sound
        /// </summary>
        protected void OnDisable()
        {
            if (_wasStarted)
                Reset();
        }
    }
}
