/*
 * Declares BGGUIEvent, a one-field event type for the MoreMountains event system, and
 * BGGUIManager, a scene singleton that holds inspector references to HUD counters, info panels,
 * dialogs, prompt and selection objects, and the end, game over, heart piece and new ability
 * screens. The manager receives BGGUIEvent broadcasts only while it is enabled, subscribing in
 * OnEnable and unsubscribing in OnDisable, and OnMMEvent switches on the event's type. Awake
 * caches the first player's BGCharacterInventory through LevelManager, so LevelManager and its
 * player list must be ready before this component awakes. IsTopLevelIngameMenu reads the menu
 * depth from a UIScreenManager reference.
 */
using MoreMountains.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using MoreMountains.InventoryEngine;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine 
{
    /// <summary>
    /// A struct used to send events related to UI
    /// </summary>
    public struct BGGUIEvent
    {
        /// <summary>
        /// This is the only payload the event carries, and OnMMEvent switches on it.
        /// </summary>
        public BGGUIEventTypes EventType;
        
        /// <summary>
        /// Lets a caller build and trigger an event in a single expression.
        /// </summary>
        public BGGUIEvent(BGGUIEventTypes eventType)
        {
            EventType = eventType;
        }
    }
    
    /// <summary>
    /// A singleton in charge of managing the in-game GUI (life bar, points, pause screens, hud, etc)
    /// Other elements (like settings or main menus) should have their own management scripts
    /// </summary>
    public class BGGUIManager : Singleton<BGGUIManager>, MMEventListener<BGGUIEvent>
    {
        [Header("HUD")]
        public GameObject CrystalsInfo;
        public Text[] CrystalsCountText;
        public Text[] HeartPiecesCountText;
        [Header("Bomb")]
        public GameObject BombsInfo;
        public Text[] BombsCountText;
        
        [Header("Shield")]
        public GameObject ShieldInfo;

        [Header("Objective")]
        public Text ObjectiveText;

        [Header("Activate Button")]
        public Sprite ActivateButtonDialog;
        public Sprite ActivateButtonTeleportUnlocked;
        public Sprite ActivateButtonTeleportLocked;

        [Header("References")]
        public GameObject QuestHintButton;
        public GameObject PlaceTitle;
        public GameObject TimeZoneInfo;
        public GameObject SystemTitle;
        public GameObject ObjectiveInfo;
        public GameObject EndScreen;
        public GameObject GameOverScreen;
        public GameObject HeartPieceUIScreen;
        public GameObject HeartPieceUIScreenNormal;
        public GameObject HeartPieceUIScreenMax;
        public GameObject ItemSlotSelection;
        
        [Header("Inventory")]
        public InventoryDisplay TargetInventoryDisplay;

        [Header("Pause Screen")]
        
        [Header("New Abilities")]
        public GameObject NewAbilityUIScreen;
        public GameObject[] NewAbilitiesScreen;
        
        /// <summary>
        /// An auto-property with no logic attached in this class; like any bool, it starts as
        /// false.
        /// </summary>
        public bool HUDEnabled { get; set; }

        /// <summary>
        /// Filled in Awake with the BGCharacterInventory component of LevelManager's first player.
        /// </summary>
        protected BGCharacterInventory _inventory;
        protected AncientInterfaceCrystalCollector _ancientInterfaceCrystalCollector;
        protected BGCharacterHandleWeapon _handleWeapon;
		protected PromptObject _promptObject;
        protected SlotSelection _itemSlotSelection;
        
        protected GameObject _lives;
        protected GameObject _pauseScreenLives;
        protected Animator _lastLifeAnimator;
        [Header("Bindings")]
        public GameObject HUD ;
        public GameObject PauseScreen;
	
        [Header("Developers")]
        public Text DevText;
        /// <summary>
        /// Source of MenuLevel for IsTopLevelIngameMenu.
        /// </summary>
        private UIScreenManager _screenManager;

        private IEnumerator _hidePlaceTitleDialogCo;
        private IEnumerator _hideTimeZoneInfoDialogCo;
        private IEnumerator _hideSystemTitleDialogCo;
        private IEnumerator _hideObjectiveInfoDialogCo;
		
        /// <summary>
        /// Initialization.
        /// </summary>
        protected override void Awake()
        {
            // Needs LevelManager.Instance to exist and its Players to hold at least one entry when
            // this Awake runs; otherwise the indexing or the instance access throws, so
            // LevelManager must set up its players earlier in execution order.
            _inventory = LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>();
        }

        public void InitLivesBar()
        {
        }

        public void RefreshLives(float currentHealth, float minHealth, float maxHealth)
        {

        }
        
        public void InitHud()
        {
        }

        public void RefreshHUD()
        {
        }

        public void RefreshCrystalsCount()
        {

        }

        public void RefreshHeartPiecesCount()
        {

        }

        public void RefreshBombsCount()
        {
        }

        public void HideHUD()
        {
        }

        public void ShowHUD()
        {
        }

        public void ShowHudImmediately()
        {
        }

        public void HideHudImmediately()
        {
        }

        public void SetActivateButtonImageToDialog()
        {
        }

        public void SetActivateButtonImageToTeleportUnlocked()
        {
        }

        public void SetActivateButtonImageToTeleportLocked()
        {
        }

        protected IEnumerator ToggleHUD(float alpha)
        {
            yield return null;
        }

        public void ResetPlaceTitleDialog()
        {
        }

        public void HidePlaceTitleDialog(float delay)
        {
 
        }

        private IEnumerator HidePlaceTitleDialogCo(float delay)
        {
            yield return null;
        }

        public void ResetTimeZoneInfoDialog()
        {
        }

        public void HideTimeZoneInfoDialog(float delay)
        {
            
        }

        private IEnumerator HideTimeZoneInfoDialogCo(float delay)
        {
            yield return null;
        }

        public void ResetObjectiveInfoDialog()
        {
        }

        public void HideObjectiveInfoDialog(float delay)
        {

        }

        private IEnumerator HideObjectiveInfoDialogCo(float delay)
        {
            yield return null;
        }

        public void ShowGameOverScreen(bool state)
        {

        }
        
        public void ShowEndScreen(bool state)
        {

        }

        /// <summary>
        /// Only position, offset and icon are required; the animator controller defaults to null
        /// and every string argument defaults to an empty string.
        /// </summary>
        public void ShowPrompt(Vector2 position, Vector2 offset, Sprite icon, RuntimeAnimatorController iconAnimatorController = null, 
            string iconAnimatorParameter = "", string button1AnimatorParameter = "", string button2AnimatorParameter = "", 
            string promptText = "", string iconCounterText = "")
        {

        }

        public void HidePrompt()
        {
        }

        public void ShowItemSelection()
        {
        }
        
        public void HideItemSelection()
        {
        }

        private void ShowBombs(bool doShow)
        {
        }
        
        private void ShowShield(bool doShow)
        {
        }

        private void ResetLifeAnimationTriggers(Animator lifeAnimator)
        {
            
        }

        private void LifeLost()
        {
        }
        
        private void ShowLastLifeNotification()
        {
        }
        
        private void StopLastLifeNotification()
        {
        }
        
        private void RefillHealth()
        {
        }

        private void IncreaseMaximumHealth()
        {
        }
        
        private void DefaultHeath()
        {

        }
     
        public virtual void SetHUDActive(bool state)
        {
        }
        
        public virtual void SetAvatarActive(bool state)
        {

        }
        
        public virtual void SetPause(bool state)
        {

        }

        public void ShowNewAbility(int id)
        {
        }

        public void HideNewAbility()
        {
        }

        /// <summary>
        /// When the argument is omitted, maxHeartPiece is false.
        /// </summary>
        public void ShowHeartPieceScreen(bool maxHeartPiece=false)
        {
        }

        public void HideHeartPieceScreen()
        {
        }

        public void ShowGameOver()
        {
        }


        public void HideGameOver()
        {
        }

        private IEnumerator HideGameOverWithDelay(float delay)
        {
            yield return null;
        }

        public bool IsTopLevelIngameMenu()
        {
            // Returns true only while the screen manager reports menu level 0.
            return _screenManager.MenuLevel == 0;
        }

        public void HUDToggle()
        {

        }
        
        /// <summary>
        /// The MoreMountains event manager calls this for each BGGUIEvent triggered while this
        /// listener is registered; an event type not listed in the switch leaves it without
        /// matching any case.
        /// </summary>
        public void OnMMEvent(BGGUIEvent guiEvent)
        {
            switch (guiEvent.EventType)
            {
                case BGGUIEventTypes.AncientInterfaceCrystalCollectorSetLevel:
                    break;
                
                case BGGUIEventTypes.ShowBombInfo:
                    break;
                
                case BGGUIEventTypes.HideBombInfo:
                    break;
                
                case BGGUIEventTypes.ShowShieldInfo:
                    break;
                
                case BGGUIEventTypes.HideShieldInfo:
                    break;
                
                case BGGUIEventTypes.LifeLost:
                    break;
                
                case BGGUIEventTypes.RefillHealth:
                    break;
                
                case BGGUIEventTypes.IncreaseMaximumHealth:
                    break;
                
                case BGGUIEventTypes.PlayerRespawn:
                    break;

            }
        }

        protected void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable means a disabled or destroyed
            // manager receives no events and does not stay in the listener list.
            this.MMEventStartListening<BGGUIEvent>();
        }
		
        protected void OnDisable()
        {
            this.MMEventStopListening<BGGUIEvent>();
        }
    }
}
