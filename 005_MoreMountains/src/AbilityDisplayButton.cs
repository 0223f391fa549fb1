/*
 * Shows one ability slot in the status menu as locked or unlocked and sends its description to the
 * menu controller when the slot is selected. Initialize must run first, because it stores the
 * controller and the unlocked flag that the selection handler reads. The description is localized,
 * and a button-glyph sprite tag is inserted into it for the current input device, so a locked slot
 * shows an empty description.
 */
using Doozy.Engine.UI;
using MoreMountains.Tools;
using UnityEngine;

public class AbilityDisplayButton : MonoBehaviour
{
    [SerializeField] private GameObject _unlocked;
    [SerializeField] private GameObject _locked;
    [SerializeField] private UIButton _button;
    [FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
    [SerializeField] private string _description;
    [SerializeField] string KeyboardButtonGlyphName;
    [SerializeField] string ControllerButtonGlyphName;
    [SerializeField] string XboxControllerButtonGlyphName;
    [SerializeField] string PS4ControllerButtonGlyphName;
    [SerializeField] string SwitchControllerButtonGlyphName;
    private bool _abilityUnlocked;
    private StatusMenuController _menuController;

    /// <summary>
    /// Removes all selection listeners before adding its own, so calling this again on the same
    /// button leaves exactly one handler rather than stacking several.
    /// </summary>
    public void Initialize(StatusMenuController menuController, bool abilityUnlocked)
    {
        _menuController = menuController;

        _abilityUnlocked = abilityUnlocked;
        SetUnlocked(_abilityUnlocked);

        _button.OnSelected.OnTrigger.Event.RemoveAllListeners();
        _button.OnSelected.OnTrigger.Event.AddListener(OnButtonSelected);
    }

    /// <summary>
    /// Exactly one of the two objects is active at a time: true shows the unlocked object and hides
    /// the locked one, and false does the reverse.
    /// </summary>
    public void SetUnlocked(bool unlocked)
    {
        if (unlocked)
        {
            _unlocked.SetActive(true);
            _locked.SetActive(false);
        }
        else
        {
            _unlocked.SetActive(false);
            _locked.SetActive(true);
        }
    }

    /// <summary>
    /// Reads the unlocked flag stored by Initialize, not the last SetUnlocked call, so calling
    /// SetUnlocked on its own changes the visuals but not what this handler shows.
    /// </summary>
    private void OnButtonSelected()
    {
        if (_abilityUnlocked)
        {
            string glyphName = ControllerButtonGlyphName;
            // With a controller connected, the Xbox glyph name is used, otherwise the keyboard
            // glyph name is used.
            if (PersistentSingleton<BGInputManager>.Instance.IsControllerConnected())
            {
                glyphName = XboxControllerButtonGlyphName;
            }
            else
            {
                glyphName = KeyboardButtonGlyphName;
            }

            // The glyph tag is passed to Localize as an extra argument and appears in the text as
            // a TextMeshPro sprite from the "ButtonsGlyphs" sprite asset.
            _menuController.DisplayAbilityDescription(Assets.SimpleLocalization.LocalizationManager.Localize(_description, $"<sprite=\"ButtonsGlyphs\" name={glyphName}>"));
        }
        else
        {
            _menuController.DisplayAbilityDescription("");
        }
    }
}
