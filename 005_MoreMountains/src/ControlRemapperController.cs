/*
 * Lets the player rebind Rewired actions of the first player for either the keyboard or the first
 * connected gamepad. On Awake it builds one remappable field per action range in the configured
 * category, hands these to the menu controller and picks a gamepad if one is connected. A remap
 * request waits briefly, shows a popup, chooses which existing binding to replace and starts the
 * InputMapper with the UI maps disabled. The mapper's mapped and stopped events close the popup,
 * re-enable the UI maps and restore the previous selection. The selected controller type and id
 * are shared state behind ControllerMap, so switching controller also stops any listening in
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using Rewired.Data.Mapping;
using UnityEngine;
using TMPro;
using System.Linq;
using Doozy.Engine.UI;
using Doozy.Engine.UI.Base;

public class ControlRemapperController : MonoBehaviour
{
    [SerializeField] private InputManager _rewiredInputManager;
    [SerializeField] private ControlsRemapMenuController _menuController;
    [SerializeField] private ListenToKeyRemapPopupController _remappingPopup;
    [SerializeField] private TextMeshProUGUI selectedControlLabel;

    public string category = "Default";
    public string layout = "Default";
    public string uiCategory = "UI";
    /// <summary>
    /// Copied into the mapper's options only once, during Initialize, so later changes to this
    /// field have no effect.
    /// </summary>
    [SerializeField] private float _timeoutKeyListening = 5.0f;
    [Space]
    [Header("Remap Actions")]
    [SerializeField] private List<ActionEntry> _actionsEntries = new List<ActionEntry>();

    /// <summary>
    /// Together with selectedControllerId this picks the controller whose map ControllerMap
    /// returns; apart from the initial Keyboard/0, only SetSelectedController changes them.
    /// </summary>
    private ControllerType selectedControllerType = ControllerType.Keyboard;
    private int selectedControllerId = 0;

    private InputMapper inputMapper = new InputMapper();

    private InputMapper.ConflictFoundEventData conflictData;

    /// <summary>
    /// Remembered when listening starts so that selection can return to the clicked button once
    /// mapping ends or stops.
    /// </summary>
    private GameObject _previousSelectedUIElement;

    /// <summary>
    /// Looked up fresh on each read from the selected type and id, in the configured category and
    /// layout; null when no such controller exists.
    /// </summary>
    public ControllerMap ControllerMap
    {
        get
        {
            if (controller == null) return null;
            return player.controllers.maps.GetMap(
                controller.type,
                controller.id,
                category,
                layout);
        }
    }
    /// <summary>
    /// Every map lookup in this class goes through this player.
    /// </summary>
    Player player
    {
        get { return ReInput.players.GetPlayer(0); }
    }
    Controller controller
    {
        get
        {
            return player
                .controllers
                .GetController(selectedControllerType, selectedControllerId);
        }
    }

    /// <summary>
    /// One remappable entry: an action plus the axis range being bound, stored under its display
    /// name.
    /// </summary>
    [System.Serializable] public class InputFieldStruct
    {
        public InputAction action;
        public AxisRange actionRange;
        public string name;
    }
    [System.Serializable]
    public class ActionEntry
    {
        public string actionName;
        public UIButton Button;
        public UIButton ButtonSecondary;
        public TextMeshProUGUI KeyLabel;
        public TextMeshProUGUI KeyLabelSecondary;
    }
    private Dictionary<string, InputFieldStruct> _inputFieldStructDictionary;

    /// <summary>
    /// Returns without building anything if Rewired is not ready, which leaves the dictionary null
    /// and no events subscribed. The fields are filled before the menu controller receives the
    /// dictionary, and the menu is initialized before InitializeController triggers its first
    /// RefreshUI.
    /// </summary>
    public void Initialize()
    {
        if (!ReInput.isReady) return;

        _inputFieldStructDictionary = new Dictionary<string, InputFieldStruct>();

        InitializeInputMapper();
        SubscribeToEvents();
        InitializeInputFields();
        _menuController.Initialize(this, _inputFieldStructDictionary, _actionsEntries);

        InitializeController();
    }

    /// <summary>
    /// Does nothing when the selected controller is missing. The actual listening starts 0.1 s of
    /// real time later in StartListeningDelayed.
    /// </summary>
    public void RemapInputField(InputFieldStruct inputField, bool isSecondary)
    {
        if (controller == null)
        {
            Debug.Log("DORDALIA On input field clicked controller null");
            return;
        }

        _previousSelectedUIElement = UIComponentBase<UIView>.UnityEventSystem.currentSelectedGameObject;
        StartCoroutine(StartListeningDelayed(inputField, isSecondary));
    }

    /// <summary>
    /// SetSelectedController can fall back to keyboard when no joystick is connected, and it sets
    /// the label itself, so the label written here may be overwritten.
    /// </summary>
    public void ChangeControlMode()
    {
        switch (selectedControllerType)
        {
            case ControllerType.Keyboard:
                selectedControlLabel.text = "Gamepad";
                SetSelectedController(ControllerType.Joystick);
                _menuController.RefreshUI();
                break;
            case ControllerType.Joystick:
                selectedControlLabel.text = "Keyboard";
                SetSelectedController(ControllerType.Keyboard);
                _menuController.RefreshUI();
                break;
        }
    }

    /// <summary>
    /// Persists the current maps only when a Rewired user data store is configured.
    /// </summary>
    public void SaveMapping()
    {
        if (ReInput.userDataStore != null)
        {
            ReInput.userDataStore.Save();
        }
    }

    /// <summary>
    /// Reloads the default joystick and keyboard maps of the player, discarding remaps; nothing is
    /// saved until SaveMapping runs.
    /// </summary>
    public void RestoreDefaults()
    {
        player.controllers.maps.LoadDefaultMaps(ControllerType.Joystick);
        player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);

        _menuController.RefreshUI();
    }

    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Only the static ReInput events need removing here; the mapper handlers belong to this
    /// instance's own InputMapper.
    /// </summary>
    void OnDestroy()
    {
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
    }

    /// <summary>
    /// Prefers a gamepad when one is connected at startup; otherwise the keyboard is used.
    /// </summary>
    void InitializeController()
    {
        if (player.controllers.joystickCount > 0)
        {
            selectedControlLabel.text = "Gamepad";
            SetSelectedController(ControllerType.Joystick);
            _menuController.RefreshUI();
            return;
        }

        selectedControlLabel.text = "Keyboard";
        SetSelectedController(ControllerType.Keyboard);
        _menuController.RefreshUI();
    }

    /// <summary>
    /// Mouse X and Y are ignored so that moving the mouse while listening cannot be captured as the
    /// new binding.
    /// </summary>
    void InitializeInputMapper()
    {
        inputMapper.options.timeout = _timeoutKeyListening;
        inputMapper.options.ignoreMouseXAxis = true;
        inputMapper.options.ignoreMouseYAxis = true;
    }

    void SubscribeToEvents()
    {
        ReInput.ControllerConnectedEvent += OnControllerConnected;
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;

        inputMapper.InputMappedEvent += OnInputMapped;
        inputMapper.StoppedEvent += OnStopped;
        inputMapper.ConflictFoundEvent += OnConflictFound;
        // Consulted for each candidate input while listening; see OnIsElementAllowed.
        inputMapper.options.isElementAllowedCallback = OnIsElementAllowed;
    }

    /// <summary>
    /// Each axis action gets three fields, for the full, positive and negative ranges, and each
    /// button gets one positive field; other action types get none. Example: an axis named Move
    /// with no descriptive names yields the keys "Move", "Move +" and "Move -".
    /// </summary>
    void InitializeInputFields()
    {
        foreach (var action in
        ReInput.mapping.ActionsInCategory(category))
        {
            if (action.type == InputActionType.Axis)
            {
                CreateUIInputField(action, AxisRange.Full, action.name);
                CreateUIInputField(action, AxisRange.Positive, !string.IsNullOrEmpty(action.positiveDescriptiveName) ? action.positiveDescriptiveName : action.name + " +");
                CreateUIInputField(action, AxisRange.Negative, !string.IsNullOrEmpty(action.negativeDescriptiveName) ? action.negativeDescriptiveName : action.name + " -");
            }
            else if (action.type == InputActionType.Button)
            {
                CreateUIInputField(action, AxisRange.Positive, action.name);
            }
        }
    }

    /// <summary>
    /// The dictionary is keyed by name, so a later field with the same name replaces an earlier
    /// one.
    /// </summary>
    void CreateUIInputField(InputAction action, AxisRange actionRange, string name)
    {
        InputFieldStruct newInputFieldStruct = new InputFieldStruct();
        newInputFieldStruct.action = action;
        newInputFieldStruct.actionRange = actionRange;
        newInputFieldStruct.name = name;
        _inputFieldStructDictionary[newInputFieldStruct.name] = newInputFieldStruct;
    }

    IEnumerator StartListeningDelayed(InputFieldStruct inputField, bool isSecondary)
    {
        //delay listening so the click that started it doesn't cancel it right away
        yield return new WaitForSecondsRealtime(0.1f);

        _remappingPopup.ShowPopUp("", "Press a key to assign to " + inputField.action.name);

        //compare to current mappings
        ActionElementMap currentElement = null;
        // Chooses which existing binding to replace. Only maps shown in the field's range count:
        // the primary slot takes the first such map and the secondary slot takes the second.
        // Example: with matches A then B, primary replaces A and secondary replaces B; with only
        // A, the secondary slot leaves currentElement null.
        var elementMapsWithAction = ControllerMap.ElementMapsWithAction(inputField.action.id);
        bool skipped = false;
        foreach (var actionElementMap in elementMapsWithAction)
        {
            //if this map is not for the range of the action, skip
            if (!actionElementMap.ShowInField(inputField.actionRange))
            {
                continue;
            }
            else
            {
                if (isSecondary && skipped)
                {
                    name = actionElementMap.elementIdentifierName;
                    currentElement = actionElementMap;
                    break;
                }
                else if (!isSecondary)
                {
                    name = actionElementMap.elementIdentifierName;
                    currentElement = actionElementMap;
                    break;
                }
                else
                {
                    skipped = true;
                }
            }
        }

        InputMapper.Context inputMapperContext = new InputMapper.Context 
        {
            actionId = inputField.action.id,
            controllerMap = ControllerMap,
            actionRange = inputField.actionRange,
            actionElementMapToReplace = currentElement
        };

        // UI maps are disabled right after starting so that a press meant as the new binding does
        // not also drive the menu; OnInputMapped and OnStopped enable them again.
        inputMapper.Start(inputMapperContext);
        //Disable UI actions from receiving input while listening
        player.controllers.maps.SetMapsEnabled(false, uiCategory);
    }
    /// <summary>
    /// A joystick selection resolves to the first connected joystick's id; with none connected it
    /// falls back to keyboard id 0. If the requested type or the resolved id differs from before,
    /// any listening in progress is stopped before the menu is refreshed.
    /// </summary>
    void SetSelectedController(ControllerType controllerType)
    {
        bool changed = false;

        if (controllerType != selectedControllerType)
        {
            selectedControllerType = controllerType;
            changed = true;
        }

        int oldId = selectedControllerId;
        if (selectedControllerType == ControllerType.Joystick)
        {
            if (player.controllers.joystickCount > 0)
            {
                selectedControllerId = player.controllers.Joysticks[0].id;
            }
            else
            {
                selectedControllerId = -1;
                selectedControllerId = 0;
                selectedControllerType = ControllerType.Keyboard;
            }
        }
        else
        {
            selectedControllerId = 0;
        }

        if (selectedControllerId != oldId)
        {
            changed = true;
        }

        if (selectedControllerType == ControllerType.Keyboard)
        {
            selectedControlLabel.text = "Keyboard";
        }
        else
        {
            selectedControlLabel.text = "Gamepad";
        }

        if (changed)
        {
            inputMapper.Stop();
        }

        _menuController.RefreshUI();
    }

    #region events
    /// <summary>
    /// Conflicts are settled without asking the player: a protected binding cancels the new
    /// assignment, and any other binding is replaced by it.
    /// </summary>
    private void OnConflictFound(InputMapper.ConflictFoundEventData data)
    {
        conflictData = data;
        if (data.isProtected)
        {
            conflictData.responseCallback(InputMapper.ConflictResponse.Cancel);
        }
        else
        {
            conflictData.responseCallback(InputMapper.ConflictResponse.Replace);
        }
    }

    /// <summary>
    /// A newly connected joystick switches the selection to gamepad, which then takes the first
    /// joystick, not necessarily the one just connected.
    /// </summary>
    void OnControllerConnected(ControllerStatusChangedEventArgs args)
    {
        if (args.controller.type == ControllerType.Joystick)
        {
            Debug.Log("connected controller gamepad controller with id " + args.controllerId);
            SetSelectedController(ControllerType.Joystick);
        }
    }

    /// <summary>
    /// Reselects only when the lost id equals the selected id; SetSelectedController then moves to
    /// another joystick or back to the keyboard.
    /// </summary>
    void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
    {
        if (args.controllerId == selectedControllerId)
        {
            Debug.Log("controller was disconnected");
            SetSelectedController(ControllerType.Joystick);
        }
    }

    private void OnInputMapped(InputMapper.InputMappedEventData data)
    {
        //Enable UI actions again after mapping is complete
        _remappingPopup.HidePopUp();
        UIComponentBase<UIView>.UnityEventSystem.SetSelectedGameObject(_previousSelectedUIElement);

        player.controllers.maps.SetMapsEnabled(true, uiCategory);
        _menuController.RefreshUI();
    }

    /// <summary>
    /// For each polled input, finds the elements bound in the UI map to action ids 36 and 16; an
    /// input matching either one stops listening and is rejected. Each lookup needs at least one
    /// binding, since First throws on an empty sequence.
    /// </summary>
    private bool OnIsElementAllowed(ControllerPollingInfo info)
    {
        //dont allow user to remap confirm or cancel.  
        List<int> notAllowedElementIDs = new List<int>();
        ControllerMap uiActionMapping = player.controllers.maps.GetMap(
                    info.controller.type, 
                    info.controller.id, 
                    uiCategory, 
                    layout
        );

        var cancelActionMap = uiActionMapping.ElementMapsWithAction(36).First();
        notAllowedElementIDs.Add(cancelActionMap.elementIdentifierId);
        var confirmActionMap = uiActionMapping.ElementMapsWithAction(16).First();
        notAllowedElementIDs.Add(confirmActionMap.elementIdentifierId);

        for (int i =0; i < notAllowedElementIDs.Count; i++)
        {
            if (info.elementIdentifierId == notAllowedElementIDs[i])
            {
                Debug.Log("NOPE NOPE NOPE DORDALIA key not allowed");
                inputMapper.Stop();
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Runs when the mapper stops, including after the Stop calls in this class, and restores the
    /// same popup, UI map and selection state as OnInputMapped.
    /// </summary>
    void OnStopped(InputMapper.StoppedEventData data)
    {
        _remappingPopup.HidePopUp();
        _menuController.RefreshUI();
        player.controllers.maps.SetMapsEnabled(true, uiCategory);
        UIComponentBase<UIView>.UnityEventSystem.SetSelectedGameObject(_previousSelectedUIElement);
    }
    #endregion
}
