/*
 * Lights up when an object tagged "EnergyLight" enters its trigger, then counts down and goes dark
 * again. On contact it switches that energy light off, reports achievement progress and calls
 * TurnOn 0.125 s later. TurnOn starts a TurnTime countdown that Update runs down while the state
 * is On, calling TurnOff once it drops below zero if AutomaticTurnOff is set. TurnOnPhase2 swaps
 * the sprite for the fragments and fades the light in, and TurnOff undoes both. Awake must run
 * first, because it creates the state machine and fills in missing references, and Reset
 * re-applies the look on every enable and disable.
 */
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Experimental.Rendering.Universal;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Lantern that is lit by an energy light and turns off after a while
    /// </summary>
    public class EnergyLightLantern : MonoBehaviour
    {
        /// <summary>
        /// Invoked as the last step of TurnOn, just as the next event ends TurnOff; a null event is
        /// skipped.
        /// </summary>
        [SerializeField] private UnityEvent _eventOnTurnOn;
        [SerializeField] private UnityEvent _eventOnTurnOff;

        /// <summary>
        /// Read only by Reset before any state change: On replays the "TurnOn" animator trigger
        /// there only if AutomaticTurnOff is false and TurnTime is above zero.
        /// </summary>
        public LanternStates DefaultState;

        /// <summary>
        /// Created in Awake, so every other method depends on Awake having run.
        /// </summary>
        public MMStateMachine<LanternStates> LanternState;
        public enum LanternStates
        {
            Off,
            On
        }

        /// <summary>
        /// Seconds the lantern stays On before Update turns it off; TurnOn and Reset both reload
        /// the countdown from it.
        /// </summary>
        public float TurnTime = 2f;
        /// <summary>
        /// TurnOnPhase2 swaps visuals only while the child light's intensity is below this, e.g.
        /// 0.1 &lt; 0.2 swaps, 0.5 does not.
        /// </summary>
        public float minLightIntensity = 0.2f;
        public bool DisableLightWhenOff;

        ///ASSETS
        [SerializeField] private LightColorAnimation _lightColorAnimation;
        [SerializeField] private MovementAmplitude _movementAmplitude;
        [SerializeField] private Light2D _light;
        [SerializeField] private SpriteRenderer _spriteRenderer;

        public GameObject Fragments;
        public GameObject LightBall;
        public GameObject ParticleEffect;
        public Vector3 ParticleOffset;
        public bool AutomaticTurnOff = true;

        //Sounds
        [Header("Sounds")]
        public string TurnOnSfxName;
        public string ShiningfxName;
        public string TurnOffSfxName;

        [ReadOnly]
        public string CurrenState;

        /// <summary>
        /// Duration shared by FadeIn in TurnOnPhase2 and FadeOut in TurnOff.
        /// </summary>
        private readonly float _fadeTime = 0.25f;
        protected float _timer;
        private Animator _animator;

        /// <summary>
        /// Set in Awake, which runs before OnEnable, so even the first OnEnable calls Reset with
        /// all references in place.
        /// </summary>
        protected bool _wasStarted;
        /// <summary>
        /// Set by any real TurnOn or TurnOff; Reset uses it to pick the DefaultState branch or the
        /// current-state branch.
        /// </summary>
        protected bool _wasChanged;

        private bool isLanternOn;

        /// <summary>
        /// On awake we grab our animator
        /// </summary>
        public void Awake()
        {
            _animator = GetComponent<Animator>();
            LanternState = new MMStateMachine<LanternStates>(gameObject, false);

            _wasStarted = true;
            _wasChanged = false;

            // Each fallback looks under LightBall: its first child holds the light and its colour
            // animation, and LightBall itself holds the movement, so LightBall must be set
            // whenever one of these is left empty.
            if (_spriteRenderer == null)
            {
                _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            }

            if (_light == null)
            {
                _light = LightBall.transform.GetChild(0).GetComponent<Light2D>();
            }

            if (_lightColorAnimation == null)
            {
                _lightColorAnimation = LightBall.transform.GetChild(0).GetComponent<LightColorAnimation>();
            }

            if (_movementAmplitude == null)
            {
                _movementAmplitude = LightBall.GetComponent<MovementAmplitude>();
            }
        }

        /// <summary>
        /// Turns the lantern off
        /// </summary>
        public void TurnOff()
        {
            // Early return keeps repeated calls from replaying the animation, sound and event.
            if (LanternState.CurrentState == LanternStates.Off)
            {
                return;
            }
            LanternState.ChangeState(LanternStates.Off);
            _wasChanged = true;
            // Shows the sprite and hides the fragments, undoing what TurnOnPhase2 did.
            _spriteRenderer.enabled = true;
            Fragments.SetActive(false);

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("TurnOff");
            // The light is disabled only in the fade callback, so the fade-out stays visible
            // before it goes off.
            _lightColorAnimation.FadeOut(_fadeTime, () =>
            {
                if (DisableLightWhenOff)
                {
                    _light.enabled = false;
                }
            });

            _movementAmplitude.enabled = false;

            SoundManager.Instance.PlaySound(TurnOffSfxName, gameObject);
            _eventOnTurnOff?.Invoke();
        }

        public void TurnOffPhase2()
        {

        }

        /// <summary>
        /// Turns the lantern on
        /// </summary>
        public void TurnOn()
        {
            if (LanternState.CurrentState == LanternStates.On)
            {
                return;
            }
            // Re-enables the light first, since TurnOff may have disabled it when
            // DisableLightWhenOff is set.
            _light.enabled = true;
            LanternState.ChangeState(LanternStates.On);
            _wasChanged = true;

            if (ParticleEffect != null)
            {
                Helpers.PlayParticle(ParticleEffect, gameObject, false, false, ParticleOffset);
            }
            // Restarts the countdown that Update decrements while On.
            _timer = TurnTime;
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("TurnOn");
            SoundManager.Instance.PlaySound(TurnOnSfxName, gameObject);
            _eventOnTurnOn?.Invoke();
        }


        public void TurnOnPhase2()
        {
            // Reads the light straight from LightBall's first child, the same object the Awake
            // fallback uses for _light.
            if (LightBall.transform.GetChild(0).GetComponent<Light2D>().intensity < minLightIntensity)
            {
                _spriteRenderer.enabled = false;
                Fragments.SetActive(true);
                _lightColorAnimation.FadeIn(_fadeTime);
                _movementAmplitude.enabled = true;
            }
        }

        protected void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.gameObject.CompareTag("EnergyLight"))
            {
                collider.gameObject.GetComponent<EnergyLight>().TurnOffEnergyLight();
                // TurnOn is called by name after 0.125 s; progress is reported on each entry,
                // whatever state the lantern is in.
                Invoke("TurnOn", 0.125f);
                AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.GUIDING_LIGHTS, 1);
            }
        }

        protected void OnTriggerExit2D(Collider2D collider)
        {
        }

        public void Update()
        {
            if (LanternState.CurrentState == LanternStates.On)
            {
                _timer -= Time.deltaTime;
                // With TurnTime 2, the first frame after two seconds makes the timer negative and
                // triggers TurnOff.
                if (AutomaticTurnOff && _timer < 0f)
                {
                    TurnOff();
                }
            }
        }

        protected void Reset()
        {
            // Before any change, only the default state decides; after one, an On lantern replays
            // its trigger and gets a full countdown, and an Off one has its light intensity set to
            // zero.
            if (!_wasChanged)
            {
                if (!AutomaticTurnOff && DefaultState == LanternStates.On && TurnTime > 0f)
                {
                    Helpers.ResetParameters(_animator);
                    _animator.SetTrigger("TurnOn");
                }
            }
            else
            {
                if (LanternState.CurrentState == LanternStates.On)
                {
                    Helpers.ResetParameters(_animator);
                    _animator.SetTrigger("TurnOn");
                    _timer = TurnTime;
                }
                else
                {
                    _light.intensity = 0f;
                }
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
    }
}
