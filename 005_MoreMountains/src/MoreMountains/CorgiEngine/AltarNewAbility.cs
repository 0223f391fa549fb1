/*
 * Plays an ability-unlock sequence at an altar. The first player is attached to a spline and
 * levitated along it. Once progress passes FallSplinePercentage, the chosen ability is unlocked
 * and an achievement is updated; the player is then dropped back with gravity and input restored,
 * and the gained-ability menu opens before the game is paused. Activate must run first, because it
 * caches the player, animator and character that every coroutine here uses. The coroutines chain
 * in a fixed order: LevitatePlayer starts ActivateNewAbility once, and that starts FallDown and
 * ShowGainedAbilityMenu side by side.
 */
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;
using Pixelplacement;
using UnityEngine.Events;
using JALVIBEX.ConsoleManagers.Achievements;

namespace MoreMountains.CorgiEngine
{
    public class AltarNewAbility : MonoBehaviour
    {
        /// <summary>
        /// Selects which unlock call and achievement ActivateNewAbility makes; every value has its
        /// own case in that switch.
        /// </summary>
        public enum AbilitiesToUnlock
        {
        DoubleJump,
        Dash,
        Megastomp,
        TimeFreeze,
        EnergyBomb,
        EnergyLight,
        CrystalCollector
        }
    
        /// <summary>
        /// Set in the inspector, read when ActivateNewAbility runs, and passed on to the
        /// gained-ability menu.
        /// </summary>
        public AbilitiesToUnlock UnlockAbility;
        public GameObject PlayerActivateSpline;
        /// <summary>
        /// Seconds between Activate and the start of levitation; gravity is still on during this
        /// wait.
        /// </summary>
        public float LevitateDelay = 0.2f;
        /// <summary>
        /// Threshold on the raw 0-to-1 spline progress, compared after each increment; crossing it
        /// starts the unlock.
        /// </summary>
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
        /// <summary>
        /// Raw input to the easing curve; the eased value, not this one, is what moves the
        /// follower.
        /// </summary>
        private float _splineProgress;
    
        public void Activate()
        {
            // Only the first player in LevelManager is used, so the players list must not be
            // empty.
            _player = LevelManager.Instance.Players[0].gameObject;
            _playerAnimator = _player.GetComponent<Animator>();
            _playerCharacter = _player.GetComponent<BGCharacter>();
            _player.GetComponent<BGCharacterHorizontalMovement>().SetPlayerStand(true);
            // Binds follower 0 to the player's transform so the spline moves the player, before
            // the follower is reset and the spline activated.
            PlayerActivateSpline.GetComponent<Spline>().followers[0].target = _player.transform;
            _splineProgress = 0f;
            PlayerActivateSpline.GetComponent<Spline>().ResetFollower(0, false, false);
            PlayerActivateSpline.GetComponent<Spline>().SetActive(true);
        
            // Hair stays disabled until FallDown enables it again.
            _playerCharacter.GetHairController().DisableHair();
            Helpers.ResetParameters(_playerAnimator);
            // NewAbilityStart stays true until FallDown swaps it for NewAbilityEnd.
            MMAnimator.UpdateAnimatorBool(_playerAnimator, "NewAbilityStart", true, _playerCharacter._animatorParameters);

            if (ActivationStartPFX)
            {
                ActivationStartPFX.SetActive(true);
            }

            // Runs as a coroutine on this component, so deactivating the altar's object stops the
            // sequence midway.
            StartCoroutine(LevitatePlayer(LevitateDelay));
        }
    
        protected IEnumerator LevitatePlayer(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Gravity is switched off so the controller does not pull the player off the spline;
            // FallDown switches it back on.
            _player.GetComponent<BGCorgiController>().GravityActive(false);
            
            // Keeps the unlock to a single start, even though progress stays above the threshold
            // on every later frame.
            bool wasTimeSwitchTriggered = false;
            while (_splineProgress < 1)
            {
                // Feeds progress through the follower's own easing type and multiplier; Clamp01
                // cuts off any eased value outside 0 to 1.
                PlayerActivateSpline.GetComponent<Spline>().followers[0].percentage = Mathf.Clamp01(MMEasing.GetEaseValue(PlayerActivateSpline.GetComponent<Spline>().followers[0].EasingType, _splineProgress, PlayerActivateSpline.GetComponent<Spline>().followers[0].EasingMultiplicator));

                _splineProgress += LevitateUpSpeed * Time.deltaTime;

                if (_splineProgress > FallSplinePercentage && !wasTimeSwitchTriggered)
                {
                    // Timing from here: the unlock runs after 0.01 s and the fall 0.75 s after
                    // that. The menu and pause follow 1.5 s after the unlock.
                    StartCoroutine(ActivateNewAbility(0.01f));
                    wasTimeSwitchTriggered = true;
                }
                yield return null;
            }
        }

        protected IEnumerator ActivateNewAbility(float delay)
        {
            yield return new WaitForSeconds(delay);
            
            if (ActivationStartPFX)
            {
                // Needs a ParticleSystem on the start-effect object.
                this.ActivationStartPFX.GetComponent<ParticleSystem>().Stop();
            }
            
            if (ParticleObject)
            {
                ParticleObject.SetActive(true);
            }

            switch (UnlockAbility)
            {
                case AbilitiesToUnlock.DoubleJump:
                    GameManager.Instance.GameEvents.UnlockDoubleJumpAbility();
                    AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.HIGH_GROUND_COVERED);
                    // Only the double-jump case also switches on the objects tagged
                    // EnableAfterDoubleJump.
                    Helpers.SetActiveByTag("EnableAfterDoubleJump", true);
                    break;

                case AbilitiesToUnlock.Dash:
                    GameManager.Instance.GameEvents.UnlockDashAbility();
                    AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.FAST_AND_FURIOUS);
                    break;

                case AbilitiesToUnlock.EnergyBomb:
                    GameManager.Instance.GameEvents.UnlockBombAbility();
                    AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.ARSENAL_OF_LIGHT);
                    break;

                case AbilitiesToUnlock.EnergyLight:
                    GameManager.Instance.GameEvents.UnlockEnergyLight();
                    AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.PIERCE_THE_DARKNESS);
                    break;

                case AbilitiesToUnlock.Megastomp:
                    GameManager.Instance.GameEvents.UnlockMegastompAbility();
                    AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.GROUNDBREAKING);
                    break;

                case AbilitiesToUnlock.TimeFreeze:
                    GameManager.Instance.GameEvents.UnlockTimeFreezeAbility();
                    AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.FREEZE);
                    break;

                case AbilitiesToUnlock.CrystalCollector:
                    GameManager.Instance.GameEvents.UnlockCrystalCollectorAbility();
                    AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.SPARK_OF_HOPE);
                    break;
            }
        
            // Both start together, so the player is released at 0.75 s and the game is paused only
            // at 1.5 s.
            StartCoroutine(FallDown(FadeOutTime));
            StartCoroutine(ShowGainedAbilityMenu(UnlockAbility));
        }
    
        protected IEnumerator ShowGainedAbilityMenu(AbilitiesToUnlock abilityUnlocked)
        {
            yield return new WaitForSeconds(1.5f);
            // The menu is filled before the open event is sent, so it shows the ability just
            // unlocked.
            Singleton<GainedAbilityMenuController>.Instance.Populate(abilityUnlocked);
            Doozy.Engine.GameEventMessage.SendEvent("OpenGainedAbilityMenu");
            GameManager.Instance.InvokePauseGame();
        }

        protected IEnumerator FallDown(float delay)
        {
            yield return new WaitForSeconds(delay);
            // The start bool is cleared before the end bool is set, so the two are never true
            // together.
            MMAnimator.UpdateAnimatorBool(_playerAnimator, "NewAbilityStart", false, _playerCharacter._animatorParameters);
            MMAnimator.UpdateAnimatorBool(_playerAnimator, "NewAbilityEnd", true, _playerCharacter._animatorParameters);
            
            _playerCharacter.GetHairController().EnableHair();
            // Gives control back: gravity on, the spline off, all characters unfrozen, and player
            // input and input detection re-enabled.
            _player.GetComponent<BGCorgiController>().GravityActive(true);
            PlayerActivateSpline.GetComponent<Spline>().SetActive(false);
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
