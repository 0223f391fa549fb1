/*
 * Runs a one-shot crystal fountain: the player activates it, the fountain crystal is consumed, and
 * a later SpawnCrystals call pays out the bonus and gives control back. Activate turns off the key
 * zone and collider, caches the first player and starts the player's activation pose, then
 * Activate0 releases the crystal along its path after CrystalConsumeTime. SpawnCrystals uses the
 * player references that Activate cached, so it must come after Activate; it ends the pose, spawns
 * the reward and, after DelayBeforeUnfreeze, restores input. The StateComponent holds Activated or
 * Inactivated, and OnEnable replays SetActivated or SetInactivated from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A fountain holding a crystal that the player activates to spawn crystals
    /// </summary>
    public class CrystalFountain  : MonoBehaviour 
    {
        public GameObject CrystalWrapper;
        /// <summary>
        /// Needs MovementAmplitude and Animator components: the amplitude motion is switched off
        /// once the crystal is consumed, and the On, Off and TurnOff triggers drive its look.
        /// </summary>
        public GameObject Crystal;
        public GameObject CrystalLights;
        public GameObject Activated;
        public UnityEvent EventOnActivate;
        public UnityEvent EventOnEnd;

        /// <summary>
        /// Seconds between SpawnCrystals and EnablePlayerInput releasing the player and invoking
        /// EventOnEnd.
        /// </summary>
        public float DelayBeforeUnfreeze = 1.85f;

        public const float CrystalConsumeTime = 0.6f;
        public const float FadeInTime = 0.75f;
        public const float FadeOutTime = 0.75f;

        [Space(10f)] 
        [Header("Sounds")]
        public string FountainActivateSFX;
        public string FountainCoreSFX;
        public string FountainCoreStopSFX;
        public string CrystalSpawnSFX;
        public float CrystalSpawnSFXDelay = 0.2f;

        [Space(10f)]
        [Header("Particles")] 
        public GameObject ActivationStartPFX;
        public GameObject CrystalsSpawnPFX;

        /// <summary>
        /// Filled only by Activate from LevelManager's first player; SpawnCrystals reads the
        /// animator and character, so it needs an earlier Activate call.
        /// </summary>
        private GameObject _player;
        private Animator _playerAnimator;
        private BGCharacter _playerCharacter;

        private BonusOnHit _bonusOnHit;
        private BGKeyOperatedZone _keyOperatedZone;

        // Was started
        protected bool _wasStarted = false;
        /// <summary>
        /// May be absent; SpawnCrystals and OnEnable test it before reading State, and without it
        /// OnEnable always falls back to SetInactivated.
        /// </summary>
        protected StateComponent _stateComponent;

        /// <summary>
        /// On Start, initialization
        /// </summary>
        void Start()
        {
            _bonusOnHit = GetComponent<BonusOnHit>();
            _keyOperatedZone = GetComponent<BGKeyOperatedZone>();
            _stateComponent = GetComponent<StateComponent>();

            // Unity calls OnEnable before Start on the first enable, so OnEnable does nothing
            // until the GetComponent lookups above are done and this flag is set.
            _wasStarted = true;
        }

        /// <summary>
        /// On Activate, the player starts consuming the fountain crystal
        /// </summary>
        public void Activate()
        {
            // It means we already consumed the fountain crystal
            _keyOperatedZone.enabled = false;
            // With the key zone and collider off, the fountain cannot be activated again until
            // SetActivated turns both back on.
            GetComponent<BoxCollider2D>().enabled = false;

            _player = LevelManager.Instance.Players[0].gameObject;
            _playerAnimator = _player.GetComponent<Animator>();
            _playerCharacter = _player.GetComponent<BGCharacter>();
            _playerCharacter.GetHairController().DisableHair();

            MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateCrystalActivatorStart", true, _playerCharacter._animatorParameters);

            if(ActivationStartPFX)
            {
                ActivationStartPFX.SetActive(true);
            }

            SoundManager.Instance.PlaySound(FountainActivateSFX, gameObject.transform.parent.gameObject);
            // Example: with CrystalConsumeTime 0.6, the crystal is released and EventOnActivate
            // fires 0.6 seconds after the interaction.
            StartCoroutine(Activate0(CrystalConsumeTime));
        }

        protected IEnumerator Activate0(float delay)
        {
            yield return new WaitForSeconds(delay);

            Crystal.GetComponent<MovementAmplitude>().enabled = false;
            CrystalWrapper.GetComponent<BGPathMovement>().AuthorizeMovement();
            if(EventOnActivate != null)
            {
                EventOnActivate.Invoke();
            }
            StartCoroutine(Helpers.FadeMultipleSprites(Activated, FadeOutTime, 0, false));
            CrystalLights.GetComponent<LightColorAnimation>().FadeOut(FadeOutTime);

        }

        /// <summary>
        /// Each step follows the key zone's own settings, so characters are unfrozen only if the
        /// zone freezes them, and input is re-enabled only if the zone disables it.
        /// </summary>
        private IEnumerator EnablePlayerInput(float delay)
        {
            yield return new WaitForSeconds(delay);

            if (_keyOperatedZone.FreezeCharacters)
            {
                BGLevelManager.Instance.UnFreezeAllCharacters();
            }

            if (_keyOperatedZone.DisableInputDetection)
            {
                BGInputManager.Instance.EnablePlayerInput();
                InputManager.Instance.InputDetectionActive = true;
            }

            if (EventOnEnd != null)
            {
                EventOnEnd.Invoke();
            }
        }

        public void SpawnCrystals()
        {
            // Runs only while the state is Activated and the object is active in the hierarchy,
            // and nothing happens without a StateComponent; since the state is set to Inactivated
            // at the end, a second call does nothing.
            if (_stateComponent && _stateComponent.State == StateComponent.States.Activated && gameObject.activeInHierarchy == true)
            {
                Crystal.GetComponent<Animator>().ResetTrigger("On");
                Crystal.GetComponent<Animator>().SetTrigger("TurnOff");

                if (ActivationStartPFX)
                {
                    ActivationStartPFX.GetComponent<ParticleSystem>().Stop();
                }
                if (CrystalsSpawnPFX)
                {
                    CrystalsSpawnPFX.SetActive(true);
                }

                Invoke("PlayCrystalSpawnSfx", CrystalSpawnSFXDelay);

                // BonusOnHit delivers the crystals; it is fetched in Start from this same object.
                _bonusOnHit.OnHit(false);
                Activated.SetActive(false);

                if (FountainCoreStopSFX != ""
                    && (PersistentSingleton<SoundManager>.Instance != null))
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(FountainCoreStopSFX, gameObject);
                }

                // Swaps the player from the start pose set in Activate to the end pose;
                // _playerAnimator and _playerCharacter are null here if Activate never ran.
                MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateCrystalActivatorStart", false, _playerCharacter._animatorParameters);
                MMAnimator.UpdateAnimatorBool(_playerAnimator, "ActivateCrystalActivatorEnd", true, _playerCharacter._animatorParameters);
                _playerCharacter.GetHairController().EnableHair();

                Debug.Log("SpawnCrystals");
                // Example: with DelayBeforeUnfreeze 1.85, characters unfreeze and EventOnEnd fires
                // 1.85 seconds after the crystals spawn.
                StartCoroutine(EnablePlayerInput(DelayBeforeUnfreeze));
                _stateComponent.SetState((int)StateComponent.States.Inactivated);
            }
        }

        protected void PlayCrystalSpawnSfx()
        {
            SoundManager.Instance.PlaySound(CrystalSpawnSFX, gameObject);
        }

        /// <summary>
        /// Restores the ready look without the usual transitions: the sprite fade takes 0.01
        /// seconds, the light comes up at once, the collider and key zone come on, the crystal is
        /// reset through SetOnEnd and animated again, and the core loop sound starts.
        /// </summary>
        public void SetActivated()
        {
            Activated.SetActive(true);
            if (Activated.activeInHierarchy)
            {
                StartCoroutine(Helpers.FadeMultipleSprites(Activated, .01f, 1, true));
            }

            if (CrystalLights.activeInHierarchy)
            {
                CrystalLights.GetComponent<LightColorAnimation>().FadeIn(0);
            }

            if (ActivationStartPFX)
            {
                ActivationStartPFX.SetActive(true);
            }

            Activated.SetActive(true);
            GetComponent<BGKeyOperatedZone>().enabled = true;
            GetComponent<BoxCollider2D>().enabled = true;

            CrystalWrapper.GetComponent<BGPathMovement>().SetOnEnd();

            Crystal.GetComponent<MovementAmplitude>().enabled = true;
            Crystal.GetComponent<Animator>().ResetTrigger("Off");
            Crystal.GetComponent<Animator>().SetTrigger("On");

            // The stop sound plays before the core sound starts; each is skipped when no name is
            // set or no SoundManager exists.
            if (FountainCoreStopSFX != ""
                && (PersistentSingleton<SoundManager>.Instance != null))
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FountainCoreStopSFX, gameObject);
            }

            if (FountainCoreSFX != ""
                && (PersistentSingleton<SoundManager>.Instance != null))
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FountainCoreSFX, gameObject);
            }
        }

        /// <summary>
        /// Applies the spent look at once: sprites and light are faded out instantly, Activated is
        /// hidden, and the key zone and collider are turned off so the fountain cannot be used
        /// again; the crystal is stilled and set to Off.
        /// </summary>
        public void SetInactivated()
        {
            if (Activated.activeInHierarchy)
            {
                StartCoroutine(Helpers.FadeMultipleSprites(Activated, .01f, 0, true));
            }

            if (CrystalLights.activeInHierarchy)
            {
                CrystalLights.GetComponent<LightColorAnimation>().FadeOut(0, null);
            }

            Activated.SetActive(false);
            GetComponent<BGKeyOperatedZone>().enabled = false;
            GetComponent<BoxCollider2D>().enabled = false;
            
            CrystalWrapper.GetComponent<BGPathMovement>().SetOnEnd();

            Crystal.GetComponent<MovementAmplitude>().enabled = false;
            Crystal.GetComponent<Animator>().ResetTrigger("On");
            Crystal.GetComponent<Animator>().SetTrigger("Off");

            if (FountainCoreStopSFX != ""
                && (PersistentSingleton<SoundManager>.Instance != null))
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FountainCoreStopSFX, gameObject);
            }
        }
        
        /// <summary>
        /// When the object is enabled, restores its activated or inactivated look
        /// </summary>
        public void OnEnable()
        {
            if (_wasStarted == true)
            {
                // Replays the look that the saved state calls for; a missing StateComponent counts
                // as inactivated.
                if (_stateComponent && _stateComponent.State == StateComponent.States.Activated)
                {
                    SetActivated();
                }
                else
                {
                    SetInactivated();
                }
            }
        }

        /// <summary>
        /// When the object is disabled, we play the core stop sound
        /// </summary>
        protected void OnDisable()
        {
            if (FountainCoreStopSFX != ""
                && (PersistentSingleton<SoundManager>.Instance != null))
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FountainCoreStopSFX, gameObject);
            }
        }
    }
}
