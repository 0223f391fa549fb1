/*
 * Switches an AI creature between a normal and an infected look, driven by the level's time zone
 * and the creature's StateComponent. SetVisualParameters gives the infected look only when asked
 * for it while the state is Activated; the methods here ask for it when the level is also in the
 * future. It swaps the Animator controller, fires the chosen look's event and can set the AIBrain
 * to aggressive or normal. SetVisualParametersAutomatically runs on each enable, and
 * SetVisualTimeZoneChange runs on each TimeZoneChanged event. BanishShadow turns an infected
 * creature normal, spawning a shadow beside it and updating achievement progress.
 */
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class VisualStateParameters : MonoBehaviour, MMEventListener<CorgiEngineEvent>
    {
        public enum VisualParametersStates
        {
            Normal,
            Infected
        }

        /// <summary>
        /// One look: the Animator controller to install and an event fired whenever that look is
        /// applied.
        /// </summary>
        [System.Serializable]
        public class VisualParameters
        {
            [Header("Take parameters")]
            public AnimatorOverrideController OverrideAnimator;

            [Space(10)][Header("Event")]
            public UnityEvent EventOnChange;
        }

        [Space(10)] [Header("Normal Parameters")]
        public VisualParameters VisualParametersNormal;
        
        [Space(10)] [Header("Infected Parameters")]
        public VisualParameters VisualParametersInfected;
        
        /// <summary>
        /// Only Shadows[0] is used, as the pooled object BanishShadow spawns.
        /// </summary>
        public GameObject[] Shadows;
        /// <summary>
        /// Added to this creature's position to place the spawned shadow.
        /// </summary>
        public Vector3 SpawnShadowOffset;
        
        [Header("Sounds")] public string BanishSfxName;
        

        SpriteRenderer _spriteRenderer;
        Animator _spriteAnimator;
        AIBrain _brain;
        /// <summary>
        /// Set at the end of Start; until then OnEnable and OnDisable leave event listening alone
        /// and SetVisualParameters does not change behaviour.
        /// </summary>
        bool _isStarted;
        /// <summary>
        /// Rewritten by each SetVisualParameters call; BanishShadow acts only while it is true.
        /// </summary>
        [ReadOnly] public bool IsInfected;
        StateComponent _stateComponent;

        protected  void Start()
        {
            _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            _spriteAnimator = gameObject.GetComponent<Animator>();
            _brain = gameObject.GetComponent<AIBrain>();
            _isStarted = true;
            this.MMEventStartListening<CorgiEngineEvent>();
            _stateComponent = GetComponent<StateComponent>();
        }

        public void SetVisualParameters(VisualParametersStates visualState, bool changeBehavior = true)
        {
            var parameters = VisualParametersNormal;
            // Normal is the default: an Infected request with any state other than Activated falls
            // back to the normal look and clears IsInfected.
            IsInfected = false;
            
            if (visualState == VisualParametersStates.Infected && _stateComponent.State == StateComponent.States.Activated)
            {
                parameters = VisualParametersInfected;
                IsInfected = true;
            }
            
            // Fetched again here because OnEnable's first pass calls this before Start has cached
            // the Animator.
            _spriteAnimator = gameObject.GetComponent<Animator>();

            if (_spriteAnimator)
            {
                // Without an Animator the controller swap is skipped, but the event and behaviour
                // steps still run.
                _spriteAnimator.runtimeAnimatorController = parameters.OverrideAnimator;
            }
            
            if (parameters.EventOnChange != null) parameters.EventOnChange.Invoke();

            if (_isStarted && _brain && changeBehavior)
            {
                // Behaviour follows time zone and state, not the requested look: a Normal request
                // in the future with an Activated state still makes the brain aggressive.
                if (BGLevelManager.Instance.IsFuture && _stateComponent.State == StateComponent.States.Activated)
                {
                    _brain.ChangeBehaviourToAggressive();
                }
                else
                {
                    _brain.ChangeBehaviourToNormal();
                }
            }
        }
        
        /// <summary>
        /// Without an AIBrain, only the future-and-Activated case changes anything here.
        /// </summary>
        public void SetVisualParametersAutomatically()
        {
            if (_brain == null)
            {
                _brain = gameObject.GetComponent<AIBrain>();
            }
            
            if (BGLevelManager.Instance.IsFuture && _stateComponent.State == StateComponent.States.Activated)
            {
                // changeBehavior is false because the behaviour is set explicitly just below.
                SetVisualParameters(VisualParametersStates.Infected, false);

                if (_brain)
                {
                    _brain.ChangeBehaviourToAggressive();
                }
            }
            else
            {
                if (_brain)
                {
                    // Outside the infected case the look follows the brain's current behaviour; an
                    // aggressive brain keeps its current look and only fires its aggressive event.
                    switch (_brain.CurrentBehaviourType)
                    {
                        case AIBrain.BehaviourTypes.Normal:
                            // The default changeBehavior also calls ChangeBehaviourToNormal here
                            // once started, since this branch is not future-and-Activated.
                            SetVisualParameters(VisualParametersStates.Normal);
                            _brain.InvokeEventOnSetNormalBehaviour();
                            break;
                        case AIBrain.BehaviourTypes.Aggressive:
                            _brain.InvokeEventOnSetAggressiveBehaviour();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike SetVisualParametersAutomatically, both branches apply a look and let
        /// SetVisualParameters change behaviour, then fire the brain's matching event.
        /// </summary>
        void SetVisualTimeZoneChange()
        {
            if (BGLevelManager.Instance.IsFuture && _stateComponent.State == StateComponent.States.Activated)
            {
                SetVisualParameters(VisualParametersStates.Infected);

                if (_brain)
                {
                    _brain.InvokeEventOnSetAggressiveBehaviour();
                }
            }
            else
            {
                SetVisualParameters(VisualParametersStates.Normal);

                if (_brain)
                {
                    _brain.InvokeEventOnSetNormalBehaviour();
                }
            }
        }

        public void BanishShadow()
        {
            if (IsInfected)
            {
                // If the pool returns no object, nothing below runs, neither the state change nor
                // the achievements.
                var shadowGo = CFX_SpawnSystem.GetNextObject(Shadows[0]);

                if (shadowGo)
                {
                    Vector3 newPosition = gameObject.transform.position;
                    newPosition += SpawnShadowOffset;
                    shadowGo.transform.position = newPosition;

                    // The spawned object needs child 0 with AIBrain, CharacterFly, BoxCollider2D
                    // and AIShadowInfectedChaser, and a child 1 whose x scale is set to 1.
                    shadowGo.transform.GetChild(0).GetComponent<AIBrain>().SetPlayerAsTargetOnStart = true;

                    Transform child = shadowGo.transform.GetChild(1).transform;
                    Vector3 localScale = child.localScale;
                    localScale.x = 1;

                    child.localScale = localScale;
                    
                    CharacterFly characterFly = shadowGo.transform.GetChild(0).GetComponent<CharacterFly>();
                    // Speed modifiers go back to 1 and the cutscene flag is cleared so the copy
                    // starts with default movement, whatever an earlier use set.
                    characterFly.HorizontalSpeedModifier = 1.0f;
                    characterFly.VerticalSpeedModifier = 1.0f;
                    characterFly.MovementSpeedMultiplier = 1.0f;

                    shadowGo.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
                    
                    shadowGo.transform.GetChild(0).GetComponent<AIShadowInfectedChaser>().IsCutSceneBanishShadow = false;
                    
                    shadowGo.gameObject.SetActive(true);
                    
                    shadowGo.GetComponent<Collider2D>().enabled = true;
                    
                    // Order matters: the state is inactivated first, so behaviour here is chosen
                    // for the inactivated creature.
                    _stateComponent.SetStateInactivated();

                    // With the state inactivated this applies the normal look and clears
                    // IsInfected, so another BanishShadow does nothing until the creature is
                    // infected again.
                    SetVisualParameters(VisualParametersStates.Normal);
                    
                    // Progress for all three achievements is reported on each successful banish.
                    AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.SHADOW_REPELLANT);
                    AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.LIFE_CLEANSER);
                    AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.ANIMAL_SAVIOUR);
                }
            }
        }

        protected void OnEnable()
        {
            // Start subscribes on the first enable; later enables subscribe here once _isStarted
            // is set. OnDisable uses the same check so the two stay paired.
            if (_isStarted)
                this.MMEventStartListening<CorgiEngineEvent>();
            
            // OnEnable runs before the first Start, so components are fetched here for the call
            // below; on that first pass _isStarted is false, so behaviour is left unchanged.
            _brain = gameObject.GetComponent<AIBrain>();
            _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            _stateComponent = GetComponent<StateComponent>();
            SetVisualParametersAutomatically();
        }
        
        protected void OnDisable()
        {
            if (_isStarted)
                this.MMEventStopListening<CorgiEngineEvent>();
        }

        public void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
        {
            // Only TimeZoneChanged events are handled.
            if (corgiEngineEvent.EventType == CorgiEngineEventTypes.TimeZoneChanged)
            {
                SetVisualTimeZoneChange();
            }
        }
    }
}
