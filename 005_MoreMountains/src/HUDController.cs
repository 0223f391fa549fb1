/*
 * Runs the player HUD as a persistent singleton that listens for game GUI events and engine events
 * and turns them into changes on UI objects. Health changes pass from the first player's health
 * component into RefreshLives and the life-icon animators, where child i of the lives container
 * stands for life number i+1. The crystal and shard counters read the first player's inventory and
 * crystal collector, which InitHUD caches, so InitHUD has to run once a player exists and before
 * any refresh. Initialize, OnEnable and OnDisable share one subscription flag, so listeners are
 * registered at most once. Fades and letterbox bars run as coroutines on this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Doozy.Engine.UI;
using Doozy.Engine;
using Fungus;

/// <summary>
/// Add this class to a scene to manage the player's lives, crystals, shards, prompts, dialog bubbles and camera effects.
/// </summary>
public class HUDController : PersistentSingleton<HUDController>, MMEventListener<BGGUIEvent>, 
    MMEventListener<CorgiEngineEvent>
{
    #region Variables
    [Header("HUD messages objects")]
    public HUDMessagesController HUDMessagesController;
    
    [Header("Dialog bubbles")]
    public GameObject SayDialogBubble;
    /// <summary>
    /// SetConrollerButtons swaps this animator's controller, along with the NPC and cut-scene
    /// continue animators, to match the current input device.
    /// </summary>
    public ImageCanvasAnimator SayContinueAnimator;
    public GameObject NPCDialogBubble;
    public ImageCanvasAnimator NPCContinueAnimator;
    public GameObject CutSceneDialogBubble;
    public Writer NPCDialogBubbleWriter;
    public Writer SayDialogWriter;
    public Writer CutSceneDialogWriter;
    public ImageCanvasAnimator CutSceneContinueAnimator;

    [Header("Player HUD")]
    /// the player HUD object to enable/disable
    public UIView PlayerHUD;
    /// the development texts hud
    public GameObject DevelopmentTextsHUD;
    /// the player HUD HUDMessages
    public UIView HUDMessages;
    /// the minimap object
    public GameObject Minimap;
    
    [Header("Prompt object")]
    /// Prompt component
    public PromptObject _promptObject;
    /// PointerPrompt component
    public PointerPromptObject _pointerPromptObject;
    
    [Header("Controller")]
    /// controller animator
    public RuntimeAnimatorController ControllerAnimator;
    /// <summary>
    /// SetConrollerButtons picks this when no controller is connected; otherwise it uses
    /// ControllerAnimator.
    /// </summary>
    public RuntimeAnimatorController KeyboardAnimator;
    public RuntimeAnimatorController XboxControllerAnimator;
    public RuntimeAnimatorController PS4ControllerAnimator;
    public RuntimeAnimatorController PS4AsiaControllerAnimator;
    public RuntimeAnimatorController SwitchControllerAnimator;

    [Header("Developers")]
    /// development text (d19 etc)
    public TMP_Text DevText;
    /// scene text in development mode
    public TMP_Text DevSceneNameText;

    [Header("Camera Effects")]
    public Image FadeOverlayImage;
    /// <summary>
    /// ShowLetterboxCamera moves this bar and the bottom one by tweening their RectTransform
    /// anchoredPosition.
    /// </summary>
    public Image CinematicImageTop;
    public Image CinematicImageBottom;
    
    /// <summary>
    /// The lives container below holds one child per life slot, and each child needs an Image and
    /// an Animator. Child 0 also plays the last-life notification.
    /// </summary>
    [Space]
    [Header("Character indicator containers")]
    
    [SerializeField]
    private GameObject _livesInfoContainer;

    /// <summary>
    /// The shared crystals and shards container is shown only while the player's crystal collector
    /// reports a capacity above zero.
    /// </summary>
    [Header("Crystals")]
    [SerializeField]
    private GameObject _crystalsAndShardsContainer;
    [SerializeField]
    private GameObject _crystalsInfoContainer;
    /// target crystals counter text
    [SerializeField]
    private TMP_Text _crystalsCountText;

    [Header("Shards")]
    [SerializeField]
    private GameObject _shardsInfoContainer;
    [SerializeField]
    private TMP_Text _shardsCountText;

    [Space]
    [Header("Abilities cooldown")]
    [SerializeField]
    private GameObject _bombCoolDown;
    [SerializeField]
    private GameObject _dashCoolDown;

    [SerializeField]
    private GameObject _timeFreezeHUD;
    /// <summary>
    /// Its fillAmount is set straight from TimeFreezeBarValue, and Unity keeps that value within 0
    /// to 1.
    /// </summary>
    [SerializeField]
    private Image _timeFreezeCoolDown;
    
    /// <summary>
    /// Cached in Initialize from child 0 of the lives container, which is the slot that stays lit
    /// at one life.
    /// </summary>
    private Animator _lastLifeAnimator;

	/// <summary>
	/// Shared by Initialize, OnEnable and OnDisable so the two listeners are never added twice or
	/// removed when absent.
	/// </summary>
	private bool _subscribedToEvents = false;
    private CanvasGroup _canvasGroup;
    private AncientInterfaceCrystalCollector _ancientInterfaceCrystalCollector;
    private BGCharacterInventory _inventory;
    private BGCharacterHandleWeapon _handleWeapon;
    private IEnumerator _hideObjectiveInfoDialogCo;
    /// <summary>
    /// These coroutine handles are kept so that a new letterbox request can stop the bars' previous
    /// movement first.
    /// </summary>
    private Coroutine _letterBoxTop;
    private Coroutine _letterBoxBottom;

    /// <summary>
    /// HUDToggle flips this flag, and Initialize resets it to true.
    /// </summary>
    public bool HUDEnabled { get; set; }
    public bool DevelopmentHUDEnabled { get; set; }

    #endregion

    #region Init

    /// On Awake, we grab our components and start listening for events
    protected override void Awake()
    {
        // The singleton base setup runs before Initialize touches any components.
        base.Awake();
        Initialize ();
    }

    public void Initialize()
    {
        // Initialize also runs again on each LevelStarted event, and OnEnable subscribes too, so
        // this guard stops duplicate listeners.
        if (!_subscribedToEvents)
		{
			_subscribedToEvents = true;
			EventRegister.MMEventStartListening<BGGUIEvent>(this);
			EventRegister.MMEventStartListening<CorgiEngineEvent>(this);
		}
		
        // Both toggles go back to visible on every Initialize. Only the flags change here; the
        // views themselves are not shown.
        HUDEnabled = true;
        DevelopmentHUDEnabled = true;
        
        _canvasGroup = GetComponent<CanvasGroup>();
        
        // The lives container needs at least one child with an Animator at this point.
        _lastLifeAnimator = _livesInfoContainer.transform.GetChild(0).GetComponent<Animator>();
    }

    public void InitHUD()
    {
        // Only the first player is read, and these cached components back the crystal and shard
        // counters.
        _inventory = LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>();
        _ancientInterfaceCrystalCollector = LevelManager.Instance.Players[0].GetComponent<AncientInterfaceCrystalCollector>();
        
        InitLivesBar();
        ShowHUD();
    }

    public void InitLivesBar()
    {
        // InitialHealth is used rather than CurrentHealth, so the bar shows the starting health
        // when the level begins.
        float currentLives = LevelManager.Instance.Players[0].gameObject.GetComponent<BGHealth>().InitialHealth;
        float maximumLives = LevelManager.Instance.Players[0].gameObject.GetComponent<BGHealth>().MaximumHealth;
        RefreshLives(currentLives, 0, maximumLives);
    }
    
    public void RefreshLives(float currentHealth, float minHealth, float maxHealth)
    {
        // With 8 slots and a maximum of 5, this loop deactivates children 7, 6 and 5, and the next
        // loop activates children 4 to 0.
        for (var i = _livesInfoContainer.transform.childCount - 1; i >= maxHealth; i--)
        {
            _livesInfoContainer.transform.GetChild(i).gameObject.SetActive(false);
        }

        // Index i is cast from maxHealth, but minHealth stays a float, so the comparison is
        // float against int.
        for (var i = (int)maxHealth - 1; i >= minHealth; i--)
        {
            _livesInfoContainer.transform.GetChild(i).gameObject.SetActive(true);
        }
        
        // Visible slots keep their place, but the icon image is switched off at or above current
        // health. With 8 slots and 3 lives, images 7 to 3 go dark and the next loop re-lights 2 to
        // 0, playing RestoreLife on each.
        for (var i = _livesInfoContainer.transform.childCount - 1; i >= currentHealth; i--)
        {
            _livesInfoContainer.transform.GetChild(i).gameObject.GetComponent<Image>().enabled = false;
        }

        for (var i = (int)currentHealth - 1; i >= minHealth; i--)
        {
            _livesInfoContainer.transform.GetChild(i).gameObject.GetComponent<Image>().enabled = true;
            var lifeAnimator = _livesInfoContainer.transform.GetChild(i).gameObject.GetComponent<Animator>();
            ResetLifeAnimationTriggers(lifeAnimator);
            lifeAnimator.SetTrigger("RestoreLife");
        }

        // At exactly one life the last-life warning plays and the method returns. At zero lives
        // neither branch runs, so the warning is left as it was.
        if (currentHealth == 1)
        {
            ShowLastLifeNotification();
            return;
        }

        if (currentHealth > 1)
        {
            StopLastLifeNotification();
        }
    }
    
    public void RefreshHUD()
    {
        RefreshCrystalsCount();
        RefreshShardsCount();
        RefreshHeartPiecesCount();
    }

    public int GetCrystalsCount()
    {
        // Returns the quantity of the item keyed "Crystal" in the player's main inventory.
        return _inventory.MainInventory.GetQuantity("Crystal");
    }
    
    public int GetShardsCount()
    {
        return _inventory.MainInventory.GetQuantity("MonolithShard");
    }
    
    public void RefreshCrystalsCount()
    {
        // Unity's object truth test is false for a destroyed player as well as a null one, so the
        // counter is then left unchanged.
        if (LevelManager.Instance.Players[0] && LevelManager.Instance.Players[0].gameObject)
        {
            // The capacity gate reads the collector from the player each time, but the text uses
            // the collector cached by InitHUD. For example, 4 crystals with capacity 10 shows
            // "4/10".
            if (LevelManager.Instance.Players[0].gameObject.GetComponent<AncientInterfaceCrystalCollector>().GetCurrentCapacity() > 0)
            {
                _crystalsAndShardsContainer.SetActive(true);
                _crystalsInfoContainer.SetActive(true);
                _crystalsCountText.text = GetCrystalsCount() + "/" + _ancientInterfaceCrystalCollector.GetCurrentCapacity();
            }
            else
            {
                _crystalsAndShardsContainer.SetActive(false);
                _crystalsInfoContainer.SetActive(false);
            }
        }
    }
    
    public void RefreshShardsCount()
    {
        if (LevelManager.Instance.Players[0] && LevelManager.Instance.Players[0].gameObject)
        {
            // This uses the same gate as the crystals but never toggles the shared parent
            // container. That is left to RefreshCrystalsCount, which RefreshHUD calls first.
            if (LevelManager.Instance.Players[0].gameObject.GetComponent<AncientInterfaceCrystalCollector>().GetCurrentCapacity() > 0)
            {
                _shardsInfoContainer.SetActive(true);
                _shardsCountText.text = GetShardsCount().ToString();
            }
            else
            {
                _shardsInfoContainer.SetActive(false);
            }
        }
    }

    public void RefreshHeartPiecesCount()
    {
        
    }

    public void ShowPrompt(
        Vector2 position, 
        Vector2 offset, 
        Sprite icon,
        RuntimeAnimatorController iconAnimatorController = null,
        string iconAnimatorParameter = "",
        string button1AnimatorParameter = "",
        string button2AnimatorParameter = "",
        string promptText = "",
        string iconCounterText = "")
    {
        // Passes every argument straight to the prompt component. The optional texts and animator
        // parameters default to empty strings.
        _promptObject.Show(
            position,
            offset,
            icon,
            iconAnimatorController,
            iconAnimatorParameter,
            button1AnimatorParameter,
            button2AnimatorParameter,
            promptText,
            iconCounterText);
    }

    public void HidePrompt()
    {
        _promptObject.Hide();
    }
    
    public void ShowPointerPrompt(
        Vector2 position, 
        Vector2 offset, 
        string pointerLeftText = "",
        string pointerRightText = "",
        string pointerUpText = "",
        string pointerDownText = "")
    {
        // The four optional strings are the texts for the left, right, up and down pointers,
        // passed on in that order.
        _pointerPromptObject.Show(
            position,
            offset,
            pointerLeftText,
            pointerRightText,
            pointerUpText,
            pointerDownText);
    }

    public void HidePointerPrompt()
    {
        _pointerPromptObject.Hide();
    }
    
    #endregion

    #region Visibility
    
    /// <summary>
    /// Call this method to hide GUI indicators or show
    /// </summary>
    public void SetIndicatorsVisible(bool visible)
    {
        // Unlike HUDToggle, this changes the views only and leaves HUDEnabled as it is.
        if (visible)
        {
            PlayerHUD.Show(false);
            HUDMessages.Show(false);
        }
        else
        {
            PlayerHUD.Hide(false);
            HUDMessages.Hide(false);
        }
    }

    #endregion

    #region HUD
    
    public void HideHUD()
    {
        // Nothing is hidden directly here. The named game event "HideHUD" is sent, and whatever
        // listens for it does the work.
        GameEventMessage.SendEvent("HideHUD");
    }

    public void ShowHUD()
    {
        GameEventMessage.SendEvent("ShowHUD");
    }
    
    /// <summary>
    /// Toggles the HUD display
    /// </summary>
    public void HUDToggle()
    {
        // The flag is flipped first because every step below reads its new value.
        HUDEnabled = !HUDEnabled;

        if (HUDEnabled)
        {
            PlayerHUD.Show(false);
        }
        else
        {
            PlayerHUD.Hide(false);
        }
        
        // Only the first child of each prompt is toggled, so the prompt components stay active and
        // can still be shown or hidden.
        Instance._pointerPromptObject.transform.GetChild(0).gameObject.SetActive(HUDEnabled);
        Instance._promptObject.transform.GetChild(0).gameObject.SetActive(HUDEnabled);
        
        // These objects are looked up by name on every toggle, and any that are not found are
        // skipped.
        GameObject cinematicTop = GameObject.Find("CinematicTop");
        GameObject cinematicBottom = GameObject.Find("CinematicBottom");
        
        
        if (!HUDEnabled)
        {
            // While the HUD is hidden the cinematic bars become fully transparent, and when it is
            // shown they return to opaque black.
            Color cinematicColor = new Color(0f, 0f, 0f, 0f);
            if (cinematicTop)
            {
                cinematicTop.GetComponent<Image>().color = cinematicColor;
            }
            if (cinematicBottom)
            {
                cinematicBottom.GetComponent<Image>().color = cinematicColor;
            }
        }
        else
        {
            Color cinematicColor = new Color(0f, 0f, 0f, 1f);
            if (cinematicTop)
            {
                cinematicTop.GetComponent<Image>().color = cinematicColor;
            }
            if (cinematicBottom)
            {
                cinematicBottom.GetComponent<Image>().color = cinematicColor;
            }
        }
        
        GameObject hudScreenCanvas = GameObject.Find("HUDScreenCanvas");

        if (hudScreenCanvas)
        {
            // The screen canvas is hidden through its CanvasGroup alpha, 1 when enabled and 0 when
            // not, rather than by deactivating it.
            hudScreenCanvas.GetComponent<CanvasGroup>().alpha = HUDEnabled ? 1f : 0f;
        }
    }

    /// <summary>
    /// Toggles the development texts hud
    /// </summary>
    public void DevelopmentTextsToggle()
    {
        DevelopmentHUDEnabled = !DevelopmentHUDEnabled;

        if (DevelopmentHUDEnabled)
        {
            DevelopmentTextsHUD.SetActive(true);
        }
        else
        {
            DevelopmentTextsHUD.SetActive(false);
        }
    }

    private void ResetLifeAnimationTriggers(Animator lifeAnimator)
    {
        // All five triggers are cleared before any new one is set, so a trigger left pending
        // earlier cannot fire after the intended one.
        lifeAnimator.ResetTrigger("LastLifeShow");
        lifeAnimator.ResetTrigger("LastLifeHide");
        lifeAnimator.ResetTrigger("LostLife");
        lifeAnimator.ResetTrigger("RestoreLife");
        lifeAnimator.ResetTrigger("DefaultLife");
    }

    private void LifeLost()
    {
        // The slot index equals the health read when the event is handled. With 2 lives left,
        // child 2 (the third icon) plays LostLife.
        int currentHealth = LevelManager.Instance.Players[0].gameObject.GetComponent<BGHealth>().CurrentHealth;
        var lifeAnimator = _livesInfoContainer.transform.GetChild(currentHealth).gameObject.GetComponent<Animator>();
        ResetLifeAnimationTriggers(lifeAnimator);
        lifeAnimator.SetTrigger("LostLife");
    }

    private void ShowLastLifeNotification()
    {
        ResetLifeAnimationTriggers(_lastLifeAnimator);
        _lastLifeAnimator.SetTrigger("LastLifeShow");
    }
    
    private void StopLastLifeNotification()
    {
        ResetLifeAnimationTriggers(_lastLifeAnimator);
        _lastLifeAnimator.SetTrigger("LastLifeHide");
    }

    private void RefillHealth()
    {
        int maximumHealth = LevelManager.Instance.Players[0].gameObject.GetComponent<BGHealth>().MaximumHealth;
        int currentHealth = LevelManager.Instance.Players[0].gameObject.GetComponent<BGHealth>().CurrentHealth;

        // With 2 current lives and a maximum of 5, children 2, 3 and 4 play RestoreLife.
        for (var i = currentHealth; i < maximumHealth; i++)
        {
            var lifeAnimator = _livesInfoContainer.transform.GetChild(i).gameObject.GetComponent<Animator>();
            ResetLifeAnimationTriggers(lifeAnimator);
            lifeAnimator.SetTrigger("RestoreLife");
        }
    }

    private void IncreaseMaximumHealth()
    {
        // Every slot is first set back to DefaultLife, then RefreshLives lays out the new maximum
        // with a minimum of 0 from current health.
        DefaultHeath();
        float currentLives = LevelManager.Instance.Players[0].gameObject.GetComponent<BGHealth>().CurrentHealth;
        float maximumLives = LevelManager.Instance.Players[0].gameObject.GetComponent<BGHealth>().MaximumHealth;
        RefreshLives(currentLives, 0, maximumLives);
    }

    private void DefaultHeath()
    {
        int maximumHealth = LevelManager.Instance.Players[0].gameObject.GetComponent<BGHealth>().MaximumHealth;

        // Slots 0 to maximum−1 get DefaultLife. Slots above the maximum are not touched here.
        for (var i = 0; i < maximumHealth; i++)
        {
            var lifeAnimator = _livesInfoContainer.transform.GetChild(i).gameObject.GetComponent<Animator>();
            ResetLifeAnimationTriggers(lifeAnimator);
            lifeAnimator.SetTrigger("DefaultLife");
        }
    }

    public void FadeInCamera(float fadeDuration = 0.5f, Action OnFinishCallback = null, bool enableInputWhenFinished = true)
    {
        // Input stays in cut-scene mode for the whole fade. The completion callback first
        // re-enables player input if requested, then calls OnFinishCallback if one was given.
        BGInputManager.Instance.SetCutSceneInputMode();
        
        StartCoroutine(MMFade.FadeCanvasGroup(FadeOverlayImage.GetComponent<CanvasGroup>(), fadeDuration, 0f, 1f, true, () =>
        {
            if (enableInputWhenFinished)
            {
                BGInputManager.Instance.EnablePlayerInput();
            }
            
            OnFinishCallback?.Invoke();
        }));
    }
    
    public void FadeOutCamera(float fadeDuration = 0.5f, Action OnFinishCallback = null, bool enableInputWhenFinished = true, bool fadeToWhite = false)
    {
        BGInputManager.Instance.SetCutSceneInputMode();
        
        // The overlay is tinted before the coroutine starts, so the whole fade uses white or
        // black.
        if (fadeToWhite)
        {
            FadeOverlayImage.color = Color.white;
        }
        else
        {
            FadeOverlayImage.color = Color.black;
        }

        StartCoroutine(MMFade.FadeCanvasGroup(FadeOverlayImage.GetComponent<CanvasGroup>(), fadeDuration, 1f, 0f, true, () =>
        {
            if (enableInputWhenFinished)
            {
                BGInputManager.Instance.EnablePlayerInput();
            }
            
            OnFinishCallback?.Invoke();
        }));
    }

    public void ShowLetterboxCamera(float amount = 0.3f, float duration = 0.5f)
    {
        // With the default amount of 0.3, the top bar targets y = −99.9 and the bottom bar y =
        // 0.3·333−100 = −0.1. With an amount of 0, they target 0 and −100.
        Vector3 top = new Vector3(
            0, 
            -amount * 333, 
            0);
        
        Vector3 bottom = new Vector3(
            0, 
            amount * 333 - 100, 
            0);
        
        // Any letterbox movement still running is stopped, so two coroutines never drive the same
        // bar.
        if (_letterBoxTop != null)
        {
            StopCoroutine(_letterBoxTop);
        }

        if (_letterBoxBottom != null)
        {
            StopCoroutine(_letterBoxBottom);
        }

        // Each move starts from the bar's current anchored position, so an interrupted move
        // carries on from where it stopped.
        _letterBoxTop = StartCoroutine(MoveFromTo(
            CinematicImageTop.gameObject, 
            CinematicImageTop.gameObject.GetComponent<RectTransform>().anchoredPosition,
            top,
            duration,
            0.0025f));

        _letterBoxBottom = StartCoroutine(MoveFromTo(
            CinematicImageBottom.gameObject,
            CinematicImageBottom.gameObject.GetComponent<RectTransform>().anchoredPosition,
            bottom,
            duration,
            0.0025f));
    }

    IEnumerator MoveFromTo(GameObject movingObject, Vector3 pointA, Vector3 pointB, float time, float approximationDistance)
    {
        var t = 0f;

        // The loop ends once the bar is closer to the target than approximationDistance.
        var distance = Vector3.Distance(movingObject.GetComponent<RectTransform>().anchoredPosition, pointB);
        while (distance >= approximationDistance)
        {
            distance = Vector3.Distance(movingObject.GetComponent<RectTransform>().anchoredPosition, pointB);
            
            // t grows by deltaTime/time, so after time seconds it reaches 1. Vector3.Lerp clamps t
            // at 1 and holds the bar on the target, and the next distance check ends the loop.
            t += Time.deltaTime / time;
            movingObject.GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(pointA, pointB, t);
            
            yield return null;
        }
    }

    public void SetConrollerButtons()
    {
        // Any connected controller gets the single ControllerAnimator. The device-specific
        // animators above are not picked here.
        if (BGInputManager.Instance.IsControllerConnected())
        {
            SayContinueAnimator.Controller = ControllerAnimator;
            NPCContinueAnimator.Controller = ControllerAnimator;
            CutSceneContinueAnimator.Controller = ControllerAnimator;
        }
        else
        {
            SayContinueAnimator.Controller = KeyboardAnimator;
            NPCContinueAnimator.Controller = KeyboardAnimator;
            CutSceneContinueAnimator.Controller = KeyboardAnimator;
        }
        
        SayContinueAnimator.SetAnimatorParameter(false);
        NPCContinueAnimator.SetAnimatorParameter(false);
        CutSceneContinueAnimator.SetAnimatorParameter(false);
    }

    public void BombInactive()
    {
        // The bomb, dash and time-freeze methods below only switch their HUD objects on or off.
        // The callers decide when.
        _bombCoolDown.SetActive(false);
    }
    
    public void BombActive()
    {
        _bombCoolDown.SetActive(true);
    }
    
    public void DashInactive()
    {
        _dashCoolDown.SetActive(false);
    }
    
    public void DashActive()
    {
        _dashCoolDown.SetActive(true);
    }

    public void TimeFreezeInactive()
    {
        _timeFreezeHUD.SetActive(false);
    }

    public void TimeFreezeActive()
    {
        _timeFreezeHUD.SetActive(true);
    }

    public void TimeFreezeBarValue(float value)
    {
        _timeFreezeCoolDown.fillAmount = value;
    }

    #endregion

    #region GUI Event

    public void OnMMEvent(BGGUIEvent guiEvent)
    {
        // Only the listed event types do anything; all others are ignored.
        switch (guiEvent.EventType)
        {
            case BGGUIEventTypes.AncientInterfaceCrystalCollectorSetLevel:
                RefreshCrystalsCount();
                break;
            case BGGUIEventTypes.LifeLost:
                LifeLost();
                break;
            case BGGUIEventTypes.RefillHealth:
                RefillHealth();
                break;
            case BGGUIEventTypes.IncreaseMaximumHealth:
                IncreaseMaximumHealth();
                break;
            case BGGUIEventTypes.PlayerRespawn:
                DefaultHeath();
                break;
            case BGGUIEventTypes.LevelStarted:
                // LevelStarted runs Initialize again. The subscription guard stops duplicate
                // listeners, while the HUD flags and the cached last-life animator are reset.
                Initialize();
                break;
        }
    }

    #endregion

    #region CorgiEngine Event

    public virtual void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
    {
        switch (corgiEngineEvent.EventType)
        {
            // Only LevelEnd is handled, and it clears the running dialog blocks.
            case CorgiEngineEventTypes.LevelEnd:
                ResetHUD();
                break;
        }
    }
    #endregion

    
    /// <summary>
    /// Resets the dialog when the level ends. Fungus (dialog engine) issue
    /// </summary>
    private void ResetHUD()
    {

        // If the game manager has a flowchart, all of its blocks are stopped so dialog does not
        // keep running into the next level.
        Flowchart objectiveDialog = GameManager.Instance.Flowchart;
        if (objectiveDialog != null)
        {
            objectiveDialog.StopAllBlocks();
        }
    }

    #region Start Stop Listening
    
    /// <summary>
	/// OnEnable listen to Corgi and GUI events.
	/// </summary>
	void OnEnable()
	{
		// This uses the same guard as Initialize, so re-enabling after Awake adds no second pair
		// of listeners.
		if (!_subscribedToEvents)
		{
			_subscribedToEvents = true;
			EventRegister.MMEventStartListening<BGGUIEvent>(this);
			EventRegister.MMEventStartListening<CorgiEngineEvent>(this);
		}
	}
	
	/// <summary>
	/// OnDisable stop listening to the Corgi and GUI events.
	/// </summary>
	void OnDisable()
	{
		// The flag is cleared together with unsubscribing, so a later OnEnable or Initialize
		// subscribes again.
		if (_subscribedToEvents)
		{
			_subscribedToEvents = false;
			EventRegister.MMEventStopListening<BGGUIEvent>(this);
			EventRegister.MMEventStopListening<CorgiEngineEvent>(this);
		}
	}
	
	#endregion
}
