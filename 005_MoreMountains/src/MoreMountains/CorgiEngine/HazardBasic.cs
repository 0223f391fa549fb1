/*
 * Runs a hazard through a repeating Idle, Preparing, Active, AfterActivation cycle held in an
 * MMStateMachine. FixedUpdate counts down a timer that each Set* method reloads with that state's
 * time, and moves to the next state once the timer drops below zero. Each Set* method also clears
 * and sets the matching trigger on up to four Animators, then plays that state's sound and
 * particle effect through its virtual *Action hook. Start, Reset, OnEnable and OnDisable pick the
 * start state and restart the cycle, while SetActivated/SetInactivated and the
 * script-authorization pair decide whether the cycle advances.
 */
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A class used to describe a basic hazard
    /// a thing that hurts you or kills you when you touch it
    /// This class can typically be used on spikes, acid, lava, electrocuting devices, etc
    /// </summary>
    public class HazardBasic : MonoBehaviour
    {
        /// the possible states of the hazard
        public enum HazardStates
        {
            Idle,
            Preparing,
            Active,
            AfterActivation
        }

        public MMStateMachine<HazardStates> HazardState;

        /// <summary>
        /// Mirror of the current state name for the inspector, refreshed at the end of each
        /// FixedUpdate that gets past the early returns.
        /// </summary>
        [ReadOnly]
        public string State;

        /// <summary>
        /// Copied into _isActivated on every Reset, so SetActivated/SetInactivated only last until
        /// the next reset.
        /// </summary>
        public bool IsActivated = true;
        public bool IsUsingTimer = true;
        /// <summary>
        /// Checked before IsActiveStartState; if both are false, Reset and OnEnable enter no state.
        /// </summary>
        public bool IsIdleStartState = true;
        public bool IsActiveStartState = false;
        /// <summary>
        /// When true, the cycle stays still until AuthorizeScriptActivation is called.
        /// </summary>
        public bool IsScriptActivated = false;
        /// <summary>
        /// When one of these is true, the timed move out of the previous state is skipped and
        /// another caller must invoke the next Set* method.
        /// </summary>
        public bool TriggerActiveStateFromAnimation = false;
        public bool TriggerAfterActivationStateFromAnimation = false;
        public bool TriggerIdleStateFromAnimation = false;

        [Space(10)]
        [Header("Time")]
        public float IdleTime = 1f;
        public float PreparingTime = 1f;
        public float ActiveTime = 1f;
        public float AfterActivationTime = 1f;

        [Space(10)]
        [Header("Effects")]
        public GameObject IdlePfx;
        public GameObject PreparingPfx;
        public GameObject ActivePfx;
        public GameObject AfterActivationPfx;

        [Space(10)]
        [Header("Sfx")]
        public string IdleSfxName;
        public string PreparingSfxName;
        public string ActiveSfxName;
        public string AfterActivationSfxName;


        [Space(10)]
        [Header("Other")]
        public GameObject OtherAnimatorObject;
        public GameObject OtherAnimatorObject2;
        public GameObject OtherAnimatorObject3;


        protected Animator _animator;
        protected Animator _animator2,
                           _animator3,
                           _animator4;
        /// <summary>
        /// Seconds left in the current state; reloaded by each Set* method and by Reset.
        /// </summary>
        protected float _timer;
        /// <summary>
        /// Set in Start. Before that, Reset only copies fields and OnEnable/OnDisable do nothing,
        /// which matters because Unity calls OnEnable before Start and also calls Reset in the
        /// editor.
        /// </summary>
        protected bool _wasStarted;
        protected bool _isActivated;
        protected bool _wasScriptActivated = false;

        public virtual void Awake()
        {
            HazardState = new MMStateMachine<HazardStates>(gameObject, true);
        }

        public virtual void Start()
        {
            // Keeps editor-time calls from caching animators or starting the cycle.
            if (Application.isPlaying)
            {
                _animator = GetComponent<Animator>();

                if (OtherAnimatorObject)
                {
                    _animator2 = OtherAnimatorObject.GetComponent<Animator>();
                }
                if (OtherAnimatorObject2)
                {
                    _animator3 = OtherAnimatorObject2.GetComponent<Animator>();
                }
                if (OtherAnimatorObject3)
                {
                    _animator4 = OtherAnimatorObject3.GetComponent<Animator>();
                }


                _wasStarted = true;
                // Runs after the animators are cached, so the first state's triggers reach them.
                Reset();
            }
        }

        /// <summary>
        /// Resets the hazard 
        /// </summary>
        public virtual void Reset()
        {
            _isActivated = IsActivated;

            if (_wasStarted)
            {
                if (IsIdleStartState)
                {
                    SetIdle();
                }
                else if (IsActiveStartState)
                {
                    SetActive();
                }

                if (PersistentSingleton<SoundManager>.Instance != null) {
                    // Runs after the start state is entered, so the start state's sound is stopped
                    // straight away.
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(this.gameObject);
                }
            }

            // Runs last, so the first countdown is IdleTime even when SetActive loaded ActiveTime.
            _timer = IdleTime;
        }

        /// <summary>
        /// On FixedUpdate we handle our various cycling timers
        /// </summary>
        public virtual void FixedUpdate()
        {
            if (BGLevelManager.Instance != null && BGLevelManager.Instance.IsTimeFreezeActivated)
            {
                return;
            }

            if (!_isActivated)
            {
                return;
            }

            // Script-activated hazards wait here until AuthorizeScriptActivation.
            if (IsScriptActivated && !_wasScriptActivated)
            {
                return;
            }

            if (IsUsingTimer)
            {
                // The timer must fall strictly below zero, so a timer at exactly zero waits one
                // more step. E.g. IdleTime 1 with Unity's default 0.02 s fixed step takes about 51
                // steps before SetPreparing.
                if (_timer < 0)
                {
                    switch (HazardState.CurrentState)
                    {
                        case HazardStates.Idle:
                            SetPreparing();
                            break;

                        case HazardStates.Preparing:
                            // With the flag set, the break leaves the timer negative, so this
                            // check repeats each step until something else changes the state.
                            if(TriggerActiveStateFromAnimation) { break; }
                            SetActive();
                            break;

                        case HazardStates.Active:
                            if (TriggerAfterActivationStateFromAnimation) { break; }
                            SetAfterActivation();
                            break;

                        case HazardStates.AfterActivation:
                            if (TriggerIdleStateFromAnimation) { break; }
                            SetIdle();
                            break;
                    }
                }
                else
                {
                    // Inside FixedUpdate, Time.deltaTime returns the fixed time step.
                    _timer -= Time.deltaTime;
                }
            }

            State = HazardState.CurrentState.ToString();
        }

        /// <summary>
        /// Idle mode
        /// </summary>
        public virtual void SetIdle()
        {
            HazardState.ChangeState(HazardStates.Idle);
            _timer = IdleTime;

            // _animator3 and _animator4 are only triggered when _animator or _animator2 is also
            // present.
            if (_animator || _animator2)
            {
                // Clears the old triggers first, so only the new state's trigger is pending.
                ResetAnimationTriggers();

                if (_animator)
                {
                    _animator.SetTrigger("Idle");
                }
                if (_animator2)
                {
                    _animator2.SetTrigger("Idle");
                }
                if (_animator3)
                {
                    _animator3.SetTrigger("Idle");
                }
                if (_animator4)
                {
                    _animator4.SetTrigger("Idle");
                }
            }

            IdleAction();
        }

        public virtual void SetPreparing()
        {
            HazardState.ChangeState(HazardStates.Preparing);
            _timer = PreparingTime;

            if (_animator || _animator2)
            {
                ResetAnimationTriggers();

                if (_animator)
                {
                    _animator.SetTrigger("Preparing");
                }
                if (_animator2)
                {
                    _animator2.SetTrigger("Preparing");
                }
                if (_animator3)
                {
                    _animator3.SetTrigger("Preparing");
                }
                if (_animator4)
                {
                    _animator4.SetTrigger("Preparing");
                }
            }
            PreparingAction();
        }

        /// <summary>
        /// Active mode
        /// </summary>
        public virtual void SetActive()
        {
            HazardState.ChangeState(HazardStates.Active);
            _timer = ActiveTime;

            if (_animator || _animator2)
            {
                ResetAnimationTriggers();

                if (_animator)
                {
                    _animator.SetTrigger("Active");
                }
                if (_animator2)
                {
                    _animator2.SetTrigger("Active");
                }
                if (_animator3)
                {
                    _animator3.SetTrigger("Active");
                }
                if (_animator4)
                {
                    _animator4.SetTrigger("Active");
                }
            }
            ActiveAction();
        }

        /// <summary>
        /// After activation mode
        /// </summary>
        public virtual void SetAfterActivation()
        {
            HazardState.ChangeState(HazardStates.AfterActivation);
            _timer = AfterActivationTime;

            if (_animator || _animator2)
            {
                ResetAnimationTriggers();

                if (_animator)
                {
                    _animator.SetTrigger("AfterActivation");
                }
                if (_animator2)
                {
                    _animator2.SetTrigger("AfterActivation");
                }
                if (_animator3)
                {
                    _animator3.SetTrigger("AfterActivation");
                }
                if (_animator4)
                {
                    _animator4.SetTrigger("AfterActivation");
                }
            }

            AfterActivationAction();
        }

        /// <summary>
        /// Override this to define what you want to happen during this stage
        /// </summary>
        public virtual void IdleAction()
        {
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, this.gameObject);
            }
            Helpers.PlayParticle(IdlePfx, this.gameObject);
        }

        /// <summary>
        /// Override this to define what you want to happen during this stage
        /// </summary>
        public virtual void PreparingAction()
        {
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(PreparingSfxName, this.gameObject);
            }
            Helpers.PlayParticle(PreparingPfx, this.gameObject);
        }

        /// <summary>
        /// Override this to define what you want to happen during this stage
        /// </summary>
        public virtual void ActiveAction()
        {
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(ActiveSfxName, this.gameObject);
            }
            Helpers.PlayParticle(ActivePfx, this.gameObject);
        }

        /// <summary>
        /// Override this to define what you want to happen during this stage
        /// </summary>
        public virtual void AfterActivationAction()
        {
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(AfterActivationSfxName, this.gameObject);
            }
            Helpers.PlayParticle(AfterActivationPfx, this.gameObject);
        }

        /// <summary>
        /// Clears every state trigger on each present Animator, so a trigger that was set earlier
        /// and not yet consumed cannot fire after the new one.
        /// </summary>
        protected void ResetAnimationTriggers()
        {
            if (_animator)
            {
                _animator.ResetTrigger("Idle");
                _animator.ResetTrigger("Preparing");
                _animator.ResetTrigger("Active");
                _animator.ResetTrigger("AfterActivation");
            }
            if (_animator2)
            {
                _animator2.ResetTrigger("Idle");
                _animator2.ResetTrigger("Preparing");
                _animator2.ResetTrigger("Active");
                _animator2.ResetTrigger("AfterActivation");
            }
            if (_animator3)
            {
                _animator3.ResetTrigger("Idle");
                _animator3.ResetTrigger("Preparing");
                _animator3.ResetTrigger("Active");
                _animator3.ResetTrigger("AfterActivation");
            }
            if (_animator4)
            {
                _animator4.ResetTrigger("Idle");
                _animator4.ResetTrigger("Preparing");
                _animator4.ResetTrigger("Active");
                _animator4.ResetTrigger("AfterActivation");
            }
        }

        /// <summary>
        /// Lasts until the next Reset, which restores IsActivated.
        /// </summary>
        public void SetActivated()
        {
            _isActivated = true;
        }

        public void SetInactivated()
        {
            _isActivated = false;
        }

        /// <summary>
        /// Only matters when IsScriptActivated is true; it lets FixedUpdate and OnEnable run the
        /// cycle.
        /// </summary>
        public void AuthorizeScriptActivation()
        {
            _wasScriptActivated = true;
        }

        public void ForbidScriptActivation()
        {
            _wasScriptActivated = false;
        }

        // When object is enabled.
        protected virtual void OnEnable()
        {
            // Skipped on the first enable, which comes before Start; later enables restart from
            // the start state.
            if (Application.isPlaying && _wasStarted) {
                if (IsIdleStartState) {
                    // An unauthorized script-activated hazard is not restarted on enable.
                    if (IsScriptActivated && !_wasScriptActivated)
                    {
                        return;
                    }
                    SetIdle();
                }
                else if (IsActiveStartState)
                {
                    if (IsScriptActivated && !_wasScriptActivated)
                    {
                        return;
                    }
                    SetActive();
                }
            }
        }

        /// <summary>
        /// Resets the hazard on disable.
        /// </summary>
        protected virtual void OnDisable()
        {
            if (Application.isPlaying && _wasStarted) {
                // Reset enters the start state, stops every sound on this object and reloads the
                // timer, so the next enable starts the cycle over.
                Reset();
            }
        }
    }
}
