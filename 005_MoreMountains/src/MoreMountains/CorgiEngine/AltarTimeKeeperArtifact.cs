/*
 * Handles an artifact pickup at an altar. Activate raises an unlockables event for UnlockableID,
 * updates an achievement, caches the first player and shows the start particles. After 0.01 s the
 * start particles stop and the follow-up particle object is shown. Unlike the ability altar, the
 * player is not moved along a spline here. SetActivated restores the lit look, and SetInactivated
 * switches off the altar's collider and interaction.
 */
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;
using Pixelplacement;
using UnityEngine.Events;
using Rewired;
using JALVIBEX.ConsoleManagers.Achievements;

namespace MoreMountains.CorgiEngine
{
    public class AltarTimeKeeperArtifact : MonoBehaviour
    {
    
        public string UnlockableID;
        public float LevitateDelay = 0.2f;
        public float FallSplinePercentage = 0.7f;
        public UnityEvent EventOnActivate;
        [Space(10)]
        public float LevitateUpSpeed = 0.01f;
        [Space(10)]
        [Header("Particles")]
        public GameObject ActivationStartPFX;
        public GameObject ParticleObject;

        public const float FadeInTime = 0.75f;
        public const float FadeOutTime = 0.75f;

        private GameObject _player;
        private Animator _playerAnimator;
        private BGCharacter _playerCharacter;
        private float _splineProgress;
    
        public void Activate()
        {
            // The unlock event and achievement are sent first, before any visual step, so they
            // happen even if the particle objects are left unset.
            MMEventManager.TriggerEvent(new UnlockablesEvent(UnlockableID));
            AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.AMBITIOUS_ARCHIVIST);

            // Only the first player in LevelManager is taken, so the list must not be empty.
            _player = LevelManager.Instance.Players[0].gameObject;
            _playerAnimator = _player.GetComponent<Animator>();
            _playerCharacter = _player.GetComponent<BGCharacter>();
        
            if (ActivationStartPFX)
            {
                ActivationStartPFX.SetActive(true);
            }
        
            StartCoroutine(ActivateNewAbility(0.01f));
        }

        protected IEnumerator ActivateNewAbility(float delay)
        {
            yield return new WaitForSeconds(delay);

            if (ActivationStartPFX)
            {
                // Needs a ParticleSystem on the start-effect object.
                ActivationStartPFX.GetComponent<ParticleSystem>().Stop();
            }

            if (ParticleObject)
            {
                ParticleObject.SetActive(true);
            }

            StartCoroutine(ShowGainedAbilityMenu());
        }
       
        protected IEnumerator ShowGainedAbilityMenu()
        {
            yield return new WaitForSeconds(1.5f);
        }

        protected IEnumerator FallDown(float delay)
        {
            yield return new WaitForSeconds(delay);
            Singleton<BGLevelManager>.Instance.UnFreezeAllCharacters();
            PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
            Singleton<InputManager>.Instance.InputDetectionActive = true;
        }
    
        public void SetActivated()
        {
            if (ActivationStartPFX)
            {
                ActivationStartPFX.SetActive(true);
            }
        }

        public void SetInactivated()
        {
            // Needs both a BoxCollider2D and an InteractableItem on this object.
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
            gameObject.GetComponent<InteractableItem>().Enabled = false;
        }


    }
}
