/*
 * A two-state switch driven by 2D trigger overlaps from colliders that match a layer mask and,
 * optionally, a tag. Entering turns it on and leaving turns it off. Each change sets an Animator
 * trigger, mirrors the state into an optional StateComponent, runs the custom hooks and plays a
 * sound and an optional spawned effect. The On and Off UnityEvents fire after a delay through
 * coroutines, either straight from TurnOn/TurnOff or, when the FromAnimation flags are set, only
 * when something else calls InvokeEventOn/InvokeEventOff. The Init and Set methods change state
 * without animation, events or effects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A Button that has two states (on/off) that's supposed to interact with stuff, like a switch or a door.
    /// </summary> 
    public class ButtonInteractable : MonoBehaviour, Saveable
    {
        public enum States {Off, On}

        /// <summary>
        /// Created in Awake with events off. The Init methods create it themselves if they run
        /// before Awake.
        /// </summary>
        public MMStateMachine<States> State;
    
        /// <summary>
        /// Empty accepts any tag; otherwise the collider's tag must match exactly.
        /// </summary>
        public string TargetLayerTag = "";
        public LayerMask TargetLayerMask;
        /// <summary>
        /// When true, staying in the trigger keeps calling TurnOn, and TurnOn then repeats its full
        /// sequence even while already On.
        /// </summary>
        public bool CheckOnStayInTrigger = false;
        
        public Motion OffAnimation;
        public Motion OnAnimation;
        public UnityEvent EventOnOn;
        public UnityEvent EventOnOff;
        /// <summary>
        /// Seconds waited by the coroutines before invoking EventOnOn and EventOnOff.
        /// </summary>
        public float DelayToInvokeEventOn = 0f;
        public float DelayToInvokeEventOff = 0f;

        public GameObject TurnOnEffect;
        public GameObject TurnOffEffect;

        [Space(10f)] [Header("Audio")]
        public string TurnOnSfxName; 
        public string TurnOffSfxName;
        
        [Space(10f)] [ReadOnly] public string CurrentState;
        
        /// <summary>
        /// When true, TurnOn and TurnOff leave the events to another caller, such as an animation;
        /// when false they invoke the events themselves.
        /// </summary>
        public bool EventOnOnTriggeredFromAnimation = true;   
        public bool EventOnOffTriggeredFromAnimation = true; 
        
        protected Animator _animator;
        protected Collider2D _colliderOnTrigger;
        protected StateComponent _stateComponent;
        protected bool _wasStarted = false;

        public virtual void Awake()
        {
            _animator = GetComponent<Animator>();
            
            if (_animator)
            {
                Helpers.ResetParameters(_animator);    
            }
            
            // Forces Off before InitState, so InitState always takes the Off branch here.
            // _stateComponent is fetched only afterwards, so this first Off is not pushed to it.
            State = new MMStateMachine<States>(gameObject, false);
            State.ChangeState(States.Off);
            InitState();
            
            _stateComponent = GetComponent<StateComponent>();
        }

        protected void Start() 
        {
            _wasStarted = true;
        }
        
        public virtual void InitState()
        {
            // Dispatches on the current state so the matching Init method reapplies it without
            // effects.
            if (State != null)
            {
                if (State.CurrentState == States.Off)
                {
                    InitStateOff();
                }
                else if (State.CurrentState == States.On)
                {
                    InitStateOn();
                }
            }
        }

        public virtual void InitStateOn()
        {
            if (State == null)
            {
                // Builds the machine if this runs before Awake has created it.
                State = new MMStateMachine<States>(gameObject, false);
            }
            State.ChangeState(States.On);
            if (_stateComponent)
            {
                _stateComponent.SetState((int) States.On);    
            }
        }

        public virtual void InitStateOff()
        {
            if (State == null)
            {
                State = new MMStateMachine<States>(gameObject, false);
            }
            State.ChangeState(States.Off);
            if (_stateComponent)
            {
                _stateComponent.SetState((int)States.Off);    
            }
        }

        public virtual void TurnOn()
        {
            // Runs when the state is not already On, or on every call when CheckOnStayInTrigger is
            // set.
            if ((State != null && State.CurrentState != States.On) || CheckOnStayInTrigger)
            {
                if (_animator)
                {
                    // Parameters are reset before setting the trigger so only TurnOn is pending.
                    Helpers.ResetParameters(_animator);
                    _animator.SetTrigger("TurnOn");    
                }

                State.ChangeState(States.On);
                
                if (_stateComponent)
                {
                    _stateComponent.SetState((int)States.On);    
                }
            
                if (!EventOnOnTriggeredFromAnimation)
                {
                    InvokeEventOn();    
                }
                TurnOnCustomEvent();

                OnEffects();
            }
        }
    
        public virtual void TurnOnCustomEvent() {}

        public virtual void TurnOff()
        {
            // There is no stay override here, so TurnOff acts only on a real change from On.
            if (State != null && State.CurrentState != States.Off)
            {
                if (_animator)
                {
                    Helpers.ResetParameters(_animator);
                    _animator.SetTrigger("TurnOff");   
                }
                
                State.ChangeState(States.Off);
                
                if (_stateComponent)
                {
                    _stateComponent.SetState((int)States.Off);    
                }

                if (!EventOnOffTriggeredFromAnimation)
                {
                    InvokeEventOff();    
                }
                TurnOffCustomEvent();

                OffEffects();
            }
        }
    
        public virtual void TurnOffCustomEvent() {}

        protected virtual void Update()
        {
        }

        /// <summary>
        /// Reports Off while the machine doesn't exist. The int follows the enum order: Off is 0
        /// and On is 1.
        /// </summary>
        public virtual int GetState()
        {
            if (State != null)
            {
                return (int)State.CurrentState;
            }

            return (int) States.Off;
        }
    
        /// <summary>
        /// Does nothing before the machine exists. The int is cast to States, with 0 meaning Off
        /// and 1 meaning On.
        /// </summary>
        public virtual void SetState(int state)
        {
            if (State != null)
            {
                State.ChangeState((States) state);
                if (_stateComponent)
                {
                    _stateComponent.SetState((int)state);
                }
            }
        }
        public virtual void SetStateOn()
        {
            InitStateOn();
        }
        public virtual void SetStateOff()
        {
            InitStateOff();
        }

        public virtual void InvokeEventOn()
        {
            // StartCoroutine cannot run on an inactive object, so the On event checks
            // activeInHierarchy. The Off path has no such check.
            if (EventOnOn != null && gameObject.activeInHierarchy)
            {
                StartCoroutine(InvokeEventOnWithDelay(DelayToInvokeEventOn));
            }
        }
    
        public virtual void InvokeEventOff()
        {
            if (EventOnOff != null)
            {
                StartCoroutine(InvokeEventOffWithDelay(DelayToInvokeEventOff));
            }
        }

        /// <summary>
        /// Layer check first, then the optional tag check. The collider that passes both is
        /// remembered before TurnOn.
        /// </summary>
        protected virtual void OnTriggerEnter2D(Collider2D collider)
        {
            // if the object is not the Player, we do nothing and exit.
            if (!MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
            {
                return;
            }
            // We return nothing if the gameObject's tag isn't in the mask
            if (TargetLayerTag != "" && (collider.tag != TargetLayerTag))
            {
                return;
            }
            
            _colliderOnTrigger = collider;
            TurnOn();
        }

        protected virtual void OnTriggerStay2D(Collider2D collider)
        {
            // if the object is not the Player, we do nothing and exit.
            if (!CheckOnStayInTrigger)
            {
                return;
            }
            if (!MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
            {
                return;
            }
            // We return nothing if the gameObject's tag isn't in the mask
            if (TargetLayerTag != "" && (collider.tag != TargetLayerTag))
            {
                return;
            }

            _colliderOnTrigger = collider;
            TurnOn();
        }

        /// <summary>
        /// Any matching collider leaving turns the button off, even if other matching colliders are
        /// still inside.
        /// </summary>
        protected virtual void OnTriggerExit2D(Collider2D collider)
        {
            // if the object is not the Player, we do nothing and exit.
            if (!MMLayers.LayerInLayerMask(collider.gameObject.layer, TargetLayerMask))
            {
                return;
            }
            // We return nothing if the gameObject's tag isn't in the mask
            if (TargetLayerTag != "" && (collider.tag != TargetLayerTag))
            {
                return;
            }
            _colliderOnTrigger = collider;
            TurnOff();
        }

        protected virtual IEnumerator InvokeEventOnWithDelay(float delay)
        {
            // The event fires after the delay elapses; the coroutine stops if the object is
            // disabled first.
            yield return new WaitForSeconds(delay);
            EventOnOn.Invoke();
        }

        protected virtual IEnumerator InvokeEventOffWithDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            EventOnOff.Invoke();
        }

        protected virtual void OnEffects()
        {
            // The sound plays whether or not an effect prefab is set. The effect is spawned
            // unparented at the button's position and rotation.
            SoundManager.Instance.PlaySound(TurnOnSfxName, gameObject);
            
            if (TurnOnEffect != null)
            {
                Instantiate(TurnOnEffect, transform.position, transform.rotation);
            }
        }

        protected virtual void OffEffects()
        {
            SoundManager.Instance.PlaySound(TurnOffSfxName, gameObject);

            if (TurnOffEffect != null)
            {
                Instantiate(TurnOffEffect, transform.position, transform.rotation);
            }
        }
    }
}
