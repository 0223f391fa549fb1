using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// This component handles the animation and sounds of a pettable animal.
    /// </summary>
    public class AIPettableAnimal : MonoBehaviour
    {
        [Header("Sounds")]
        public string BarkSfxName;

        protected Animator _animator;
        protected bool _wasStarted = false;

        /// <summary>
        /// On Awake(), grabs components
        /// </summary>
        protected void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        protected void Start()
        {
            _wasStarted = true;
            Reset();
        }

        /// <summary>
        /// Plays the idle animation
        /// </summary>
        public void SetIdle()
        {
            // These are Animator bools, which stay true until set false, so parameters are reset
            // before each new one is set.
            Helpers.ResetParameters (_animator);
            _animator.SetBool("Idle", true);
        }

        /// <summary>
        /// Plays the bark animation and sound
        /// </summary>
        public void SetBarking()
        {
            Helpers.ResetParameters (_animator);
            _animator.SetBool("Bark", true);

            if (BarkSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(BarkSfxName, gameObject);
        }

        /// <summary>
        /// Sets the Happy bool only and plays no sound.
        /// </summary>
        public void SetHappy()
        {
            Helpers.ResetParameters (_animator);
            _animator.SetBool("Happy", true);
        }

        /// <summary>
        /// Does nothing before Start. Unlike the AI scripts, it stops no sounds.
        /// </summary>
        public void Reset()
        {
            if (_wasStarted)
                SetIdle();
        }

        /// <summary>
        /// On enable, initializes the animator's initial state
        /// </summary>
        protected void OnEnable()
        {
            if (_wasStarted)
                SetIdle();
        }

        /// <summary>
        /// On disable, resets the animal
        /// </summary>
        protected void OnDisable()
        {
            if (_wasStarted)
                Reset();
        }
    }
}
