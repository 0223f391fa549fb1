/*
 * Drives the time-travel altar. StartMeditate lifts the first player along an optional spline.
 * When progress passes ChangeTimeSplinePercentage, a timed chain of coroutines lights the altar,
 * plays the time-travel effect, asks the game to switch time, shows which era was entered and
 * hands control back. Without PlayerActivateSpline, the levitation, gravity and animation steps
 * are skipped and the switch starts almost at once. StartMeditate caches the player fields shared
 * by all later coroutines, so it must be the entry point; TriggerFirstTeleportAction can arm a
 * one-off first-use action that fires during StopMeditate.
 */
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Pixelplacement;
using TMPro;
using Assets.SimpleLocalization;
using DG.Tweening;

namespace MoreMountains.CorgiEngine
{
    public class AltarTimetravel : MonoBehaviour
    {
        public GameObject Activated;
        public GameObject Lights;
        public GameObject PlayerActivateSpline;
        public float PlayerActivateSplineSpeed = 0.01f;
        public float LevitateDelay = 0.2f;
        /// <summary>
        /// Threshold on the raw 0-to-1 progress, checked after each step; crossing it starts
        /// SwitchTime and the levitation particles.
        /// </summary>
        public float ChangeTimeSplinePercentage = 0.7f;
        [Space(10)]
        [SerializeField] private float _timeDelayToSwitchTime = 1f;
        /// <summary>
        /// When false, StopMeditate leaves characters frozen; the input flag below likewise
        /// controls whether input is re-enabled there.
        /// </summary>
        public bool UnfreezeAllCharactersOnFinish = true;
        public bool EnablePlayerInputOnFinish = true;
        public GameObject CrystalConsumer;
        public Camera CurrentCamera;
        public UnityEvent EventOnEffectStart;
        public UnityEvent EventOnTeleportEnd;
        [Space(10)]
        [Header("Particles")]
        public GameObject StartLevitatingPFX;
        public GameObject CrystalTurnOnPFX;
        [Space(10)]
        [Header("Audio")]
        public string ActivationSfxName;
        [Space(10)]
        public const float CrystalConsumeTime = 0.6f;
        /// <summary>
        /// Seconds between starting the effect in PlayTimeTravel and the body of StopMeditate.
        /// </summary>
        public const float EffectTime = 1.5f;
        public const float EffectSize = 10f;
        public const float FadeInTime = 0.75f;
        public const float FadeOutTime = 0.75f;

        private BGKeyOperatedZone _keyOperatedZone;
        private int _timesUsed;
        private GameObject _player;
        private Animator _playerAnimator;
        private BGCharacter _playerCharacter;
        private float _splineProgress;
        /// <summary>
        /// This flag arms the first-use action, and _firstTeleportWasTriggered records that the
        /// action ran; together they let it run at most once per altar instance.
        /// </summary>
        private bool _firstTeleportAction;
        private bool _firstTeleportWasTriggered;

        private void Awake()
        {
            // Overwrites any camera assigned in the inspector with the main camera.
            CurrentCamera = Camera.main;
            _keyOperatedZone = gameObject.GetComponent<BGKeyOperatedZone>();
        }

        public void StartMeditate()
        {
            _timesUsed++;
            _player = LevelManager.Instance.Players[0].gameObject;
            _playerAnimator = _player.GetComponent<Animator>();
            _playerCharacter = _player.GetComponent<BGCharacter>();
        
            if (PlayerActivateSpline)
            {
                // Binds follower 0 to the player's transform so the spline moves the player;
                // progress restarts at 0 for each use.
                PlayerActivateSpline.GetComponent<Spline>().followers[0].target = _player.transform;
                _splineProgress = 0f;
                PlayerActivateSpline.GetComponent<Spline>().ResetFollower(0, false, false);
                PlayerActivateSpline.GetComponent<Spline>().SetActive(true);
            }
        
        
            // The player is made to stand on both paths, with or without a spline.
            _player.GetComponent<BGCharacterHorizontalMovement>().SetPlayerStand(true);

            if (PlayerActivateSpline)
            {
                _playerCharacter.GetHairController().DisableHair();
                Helpers.ResetParameters(_playerAnimator);
                MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateTimePortalStart", true, _playerCharacter._animatorParameters);

                StartCoroutine(LevitatePlayer(LevitateDelay));
            }
            else
            {
                // No levitation happens without a spline; the short delay keeps the same coroutine
                // path into SwitchTime.
                StartCoroutine(LevitatePlayer(0.01f));
            }
        }
    
        protected IEnumerator LevitatePlayer(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (PlayerActivateSpline)
            {
                // Gravity is off while the spline moves the player; StopMeditate turns it back on.
                _player.GetComponent<BGCorgiController>().GravityActive(false);
                
                bool wasTimeSwitchTriggered = false;
                while (_splineProgress < 1)
                {
                    PlayerActivateSpline.GetComponent<Spline>().followers[0].percentage = Mathf.Clamp01(MMEasing.GetEaseValue(PlayerActivateSpline.GetComponent<Spline>().followers[0].EasingType, _splineProgress, PlayerActivateSpline.GetComponent<Spline>().followers[0].EasingMultiplicator));
                    // A fixed step per frame, not scaled by Time.deltaTime: at 0.01, progress
                    // passes 0.7 after about 70 frames and reaches 1 after about 100.
                    _splineProgress += PlayerActivateSplineSpeed;

                    if (_splineProgress > ChangeTimeSplinePercentage && !wasTimeSwitchTriggered)
                    {
                        StartCoroutine(SwitchTime(0.01f));
                        wasTimeSwitchTriggered = true;

                        // The levitation particles appear together with the time switch, not at
                        // the start of the lift.
                        if (StartLevitatingPFX)
                        {
                            StartLevitatingPFX.SetActive(true);
                        }
                    }
                    yield return null;
                }
            }
            else
            {
                StartCoroutine(SwitchTime(0.01f));
            }
        }

        protected IEnumerator SwitchTime(float delay)
        {
            yield return new WaitForSeconds(delay);

            if (Activated != null)
            {
                this.Activated.SetActive(true);
                // Fades the Activated sprites in to full opacity over FadeInTime, matching the
                // light fade below.
                StartCoroutine(Helpers.FadeMultipleSprites(this.Activated, FadeInTime, 1, false));
            }

            if (Lights != null)
            {
                Lights.GetComponent<LightColorAnimation>().FadeIn(FadeInTime);
            }

            // The activation sound is looked up by ActivationSfxName and played at the altar.
            PersistentSingleton<SoundManager>.Instance.PlaySound(ActivationSfxName, gameObject);
            // PlayTimeTravel waits for the 0.75 s fade-in before starting the effect.
            StartCoroutine(PlayTimeTravel(FadeInTime));
        }
    
        protected IEnumerator PlayTimeTravel(float delay)
        {

            yield return new WaitForSeconds(delay);

            Helpers.GetCameraPlayEffectPosition(LevelManager.Instance.Players[0].gameObject);
            Singleton<TimeTravelTeleportFXController>.Instance.PlayTimeTravelFX();
            // Requests the time switch; the delay passed in comes from the serialized
            // _timeDelayToSwitchTime.
            PersistentSingleton<GameManager>.Instance.GameEvents.SwitchTime(_timeDelayToSwitchTime);
            
            // Timing from the switch trigger: effect at 0.76 s, StopMeditate body at 2.26 s,
            // crystal and message at 3.36 s, player release at 3.46 s, unfreeze and end event at
            // about 4.11 s.
            StartCoroutine(StopMeditate(EffectTime));
        }

        protected IEnumerator StopMeditate(float delay)
        {
            yield return new WaitForSeconds(delay);

            if (EventOnEffectStart != null)
            {
                // Invoked once EffectTime has passed after the effect started.
                EventOnEffectStart.Invoke();
            }

            // Runs the armed first-use action once. Clearing the armed flag here, together with
            // the triggered flag set inside, keeps it from repeating.
            if (_firstTeleportAction && !_firstTeleportWasTriggered)
            {
                FirstTeleportUseAction();
                _firstTeleportAction = false;
            }

            yield return new WaitForSeconds(CrystalConsumeTime - 0.25f);
            yield return new WaitForSeconds(FadeInTime);

            if (CrystalTurnOnPFX)
            {
                CrystalTurnOnPFX.SetActive(true);
            }

            // IsFuture is read more than 2 s after the switch was requested, and picks which
            // localized message is shown.
            if (Singleton<BGLevelManager>.Instance.IsFuture)
                PersistentSingleton<HUDController>.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.TimeZoneMessage, LocalizationManager.Localize("GAMETEXT.ChangeIntoTheFuture"));
            else
                PersistentSingleton<HUDController>.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.TimeZoneMessage, LocalizationManager.Localize("GAMETEXT.ChangeIntoThePast"));

            LightsFadeOut();

            yield return new WaitForSeconds(0.1f);

            // Animation, hair, gravity and spline are restored only when a spline was used,
            // because only that path changed them.
            if (PlayerActivateSpline)
            {
                MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateTimePortalStart", false, _playerCharacter._animatorParameters);
                MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateTimePortalEnd", true, _playerCharacter._animatorParameters);
                
                _playerCharacter.GetHairController().EnableHair();
                _player.GetComponent<BGCorgiController>().GravityActive(true);
                PlayerActivateSpline.GetComponent<Spline>().SetActive(false);
            }

            yield return new WaitForSeconds(0.65f);

            if (UnfreezeAllCharactersOnFinish)
            {
                Singleton<BGLevelManager>.Instance.UnFreezeAllCharacters();
            }

            if (EnablePlayerInputOnFinish)
            {
                PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
                Singleton<InputManager>.Instance.InputDetectionActive = true;
            }
            
            // Cleared at the very end on both paths, leaving both portal bools false for the next
            // use.
            MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateTimePortalEnd", false, _playerCharacter._animatorParameters);

            if (EventOnTeleportEnd != null)
            {
                EventOnTeleportEnd.Invoke();
            }
        }
    
    
        /// <summary>
        /// Acts only when Lights is set: it fades the Activated sprites to 0, fades the lights out
        /// and schedules SetActivatedOff after FadeOutTime. With Lights null nothing is scheduled
        /// from here.
        /// </summary>
        protected void LightsFadeOut()
        {
            if (Lights != null)
            {
                if (Activated != null)
                {
                    StartCoroutine(Helpers.FadeMultipleSprites(this.Activated, FadeInTime, 0, false));
                }
                Lights.GetComponent<LightColorAnimation>().FadeOut(FadeOutTime, null);
            
                Invoke(nameof(SetActivatedOff), FadeOutTime);
            }
        }
        
        protected void SetActivatedOff()
        {
            if (Activated != null)
            {
                this.Activated.SetActive(false);
            }
            // Runs FadeOutTime after LightsFadeOut, once the lights are dark, and resets the level
            // manager's time-zone transition.
            Singleton<BGLevelManager>.Instance.ResetTimeZoneTransition();
        }

        /// <summary>
        /// Only arms the action for the next StopMeditate; it does nothing if the action is already
        /// armed or has already run.
        /// </summary>
        public void TriggerFirstTeleportAction()
        {
            if (!_firstTeleportWasTriggered && !_firstTeleportAction)
            {
                _firstTeleportAction = true;
            }
        }

        private void FirstTeleportUseAction()
        {
            // Only the first object found with the Kiko_Future tag is activated; if none is found,
            // this step is skipped.
            GameObject[] kikoFuture = Helpers.FindObjectsByTag("Kiko_Future");
            if (kikoFuture.Length > 0)
            {
                kikoFuture[0].gameObject.SetActive(true);
            }

            Helpers.SetActiveByTag("St2_DisableAfterFirstTeleport", false);
            Helpers.SetActiveByTag("St2_EnableAfterFirstTeleport", true);
            _firstTeleportWasTriggered = true;

            // Announces the first use of this altar through the MoreMountains event system, after
            // the tagged objects have been switched.
            MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.FirstTimeUseForestLaboratoryTimeAltar));
        }
    }
}
