/*
 * Plays the crystal activation sequence and can restore the finished or unfinished look. Activate
 * locks the trigger zone, poses the first player and spawns a pooled CrystalConsumer at the
 * player. It then starts chained coroutines. After CrystalConsumeTime the rune lights and player
 * animation switch. After FadeInTime the crystal turns on and its lights fade in. After another
 * FadeInTime the wrapper may move along its path, followed by an optional cinematic. The looped
 * core sound started in RotateCrystal is stopped whenever the object is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MoreMountains.Tools;
using Random = UnityEngine.Random;

namespace MoreMountains.CorgiEngine
{
    public class CrystalActivator : MonoBehaviour
    {
        public GameObject CrystalWrapper;
        public GameObject Crystal;
        public GameObject CrystalLights;
        public GameObject RuneLights;
        public GameObject[] Stones;
        public GameObject CrystalConsumer;

        public UnityEvent EventOnActivate;
        public UnityEvent EventOnActivateByScript;

        public float DelayBeforeCinematic;
        public UnityEvent CinematicEvent;
        /// <summary>
        /// When true, each re-enable also calls InitState on the StateComponent, after the look has
        /// been set from its current state.
        /// </summary>
        public bool DoCallInitStateOnEnable = false;

        /// <summary>
        /// With these values, path movement is authorised 1.1 + 0.75 + 0.75 = 2.6 seconds after
        /// Activate, and CinematicEvent follows DelayBeforeCinematic later.
        /// </summary>
        public const float CrystalConsumeTime       = 1.1f;
        public const float FadeInTime               = 0.75f;
        public const float FadeOutTime              = 0.75f;
        
        [Space(10)]
        [Header("Sounds")]
        public float CrystalSpawnSFXDelay = 0.2f;
        public string CrystalSpawnSFX;
        public string CrystalActivateSFX;
        public string CrystalCoreSFX;
        
        [Space(10)]
        [Header("Particles")]
        public GameObject CrystalTurnOnPFX;
        public GameObject CrystalRotatePFX;
        	

        private GameObject      _player;
        private Animator        _playerAnimator;
        private BGCharacter     _playerCharacter;
        /// <summary>
        /// Stays false until Start, so the first OnEnable, which Unity calls before Start, restores
        /// nothing and OnDisable does not try to stop a sound.
        /// </summary>
        protected bool          _wasStarted;
        protected StateComponent _stateComponent;
        /// <summary>
        /// Handle of the looped core sound, kept so StopLoopSound can stop it; reset to 0 once
        /// stopped.
        /// </summary>
        protected uint			_loopSfxId;
        

        public void Start()
        {
            _stateComponent = GetComponent<StateComponent>();
            _wasStarted     = true;
        }

        public void Activate()
        {
            // In this class only SetInactivated turns the zone and collider back on.
            GetComponent<BGKeyOperatedZone>().enabled   = false;
            GetComponent<BoxCollider2D>().enabled       = false;
            
            // Only the first player in the LevelManager is used; its hair stays hidden through the
            // start animation and is shown again in Activate0.
            _player             = Singleton<LevelManager>.Instance.Players[0].gameObject;
            _playerAnimator     = _player.GetComponent<Animator>();
            _playerCharacter    = _player.GetComponent<BGCharacter>();

            _playerCharacter.GetHairController().DisableHair();
            MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateCrystalActivatorStart", true, _playerCharacter._animatorParameters);

            // The consumer is moved to the player before being enabled, and enabling it resets its
            // progress so a reused pooled object runs again from the start.
            GameObject spawnedConsumer = CFX_SpawnSystem.GetNextObject(this.CrystalConsumer, false);
            spawnedConsumer.transform.position = Singleton<LevelManager>.Instance.Players[0].gameObject.transform.position;
            spawnedConsumer.gameObject.SetActive(true);
            
            // Invoke looks up PlayCrystalSpawnSfx by name, so renaming that method silently drops
            // the delayed sound.
            Invoke("PlayCrystalSpawnSfx", CrystalSpawnSFXDelay);
            StartCoroutine(Activate0(CrystalConsumeTime));
        }
        
    	protected IEnumerator Activate0(float delay)
        {
            yield return new WaitForSeconds(delay);

    	    Helpers.ResetParameters(RuneLights.GetComponent<Animator>());
    	    RuneLights.GetComponent<Animator>().SetTrigger("TurnOn");
            
            MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateCrystalActivatorStart", false, _playerCharacter._animatorParameters);
            MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateCrystalActivatorEnd", true, _playerCharacter._animatorParameters);
            _playerCharacter.GetHairController().EnableHair();
            
            PersistentSingleton<SoundManager>.Instance.PlaySound(CrystalActivateSFX, gameObject);
            StartCoroutine(Activate1(FadeInTime));
        }

        protected void PlayCrystalSpawnSfx()
        {
            if (CrystalSpawnSFX != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(CrystalSpawnSFX, gameObject);
            }
        }

        protected IEnumerator Activate1(float delay)
        {
            // These effects start at once, before the first wait.
            if (CrystalTurnOnPFX)
            {
                CrystalTurnOnPFX.SetActive(true);
            }
            
            if (CrystalRotatePFX)
            {
                CrystalRotatePFX.SetActive(true);
            }
            
            yield return new WaitForSeconds(delay);
            
            Helpers.ResetParameters(Crystal.GetComponent<Animator>());
            Crystal.GetComponent<Animator>().SetTrigger("TurnOn");
            
            CrystalLights.GetComponent<LightColorAnimation>().FadeIn(FadeInTime);

            yield return new WaitForSeconds(delay);
            
            // Bobbing stops at the moment the wrapper is allowed to start moving along its path.
            Crystal.GetComponent<MovementAmplitude>().enabled = false;
            
            CrystalWrapper.GetComponent<BGPathMovement>().AuthorizeMovement();
            
            if (CinematicEvent != null)
            {
                // The cinematic delay counts from the point where path movement was authorised.
                yield return new WaitForSeconds(DelayBeforeCinematic);
                CinematicEvent.Invoke();
            }
        }

        public void RotateCrystal()
        {
            Helpers.ResetParameters(Crystal.GetComponent<Animator>());
            Crystal.GetComponent<Animator>().SetTrigger("Rotate");
            
            for (int i = 0; i < Stones.Length; i ++)
            {
                Stones[i].GetComponent<MovementAmplitude>().enabled = true;
            }
            
            Crystal.GetComponent<MovementAmplitude>().enabled = true;
            
            // An empty sound name or a missing SoundManager skips the loop; otherwise the returned
            // handle is stored for StopLoopSound.
            if (CrystalCoreSFX != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
    	        _loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(CrystalCoreSFX, _loopSfxId,gameObject);
            }
        }

        public void ActivatorEventInvoke()
        {
            if (EventOnActivate != null)
            {
                // During time freeze, EventOnActivate is postponed by the freeze time left, so 3
                // seconds remaining give a 3 second WaitForSeconds in scaled time; the unfreeze
                // and input steps below run at once.
                float delay = 0f;
                if (Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
                    delay = Singleton<BGLevelManager>.Instance.TimeFreezeTimeLeft;
                StartCoroutine(ActivatorEventInvokeTimeFreeze(delay));
            }

            // Both flags are read from the BGKeyOperatedZone on this object.
            if (GetComponent<BGKeyOperatedZone>().UnFreezeCharactersOnEnd)
                Singleton<BGLevelManager>.Instance.UnFreezeAllCharacters();

            if (GetComponent<BGKeyOperatedZone>().EnableInputDetectionOnEnd)
            {
                PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
                Singleton<InputManager>.Instance.InputDetectionActive = true;
            }
        }
        
    	protected IEnumerator ActivatorEventInvokeTimeFreeze(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (EventOnActivate != null)
            {
                EventOnActivate.Invoke();
            }
        }
        public void ActivatorEventInvokeByScript()
        {
            if (EventOnActivateByScript != null)
            {
                EventOnActivateByScript.Invoke();
            }
        }

        /// <summary>
        /// Restores the finished look instantly: a zero-length light fade, the wrapper moved to its
        /// path end, the crystal rotating with its looped sound, and the rune lights set straight
        /// to On.
        /// </summary>
        public void SetActivated()
        {
            // The lights fade is applied only while they are active in the hierarchy.
            if (CrystalLights.activeInHierarchy)
                CrystalLights.GetComponent<LightColorAnimation>().FadeIn(0);

            GetComponent<BGKeyOperatedZone>().enabled = false;
            GetComponent<BoxCollider2D>().enabled = false;
            CrystalWrapper.GetComponent<BGPathMovement>().SetOnEnd();
            RotateCrystal();
            
            if (CrystalRotatePFX)
            {
                CrystalRotatePFX.SetActive(true);
            }
            
            Helpers.ResetParameters(RuneLights.GetComponent<Animator>());
            RuneLights.GetComponent<Animator>().SetTrigger("On");
        }

        /// <summary>
        /// Turns the lights off with no fade, turns the zone and collider back on, restarts the
        /// path and stops the crystal's bobbing.
        /// </summary>
        public void SetInactivated()
        {
            if (CrystalLights.activeInHierarchy)
                CrystalLights.GetComponent<LightColorAnimation>().FadeOut(0);

            GetComponent<BGKeyOperatedZone>().enabled = true;
            GetComponent<BoxCollider2D>().enabled = true;
            CrystalWrapper.GetComponent<BGPathMovement>().Restart();

            Crystal.GetComponent<MovementAmplitude>().enabled = false;
        }

        public void OnEnable()
        {
            // On a re-enable after Start, the look is set again from the saved state.
            if (_wasStarted && _stateComponent)
            {
                if (_stateComponent.State == StateComponent.States.Activated)
                    SetActivated();
                else
                    SetInactivated();

                if (DoCallInitStateOnEnable)
                    _stateComponent.InitState();
            }
        }
        
        private void StopLoopSound()
        {
    	    if (PersistentSingleton<SoundManager>.Instance != null)
    	    {
    		    PersistentSingleton<SoundManager>.Instance.StopLoopedSound(_loopSfxId);
    		    _loopSfxId		= 0;
    	    }
        }

        /// <summary>
        /// Stops the looped sound so it does not outlive the disabled object; StopLoopSound does
        /// nothing when there is no SoundManager.
        /// </summary>
        protected void OnDisable()
        {
    	    if (_wasStarted)
    	    {
    		    StopLoopSound();
    	    }
        }
    }
}
