/*
 * Fills and tracks the popup shown when an ability is gained. Populate finds the inspector entry
 * for the given ability and writes its localized name, description and icon. It also sets up an
 * optional action button with per-platform icons. IsOpen follows the Doozy view's show and hide
 * start events. While IsOpen is true, Update watches two Rewired buttons on player 0 and sends the
 * CloseGainedAbilityMenu game event to close the view.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.CorgiEngine;
using Assets.SimpleLocalization;
using TMPro;
using UnityEngine.UI;
using MoreMountains.Tools;

/// <summary>
/// Serializable inspector data holding an ability's name and description localization keys and its
/// icon.
/// </summary>
[System.Serializable]
public class GainedAbilityContent
{
    [FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
    public string AbilityNamelocalizationKey;
    [FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
    public string AbilityDescriptionLocalizationKey;
    public Sprite AbilityIcon;
}

public class GainedAbilityMenuController : Singleton<GainedAbilityMenuController>
{
    public bool IsOpen { get; private set; }

    /// <summary>
    /// Per-ability action button data: a flag that hides the button, its text key, glyph names
    /// passed into the description text, and one sprite per input platform.
    /// </summary>
    [System.Serializable]
    private struct AbilityWindowButton
    {
        public bool NoButtonAssigned;
        [FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
        public string buttonText;
        public string KeyboardButtonGlyphName;
        public string ControllerButtonGlyphName;
        public string XboxControllerButtonGlyphName;
        public string PS4ControllerButtonGlyphName;
        public string SwitchControllerButtonGlyphName;
        public Sprite KeyboardIcon;
        public Sprite ControllerIcon;
        public Sprite XboxControllerIcon;
        public Sprite PS4ControllerIcon;
        public Sprite SwitchControllerIcon;

    }

    /// <summary>
    /// Ties an ability value to its displayed content and its action button.
    /// </summary>
    [System.Serializable]
    private struct AbilityDescription
    {
        public AltarNewAbility.AbilitiesToUnlock Ability;
        public GainedAbilityContent abilityContent;
        public AbilityWindowButton AbilityButton;
    }


    [SerializeField] private Doozy.Engine.UI.UIView _UIview;
    [SerializeField] private TextMeshProUGUI _abilityDescriptionText;
    [SerializeField] private TextMeshProUGUI _abilityNameText;
    [SerializeField] private Image _abilityIcon;
    [SerializeField] private GameObject _actionButtonObject;
    [SerializeField] private DifferentPlatformsIcons _inGameMenuButtonsIcon;
    [SerializeField] private TextMeshProUGUI _actionButtonText;
    [SerializeField] private DifferentPlatformsIcons _actionButtonIcon;
    [SerializeField] private DifferentPlatformsIcons _closeButtonIcon;
    [SerializeField] private List<AbilityDescription> _abilitiesDescriptionsList;

    /// <summary>
    /// The show and hide start hooks keep IsOpen in step with the view, which Update depends on.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        IsOpen = false;
        _UIview.ShowBehavior.OnStart.Event.AddListener(OnStartShowView);
        _UIview.HideBehavior.OnStart.Event.AddListener(OnStartHideView);
    }

    private void Update()
    {
        if (!IsOpen)
        {
            return;
        }

        // Either of the two button IDs on the first Rewired player closes the view through a Doozy
        // game event rather than by hiding it directly.
        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown(4) || Rewired.ReInput.players.GetPlayer(0).GetButtonDown(24))
        {
            Doozy.Engine.GameEventMessage.SendEvent("CloseGainedAbilityMenu");
        }
    }

    public void Populate(AltarNewAbility.AbilitiesToUnlock ability)
    {
        // Every list item matching the ability is applied in order, so a later duplicate
        // overwrites an earlier one. With no match, the panel keeps its previous contents.
        foreach (AbilityDescription item in _abilitiesDescriptionsList)
        {
            AbilityDescription auxItem = item;
            if(auxItem.Ability == ability)
            {
                // The description receives a glyph name as an extra argument to Localize. It uses
                // the Xbox glyph when a controller is connected and the keyboard glyph otherwise.
                if (PersistentSingleton<BGInputManager>.Instance.IsControllerConnected())
                {
                    _abilityDescriptionText.text = LocalizationManager.Localize(auxItem.abilityContent.AbilityDescriptionLocalizationKey, auxItem.AbilityButton.XboxControllerButtonGlyphName);
                }
                else
                {
                    _abilityDescriptionText.text = LocalizationManager.Localize(auxItem.abilityContent.AbilityDescriptionLocalizationKey, auxItem.AbilityButton.KeyboardButtonGlyphName);
                }

                _closeButtonIcon.ShowProperIcon();

                _abilityNameText.text = LocalizationManager.Localize(auxItem.abilityContent.AbilityNamelocalizationKey);

                _abilityIcon.sprite = auxItem.abilityContent.AbilityIcon;

                // With no button assigned, the action button object is hidden. Otherwise all five
                // platform sprites are replaced before ShowProperIcon refreshes it.
                if (auxItem.AbilityButton.NoButtonAssigned)
                {
                    _actionButtonObject.SetActive(false);
                }
                else
                {
                    _actionButtonText.text = LocalizationManager.Localize(auxItem.AbilityButton.buttonText);
                    _actionButtonIcon.KeyboardIcons = auxItem.AbilityButton.KeyboardIcon;
                    _actionButtonIcon.ControllerIcons = auxItem.AbilityButton.ControllerIcon;
                    _actionButtonIcon.XboxControllerIcons = auxItem.AbilityButton.XboxControllerIcon;
                    _actionButtonIcon.PS4ControllerIcons = auxItem.AbilityButton.PS4ControllerIcon;
                    _actionButtonIcon.SwitchControllerIcons = auxItem.AbilityButton.SwitchControllerIcon;
                    _actionButtonIcon.ShowProperIcon();
                    _actionButtonObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Opening also refreshes the in-game menu button icon.
    /// </summary>
    private void OnStartShowView()
    {
        IsOpen = true;
        _inGameMenuButtonsIcon.ShowProperIcon();
    }

    private void OnStartHideView()
    {
        IsOpen = false;
    }
}
