/*
 * Drives a two-state switch that is turned on from outside and turned off by a timer. Its
 * MMStateMachine holds Off or On. TurnOn and TurnOff change the state, swap every part's sprite
 * from the matching array, play a sound and authorize path movement on parts 0 and 2. Update
 * counts down TimeToStayActive and calls TurnOff when it runs out. InitStateOn, InitStateOff and
 * SetState change the state without firing the activation event, and GetState returns it as an
 * int.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class DashActivator : MonoBehaviour 
    {   

        /// <summary>
        /// Created in Awake if not assigned; GetState and SetState cast between this and an int, so
        /// Off is 0 and On is 1.
        /// </summary>
        public MMStateMachine<States> State;
        public enum States { Off, On }
        /// <summary>
        /// Index i gives the sprite for DashActivatorParts[i], so both sprite arrays need at least
        /// as many entries as there are parts.
        /// </summary>
        public Sprite[] InactiveSprites;
        public Sprite[] ActiveSprites;
        /// <summary>
        /// TurnOn and TurnOff use entries 0 and 2, so at least three parts are needed, and those
        /// two must carry BGPathMovement.
        /// </summary>
        public GameObject[] DashActivatorParts;

        public UnityEvent EventOnActivation;
        public UnityEvent EventOnInactivation;

        [Space(10f)] 
        [Header("Audio")] 
        public string LevitatingSfxName;
        public string TurnOnSfxName;
        public string TurnOffSfxName;

        [Space(10f)] 
        [ReadOnly]
        public string CurrentState;
        /// <summary>
        /// Seconds the switch stays on after TurnOn; zero or less keeps it on until TurnOff is
        /// called elsewhere.
        /// </summary>
        public float TimeToStayActive = 1f;

        protected float _timer;
        protected bool _wasStarted = false;
        

        /// <summary>
        /// Forces Off and applies the Off sprites and sound, so the switch starts off even if State
        /// was already set.
        /// </summary>
        public virtual void Awake()
        {   
            InitializeState();
            State.ChangeState(States.Off);
            InitState();
        }

        protected void Start()
        {
            _wasStarted = true;
        }

        public virtual void InitState()
        {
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

        public void InitStateOn()
        {
            InitializeState();
            State.ChangeState(States.On);

            SetGfxTurnOn();
        }

        public void InitStateOff()
        {
            InitializeState();
            State.ChangeState(States.Off);
            
            SetGfxTurnOff();
        }

        public void TurnOn()
        {
            // While the switch is already On this does nothing, so a second activation does not
            // restart the timer.
            if (State != null && State.CurrentState != States.On)
            {
                State.ChangeState(States.On);
            
                EventOnActivation.Invoke();
                // Example: with TimeToStayActive 1, Update turns the switch off about one second
                // after this.
                _timer = TimeToStayActive;

                SetGfxTurnOn();
                
                DashActivatorParts[0].GetComponent<BGPathMovement>().AuthorizeMovement();
                DashActivatorParts[2].GetComponent<BGPathMovement>().AuthorizeMovement();

            }

        }

        public void TurnOff()
        {
            if (State != null && State.CurrentState != States.Off)
            {
                State.ChangeState(States.Off);

                SetGfxTurnOff();
                DashActivatorParts[0].GetComponent<BGPathMovement>().AuthorizeMovement();
                DashActivatorParts[2].GetComponent<BGPathMovement>().AuthorizeMovement();
            }

        }

        protected void Update()
        {
            _timer -= Time.deltaTime;

            // EventOnInactivation fires only when the timer runs out, not when TurnOff is called
            // directly.
            if (_timer < 0f && State.CurrentState == States.On && TimeToStayActive > 0f)
            {
                EventOnInactivation.Invoke();
                this.TurnOff();
            }
        }

        private void SetGfxTurnOn()
        {
            for (int i = 0; i < DashActivatorParts.Length; i++)
            {
                DashActivatorParts[i].GetComponent<SpriteRenderer>().sprite = ActiveSprites[i];
            }

            SoundManager.Instance.PlaySound(TurnOnSfxName, gameObject);
        }

        private void SetGfxTurnOff()
        {
            for (int i = 0; i < DashActivatorParts.Length; i++)
            {
                DashActivatorParts[i].GetComponent<SpriteRenderer>().sprite = InactiveSprites[i];
            }

            SoundManager.Instance.PlaySound(TurnOffSfxName, gameObject);
        }

        private void InitializeState()
        {
            if(State == null)
            {
                State = new MMStateMachine<States>(gameObject, false);            
            }
        }

        public int GetState()
        {
            return (int)State.CurrentState;
        }

        /// <summary>
        /// Changes only the state; sprites, sounds and events are untouched until InitState applies
        /// the look.
        /// </summary>
        public void SetState(int state)
        {
            if (State != null)
            {
                State.ChangeState((States)state);
            }
        }

        protected void OnEnable()
        {
            // The first enable happens before Start, so the levitating sound plays only on later
            // re-enables.
            if (_wasStarted == true
                && (PersistentSingleton<SoundManager>.Instance != null))
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(LevitatingSfxName, gameObject);
            }
        }

        protected void OnDisable()
        {
            if (_wasStarted == true
                && (PersistentSingleton<SoundManager>.Instance != null))
            {
                PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
            }
        }
    }
}
