/*
 * Drives a crystal switch between an active and an idle look: animator trigger, amplitude
 * movement, lights, rotating particles and a looped core sound. Activate fires EventOnActivation
 * and shows the active look. Unless IsOneTimeUse is set, Update counts down TimeToStayActive. Once
 * the countdown runs out while the attached StateComponent reports Activated, Update fires
 * EventOnInactivation and restores the idle look, which also revives the attached BGHealth.
 * OnEnable reapplies the look matching the StateComponent whenever the object is shown again.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class BombActivator : MonoBehaviour
    {
        public bool IsOneTimeUse;

        public float TimeToStayActive = 1f;

        [Space(10)]
        public GameObject Crystal;
        public GameObject CrystalLights;

        public UnityEvent EventOnActivation;
        public UnityEvent EventOnInactivation;

        [Space(10)]
        [Header("Audio")]
        public string TurnOnSfxName;
        public string TurnOffSfxName;
        public string CrystalActivateSFX;
        public string CrystalCoreSFX;

        [Space(10)]
        [Header("Particles")]
        public GameObject CrystalTurnOnPFX;
        public GameObject CrystalRotatePFX;

        protected float _timer;
        /// <summary>
        /// Set in Start so that OnEnable and OnDisable skip their work on the first enable, which
        /// runs before the components have been fetched.
        /// </summary>
        protected bool _wasStarted;
        protected StateComponent _stateComponent;
        protected BGHealth _health;
        protected uint _loopSfxId;

        private void Start()
        {
            _stateComponent = GetComponent<StateComponent>();
            _health = GetComponent<BGHealth>();
            _wasStarted = true;
        }

        protected void Update()
        {
            if (IsOneTimeUse)
            {
                return;
            }

            _timer -= Time.deltaTime;
            // The StateComponent is only read here, so while it stays Activated after the timer
            // runs out, the inactivation repeats every frame.
            if (_timer < 0 && _stateComponent.State == StateComponent.States.Activated)
            {
                EventOnInactivation.Invoke();
                SetInactivated();
            }
        }

        public void RotateCrystal()
        {
            Helpers.ResetParameters(Crystal.GetComponent<Animator>());
            Crystal.GetComponent<Animator>().SetTrigger("Rotate");
            Crystal.GetComponent<MovementAmplitude>().enabled = true;

            // The looped sound needs a non-empty name and a live SoundManager. The returned id is
            // kept so that StopLoopSound can end the sound.
            if (CrystalCoreSFX != "" && MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                _loopSfxId = MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance
                    .PlayLoopedSound(CrystalCoreSFX, _loopSfxId, gameObject, false);
            }
        }

        public void SetActivated()
        {
            if (CrystalLights && CrystalLights.activeInHierarchy)
            {
                CrystalLights.GetComponent<LightColorAnimation>().FadeIn(0);
            }
            RotateCrystal();
            if (CrystalRotatePFX)
            {
                CrystalRotatePFX.SetActive(true);
            }
            // Each activation restarts the full countdown, so repeated activations extend the
            // active time.
            _timer = TimeToStayActive;

        }

        public void SetInactivated()
        {
            if (CrystalLights && CrystalLights.activeInHierarchy)
            {
                CrystalLights.GetComponent<LightColorAnimation>().FadeOut(0, null);
            }
            if (CrystalRotatePFX)
            {
                CrystalRotatePFX.SetActive(false);
            }
            Helpers.ResetParameters(Crystal.GetComponent<Animator>());
            Crystal.GetComponent<Animator>().SetTrigger("Idle");
            Crystal.GetComponent<MovementAmplitude>().enabled = false;
            StopLoopSound();

            // After each inactivation, Revive restores the attached health, if there is one.
            if (_health)
            {
                _health.Revive();
            }
        }

        public void Activate()
        {
            EventOnActivation.Invoke();
            SetActivated();
        }

        public void OnEnable()
        {
            if (_wasStarted)
            {
                if (_stateComponent && _stateComponent.State == StateComponent.States.Activated)
                {
                    SetActivated();
                }
                else { SetInactivated(); }
            }
        }

        private void StopLoopSound()
        {
            if (MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance
                    .StopLoopedSound(_loopSfxId);
                // The id is cleared only when a SoundManager exists to stop the sound.
                _loopSfxId = 0;
            }
        }

        protected void OnDisable()
        {
            if (_wasStarted)
            {
                StopLoopSound();
            }
        }
    }
}
