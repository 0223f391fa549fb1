/*
 * Drives the key-remapping menu. An outside ControlRemapperController hands over, through
 * Initialize, the rows to display and a lookup from action name to input field; Initialize must
 * run before any button is clicked or RefreshUI is called. Each row's primary and secondary
 * buttons pass their field to the remapper, which does the actual rebinding. The control-mode and
 * restore-defaults buttons also go to the remapper, and the vibration toggle goes to
 * SettingsManager. RefreshUI repaints every row's two key labels from the remapper's current
 * controller map, and finishing the hide saves both the mapping and the settings.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Doozy.Engine.UI;
using Rewired;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine;


public class ControlsRemapMenuController : MonoBehaviour
{
    [SerializeField] private ListenToKeyRemapPopupController _remappingPopup;
    [SerializeField] UIView uiVIew;
    [SerializeField] TextMeshProUGUI selectedControlLabel;
    [SerializeField] GameObject _firstSelectedElement;
    [SerializeField] UIButton _selectControlUIButton;
    [SerializeField] UIButton _restoreDefaultControllsUIButton;
    [SerializeField] UIToggle _controllerVibrationUIButton;
    /// <summary>
    /// Set only by Initialize; it is null until then, and every other method here reads it.
    /// </summary>
    ControlRemapperController _controlRemapperController;
    List<ControlRemapperController.ActionEntry> _actionsEntries;
    /// <summary>
    /// Keyed by ActionEntry.actionName; a row whose name has no key throws KeyNotFoundException in
    /// InitializeActionsButtons and RefreshUI.
    /// </summary>
    Dictionary<string, ControlRemapperController.InputFieldStruct> _inputFieldDictionary;
    private GameObject _previousSelectedUIElement;

    void ChangeControlMode()
    {
        _controlRemapperController.ChangeControlMode();
    }

    public void RestoreDefaults()
    {
        _controlRemapperController.RestoreDefaults();
    }

    /// <summary>
    /// Stores the remapper and row data, then rewires the view and button events. Each event is
    /// cleared before its handler is added, so a second call replaces the handlers rather than
    /// stacking duplicates.
    /// </summary>
    public void Initialize(ControlRemapperController controlRemapperController, Dictionary<string, ControlRemapperController.InputFieldStruct> inputFieldsDictionary, List<ControlRemapperController.ActionEntry> actionsEntries)
    {
         uiVIew.ShowBehavior.OnStart.Event.RemoveAllListeners();
         uiVIew.ShowBehavior.OnStart.Event.AddListener(OnOpen);
         uiVIew.HideBehavior.OnFinished.Event.RemoveAllListeners();
         uiVIew.HideBehavior.OnFinished.Event.AddListener(OnClose);
         _inputFieldDictionary = inputFieldsDictionary;
        _actionsEntries = actionsEntries;
        _controlRemapperController = controlRemapperController;

        _selectControlUIButton.OnClick.OnTrigger.Event.RemoveAllListeners();
        _selectControlUIButton.OnClick.OnTrigger.Event.AddListener(ChangeControlMode);

        _restoreDefaultControllsUIButton.OnClick.OnTrigger.Event.RemoveAllListeners();
        _restoreDefaultControllsUIButton.OnClick.OnTrigger.Event.AddListener(RestoreDefaults);

        _controllerVibrationUIButton.OnValueChanged.RemoveAllListeners();
        _controllerVibrationUIButton.OnValueChanged.AddListener(OnControllerVibrationValueChanged);
        // Shows the stored vibration setting each time the menu is initialized.
        _controllerVibrationUIButton.IsOn = SettingsManager.Settings.IsVibrationOn;
        InitializeActionsButtons();
    }

    public void OnOpen()
    {
     
    }

    /// <summary>
    /// Hooked to the view's hide-finished event in Initialize, so the mapping and then the settings
    /// are saved each time the menu finishes closing.
    /// </summary>
    public void OnClose()
    {
        _controlRemapperController.SaveMapping();
        SettingsManager.SaveSettings();
    }

    void OnControllerVibrationValueChanged(bool enabled)
    {
        SettingsManager.SetControllerVibration(enabled);
    }

    /// <summary>
    /// With an empty entry list the loop body never runs, so neither button handlers nor RefreshUI
    /// are reached.
    /// </summary>
    void InitializeActionsButtons()
    {
        for (int x = 0; x < _actionsEntries.Count; x++)
        {
            // A per-iteration copy is needed because the lambdas below would otherwise all capture
            // the shared x, which equals Count after the loop and would index past the end.
            int index = x;
            var action = _inputFieldDictionary[_actionsEntries[index].actionName].action;
            _actionsEntries[index].Button.OnClick.OnTrigger.Event.RemoveAllListeners();
            _actionsEntries[index].Button.OnClick.OnTrigger.Event.AddListener(() =>
            {
                OnInputFieldClicked(_inputFieldDictionary[_actionsEntries[index].actionName], false);
            });

            _actionsEntries[index].ButtonSecondary.OnClick.OnTrigger.Event.RemoveAllListeners();
            _actionsEntries[index].ButtonSecondary.OnClick.OnTrigger.Event.AddListener(() =>
            {
                OnInputFieldClicked(_inputFieldDictionary[_actionsEntries[index].actionName], true);
            });


            // Repaints all rows from the current controller map, not just the row wired above.
            RefreshUI();
        }
    }

    /// <summary>
    /// isSecondary chooses which of the row's two bindings the remapper replaces.
    /// </summary>
    void OnInputFieldClicked(ControlRemapperController.InputFieldStruct inputField, bool isSecondary)
    {
        _controlRemapperController.RemapInputField(inputField, isSecondary);
    }

    public void RefreshUI()
    {
        for (int x = 0; x < _actionsEntries.Count; x++)
        {
            int index = x;
            ControlRemapperController.InputFieldStruct inputFieldStruct = _inputFieldDictionary[_actionsEntries[index].actionName];
            InputAction action = inputFieldStruct.action;
            // Both labels are cleared first, so an action that has lost a binding shows blank
            // instead of its old key.
            _actionsEntries[index].KeyLabel.text = "";
            _actionsEntries[index].KeyLabelSecondary.text = "";
            string buttonName = string.Empty;
            bool hasSecond = false;
            // Walks every element map bound to this action in the remapper's controller map, in
            // the order they are returned.
            foreach (ActionElementMap aem in _controlRemapperController.ControllerMap.ElementMapsWithAction(action.id))
            {
                // Only maps that match the row's action range are shown.
                if (aem.ShowInField(inputFieldStruct.actionRange))
                {
                    buttonName = aem.elementIdentifierName;
                    int elementMapId = aem.id;
                    // The first matching map fills the primary label and the second fills the
                    // secondary label. A third or later map overwrites the secondary label, so
                    // with keys A, B and C the row shows A and C.
                    if (hasSecond)
                    {
                        _actionsEntries[index].KeyLabelSecondary.text = buttonName;
                    }
                    else
                    {
                        _actionsEntries[index].KeyLabel.text = buttonName;
                    }
                    hasSecond = true;
                }
            }
        }
    }
}
