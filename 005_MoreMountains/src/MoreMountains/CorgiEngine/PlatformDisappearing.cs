using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Add this class to a platform and it'll disappear and then reappear after a customizable delay
    /// </summary>
    public class PlatformDisappearing : MonoBehaviour
    {
        /// the possible states of the platform, feel free to add yours if you need additional ones, just make sure your animator is updated too
        public enum PlatformStates { Off, On }

        /// <summary>
        /// This state is applied in Reset, which runs on every enable and disable after Awake.
        /// </summary>
        public PlatformStates DefaultState;
        
        public bool AutomaticTurnOn = true;
        public bool AutomaticTurnOff = true;
        public float DelayOnStart = 0.5f;
        public float WaitForShow = 1f;
        public float WaitForHide = 1f;
        
        [Header("Sounds")]
        public string ShowSfxName;
        public string HideSfxName;

        
        
        /// the current state of the platform
        public MMStateMachine<PlatformStates> PlatformState;

        protected Animator _animator;
        protected float _timer;
        protected Collider2D _collider;
        /// <summary>
        /// Set in Awake. OnEnable and OnDisable only reset once it is set, because Reset uses the
        /// state machine and animator created there.
        /// </summary>
        protected bool _wasStarted = false;
        /// <summary>
        /// Set by any TurnOn or TurnOff. From then on, a platform that is not fully automatic keeps
        /// its current state across a Reset.
        /// </summary>
        protected bool _wasChanged = false;

        /// <summary>
        /// On awake we initalize our states
        /// </summary>
        protected void Awake()
        {
            _collider = GetComponent<Collider2D>();
            _animator = GetComponent<Animator>();
            PlatformState = new MMStateMachine<PlatformStates>(gameObject, false);
            _wasStarted = true;
            _wasChanged = false;
        }

        /// <summary>
        /// On Update we handle our state machine
        /// </summary>
        protected void Update()
        {
            // While time is frozen, the timer stops and no automatic toggle happens.
            if (Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
            {
                return;
            }
            // if the timer has reached 0, it's time to do something
            if (_timer < 0)
            {
                // One transition per expiry. If the matching Automatic flag is off, the timer
                // stays below zero and the state holds until TurnOn or TurnOff is called.
                if (AutomaticTurnOn && PlatformState.CurrentState == PlatformStates.Off) 
                {
                    TurnOn();
                }
                else if (AutomaticTurnOff && PlatformState.CurrentState == PlatformStates.On)
                {
                    TurnOff();
                }
            }
            else // otherwise we decrease the timer
            {
                _timer -= Time.deltaTime;
            }
        }

        /// <summary>
        /// Turns the various parts of the platform on
        /// </summary>
        public void TurnOn()
        {
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Show");
            // The platform stays shown for WaitForHide before Update hides it again.
            _timer = WaitForHide;
            PlatformState.ChangeState(PlatformStates.On);
            
            PlayShowSfx();
            _wasChanged = true;
        }

        /// <summary>
        /// Turns the various parts of the platform off
        /// </summary>
        public void TurnOff()
        {
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Hide");
            // The platform stays hidden for WaitForShow before Update shows it again.
            _timer = WaitForShow;
            PlatformState.ChangeState(PlatformStates.Off);
            
            PlayHideSfx();
            _wasChanged = true;
        }

        // to sync its state with animations
        public void EnableCollidersCheck()
        {
            _collider.enabled = true;
        }

        public void DisableColliders()
        {
            _collider.enabled = false;
        }

        /// <summary>
        /// On Reset we set our state to the initial one
        /// </summary>
        protected void Reset()
        {
            // The timer reloads even when the state is kept. The first automatic change after
            // enabling therefore waits WaitForShow + DelayOnStart, 1.5 s with the defaults.
            _timer = WaitForShow + DelayOnStart;

            if  (_wasChanged && (!AutomaticTurnOn || !AutomaticTurnOff)) // after changed to prevent weird reset by editor information
            {
                return;
            }
            
            Helpers.ResetParameters(_animator);

            // The snap triggers SetShown and SetHidden are used here, and the collider is set
            // directly, so no sound plays on reset.
            PlatformState.ChangeState(DefaultState);
            if (PlatformState.CurrentState == PlatformStates.On)
            {
                Helpers.ResetParameters(_animator);
                _animator.SetTrigger("SetShown");
                EnableCollidersCheck();
            }
            
            else if (PlatformState.CurrentState == PlatformStates.Off)
            {
                Helpers.ResetParameters(_animator);
                _animator.SetTrigger("SetHidden");
                DisableColliders();
            }
        }

        protected void OnDisable()
        {
            // Enabling or disabling always returns the platform to DefaultState, unless the
            // kept-state rule in Reset applies.
            if (_wasStarted)
                Reset();
        }

        protected void OnEnable()
        {
            if (_wasStarted)
                Reset();
        }
        
        
        #region "sounds"

        protected void PlayShowSfx()
        {
            // Play sound.
            PersistentSingleton<SoundManager>.Instance.PlaySound(ShowSfxName, gameObject);
        }
        
        protected void PlayHideSfx()
        {
            // Play sound.
            PersistentSingleton<SoundManager>.Instance.PlaySound(HideSfxName, gameObject);
        }
        
        #endregion
        
    }
}
