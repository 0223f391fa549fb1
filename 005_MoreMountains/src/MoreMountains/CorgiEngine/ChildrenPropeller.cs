/*
 * Runs a two-state propeller. TurnOn plays the On animation and sound, records On in both its
 * MMStateMachine and the StateComponent, raises EventOnActivate and starts an ActiveTime
 * countdown. Update calls TurnOff once the countdown drops below zero if AutomaticTurnOff is set,
 * and TurnOff mirrors TurnOn with the Off trigger, sound and event. Reset, run on every enable and
 * disable, restores DefaultState unless a propeller without automatic turn-off has been switched.
 */
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class ChildrenPropeller : MonoBehaviour
    {
        public enum PropellerStates { Off, On}

        public bool AutomaticTurnOff = true;
        public float ActiveTime = 1f;
        public PropellerStates DefaultState;
        public MMStateMachine<PropellerStates> PropellerState;

        public UnityEvent EventOnInactivate;
        public UnityEvent EventOnActivate;

        [Header("Sounds")]
        public string ShowSfxName;
        public string HideSfxName;

        protected Animator _animator;
        protected float _timer;
        protected StateComponent _stateComponent;
        /// <summary>
        /// Set in Awake, which runs before the first OnEnable, so Reset already runs on the first
        /// enable.
        /// </summary>
        protected bool _wasStarted = false;
        /// <summary>
        /// Becomes true after any TurnOn or TurnOff and is never cleared here; with
        /// AutomaticTurnOff off it makes Reset keep the switched state.
        /// </summary>
        protected bool _wasChanged = false;

        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _stateComponent = GetComponent<StateComponent>();
            PropellerState = new MMStateMachine<PropellerStates>(gameObject, false);
            _wasStarted = true;
            _wasChanged = false;
        }

        protected void Update()
        {
            // if the object has timed out, we turn it off
            if (_timer < 0f)
            {
                // if we can't auto turn off, we do nothing
                if (AutomaticTurnOff && (PropellerState.CurrentState == PropellerStates.On) )
                {
                    TurnOff();
                }
            }
            else
            {
                _timer -= Time.deltaTime;
            }
        }

        public void TurnOn()
        {
            if (_wasStarted)
            {
                Helpers.ResetParameters(_animator);
                _animator.SetTrigger("On");
                _timer = ActiveTime;
                PropellerState.ChangeState(PropellerStates.On);
                _stateComponent.SetState((int)StateComponent.States.Activated);
                PlayShowSfx();
                _wasChanged = true;
                EventOnActivate.Invoke();
            }
        }

        public void TurnOff()
        {
            if (_wasStarted)
            {
                // Fetches the components again and starts a new state machine before switching it
                // to Off.
                _animator = GetComponent<Animator>();
                _stateComponent = GetComponent<StateComponent>();
                PropellerState = new MMStateMachine<PropellerStates>(gameObject, false);

                Helpers.ResetParameters(_animator);
                _animator.SetTrigger("Off");
                PropellerState.ChangeState(PropellerStates.Off);
                _stateComponent.SetState((int)StateComponent.States.Inactivated);
                PlayHideSfx();
                _wasChanged = true;
                EventOnInactivate.Invoke();
            } 
        }

        protected void Reset()
        {
            // Reloading the timer here also gives a DefaultState of On a full ActiveTime before
            // the automatic turn-off.
            _timer = ActiveTime;
            if ((_wasChanged) && !AutomaticTurnOff) {
                return;
            }
            Helpers.ResetParameters(_animator);
            PropellerState.ChangeState(DefaultState);
            // Passes the enum's integer value, Off 0 and On 1, straight to the StateComponent.
            _stateComponent.SetState((int)DefaultState);

            if (PropellerState.CurrentState == PropellerStates.On)
            {
                Helpers.ResetParameters(_animator);
                _animator.SetTrigger("On");
            }
            else if (PropellerState.CurrentState == PropellerStates.Off)
            {
                Helpers.ResetParameters(_animator);
                _animator.SetTrigger("Off");
            }
        }

        protected void OnDisable()
        {
            if (_wasStarted)
            {
                Reset();
            }
        }

        protected void OnEnable()
        {
            if (_wasStarted)
            {
                Reset();
            }
        }

        protected void PlayShowSfx()
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(ShowSfxName, gameObject);
        }

        protected void PlayHideSfx()
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(HideSfxName, gameObject);
        }
    }
}
