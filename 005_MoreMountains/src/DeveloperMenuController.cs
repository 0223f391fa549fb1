/*
 * Wires a developer menu's buttons, toggles and slider to debug actions on the game's managers.
 * Initialize runs once from Start. It removes runtime listeners before adding its own, so each
 * button or toggle calls a single handler. Toggles receive their starting state before their
 * handler is attached.
 */
using DG.Tweening;
using Doozy.Engine.UI;
using Doozy.Engine.Utils.ColorModels;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DeveloperMenuController : MonoBehaviour
{
    [SerializeField] private UIButton _buttonEnableAbilities;
    [SerializeField] private UIButton _buttonUnlockEverything;
    [SerializeField] private UIToggle _toggleScreenShotOnPause;
    [SerializeField] private UIToggle _toggleToggleHUD;
    [SerializeField] private UIToggle _toggleToggleDevelopmentTexts;
    [SerializeField] private UIButton _toggleTimeline;
    [SerializeField] private Slider _sliderVibration;

    private bool screenShotOnClickEnabled = false;

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        _buttonEnableAbilities.OnClick.OnTrigger.Event.RemoveAllListeners();
        _buttonEnableAbilities.OnClick.OnTrigger.Event.AddListener(OnEnableAbilitiesClick);

        _buttonUnlockEverything.OnClick.OnTrigger.Event.RemoveAllListeners();
        _buttonUnlockEverything.OnClick.OnTrigger.Event.AddListener(OnUnlockEverything);

        // The state is set before the listener is added, so this assignment doesn't reach
        // OnScreenShotClick. That handler flips the GameManager setting regardless of isOn, so
        // firing it here would invert the setting.
        _toggleScreenShotOnPause.Toggle.isOn = PersistentSingleton<GameManager>.Instance.TakeScreenShotOnPauseGame;
        _toggleScreenShotOnPause.Toggle.onValueChanged.RemoveAllListeners();
        _toggleScreenShotOnPause.Toggle.onValueChanged.AddListener(OnScreenShotClick);

        _toggleToggleHUD.Toggle.isOn = true;
        _toggleToggleHUD.Toggle.onValueChanged.RemoveAllListeners();
        _toggleToggleHUD.Toggle.onValueChanged.AddListener(OnToggleHUD);

        _toggleToggleDevelopmentTexts.Toggle.isOn = true;
        _toggleToggleDevelopmentTexts.Toggle.onValueChanged.RemoveAllListeners();
        _toggleToggleDevelopmentTexts.Toggle.onValueChanged.AddListener(OnToggleDevelopmentTexts);

        _toggleTimeline.OnClick.OnTrigger.Event.RemoveAllListeners();
        _toggleTimeline.OnClick.OnTrigger.Event.AddListener(OnToggleTimeline);

        // The slider starts at the stored vibration strength and pushes each new value back
        // through SetVibrationStrength.
        _sliderVibration.value = PersistentSingleton<BGInputManager>.Instance.ControllerVibrationStrength;
        _sliderVibration.onValueChanged.AddListener(OnVibrationChanged);
    }

    private void OnEnableAbilitiesClick()
    {
        PersistentSingleton<GameManager>.Instance.GameEvents.EnableAllSpecialAbilities();
    }

    private void OnUnlockEverything()
    {
        foreach (var unlockable in UnlockablesManager.UnlockablesList)
        {
            // Raises one Simple-type UnlockablesEvent through MMEventManager for each unlockable
            // in UnlockablesManager's list.
            MMEventManager.TriggerEvent(new UnlockablesEvent(unlockable.ID, UnlockableEventType.Simple, true, 1));
        }
    }

    private void OnScreenShotClick(bool isOn)
    {
        // The isOn argument is ignored; each change flips the GameManager setting once, so the
        // checkbox and setting match only while they start equal.
        PersistentSingleton<GameManager>.Instance.TakeSshotOnPauseToggle();
    }

    private void OnToggleHUD(bool isOn)
    {
        PersistentSingleton<HUDController>.Instance.HUDToggle();
    }

    private void OnToggleDevelopmentTexts(bool isOn)
    {
        PersistentSingleton<HUDController>.Instance.DevelopmentTextsToggle();
    }

    private void OnToggleTimeline()
    {
        // Switches between future and past, then refreshes level graphics, the player and the
        // day-night colors in that order.
        Singleton<BGLevelManager>.Instance.ToggleFuturePast();
        Singleton<BGLevelManager>.Instance.SetLevelGraphicsBasedOnTime();
        Singleton<BGLevelManager>.Instance.SetPlayerBasedOnTime();
        Singleton<BGLevelManager>.Instance.DayNightManager.UpdateColors();
    }

    private void OnVibrationChanged(float a_Value)
    {
        PersistentSingleton<BGInputManager>.Instance.SetVibrationStrength(a_Value);
    }
}
