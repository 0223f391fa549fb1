/*
 * Manages Rewired input for player 0: it switches controller map rule sets for normal play,
 * cutscenes and disabled input, and remembers the previous set so a temporary mode can be undone.
 * When controller 0 disconnects it pauses gameplay if needed and shows a localized confirmation
 * dialog. Confirming the dialog restores cutscene mode or resumes the game. It also reapplies the
 * cursor lock when the window regains focus, and scales controller vibration by a user strength
 * and a platform factor, gated by the vibration setting. The connect and disconnect handlers are
 * subscribed in Initialize, so they only react after it has run.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using MoreMountains.CorgiEngine;
using Rewired;
using Assets.SimpleLocalization;
using UnityEngine.Events;

public class BGInputManager : PersistentSingleton<BGInputManager>
{
    public bool IsCutsceneMode { get; private set; }

    public bool IsPlayerInputDisabled { get; private set; }

    public const bool PLATFORM_VIBRATION_SUPPORTED = true;
    public const float PLATFORM_VIBRATION_STRENGTH = 0.7f;

    /// <summary>
    /// User multiplier for vibration, applied together with PLATFORM_VIBRATION_STRENGTH in both
    /// SetVibration overloads; starts at 1.
    /// </summary>
    public float ControllerVibrationStrength { get; private set; } = 1.0f;
    
    /// <summary>
    /// Stored so OnApplicationFocus can reapply the same lock state after the window regains focus.
    /// </summary>
    private bool _mouseCursorLocked = false;
    private bool _vibrationEnabled;
    /// <summary>
    /// -1 means no rule set has been applied yet; ChangeControllerMap copies the current ID here
    /// before switching, unless asked not to.
    /// </summary>
    private int _previousActiveInputRules = -1;
    private int _currentActiveInputRules = -1;
    /// <summary>
    /// Static so every instance shares it; it stops a second disconnect dialog from opening while
    /// one is already shown.
    /// </summary>
    public static bool IsControllerDisconnectedPopupVisible = false;
    
    /// <summary>
    /// Use to initialize the inputmanager on every sceneload 
    /// </summary>
    public void Initialize()
    {
        // Resets both mode flags, locks the cursor and subscribes the Rewired connect and
        // disconnect handlers.
        IsCutsceneMode = false;
        IsPlayerInputDisabled = false;
        LockCursor(true);
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
        ReInput.ControllerConnectedEvent += OnControllerConnected;
    }

    public void LoadVibration()
    {
        SetVibrationEnabled(SettingsManager.Settings.IsVibrationOn);
    }

    /// <summary>
    /// The controller got disconnected but device is still plugged in.
    /// </summary>
    /// <param name="args"></param>
    private void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
    {
        // Only player 0's first controller ID triggers the dialog; other controllers are ignored.
        if (args.controllerId != 0) return;
        BGLevelManager.RunOnLevelLoaded(ShowDisconnectionPopup);
    }

    private void ShowDisconnectionPopup()
    {
        StartCoroutine(ShowDisconnectionPopupCoroutine());
    }

    IEnumerator ShowDisconnectionPopupCoroutine()
    {
        // Switch to the default controller mode
        bool openedInCutscene = false;
        // In a cutscene it waits one frame, then switches to rule set 0; that call also records
        // the cutscene set as the previous one.
        if (IsCutsceneMode)
        {
            yield return null;
            ChangeControllerMap(0);
            openedInCutscene = true;
        }

        // Sync scene / close if pause menu is opened
        bool unpauseAfterReconnecting = false;
        // Pauses only if gameplay is running unpaused, so confirming the dialog resumes only a
        // pause made here.
        if (GameManager.Instance.IsIngame)
        {
            if (!GameManager.Instance.Paused)
            {
                unpauseAfterReconnecting = true;
                GameManager.Instance.InvokePauseGame();
            }
            else
            {
                unpauseAfterReconnecting = false;
            }
        }
        else
        {
            // Outside gameplay it reapplies the current rule set, which is 0 if the cutscene
            // branch ran.
            ChangeControllerMap(_currentActiveInputRules);
            unpauseAfterReconnecting = false;
        }

        if(!IsControllerDisconnectedPopupVisible)
        {
            IsControllerDisconnectedPopupVisible = true;
            string title = LocalizationManager.Localize("MENUS.ControllerDisconnectedWindow.Title");
            string message = LocalizationManager.Localize("MENUS.ControllerDisconnectedWindow.Message");
            // Show Popup & go back & revert back to the original controller mode again
            UIController.Instance.OpenConfirmationDialogPanel(title, message, () => {
                IsControllerDisconnectedPopupVisible = false;

                if(openedInCutscene)
                {
                    SetCutSceneInputMode();
                }

                if (unpauseAfterReconnecting) 
                {
                    GameManager.Instance.InvokeResumeGame();
                }

            }, 
            null, true, true);
        }
    }

    private void OnControllerConnected(ControllerStatusChangedEventArgs args)
    {
        // Reapplies the current rule set without touching the previous one.
        ChangeControllerMap(_currentActiveInputRules, false);
    }

    public void ChangeControllerBackToPreviousInputMode()
    {
        // Passing false keeps the previous ID. For example, with previous A and current B, this
        // call leaves previous A and current A.
        ChangeControllerMap(_previousActiveInputRules, false);
    }

    /// <summary>
    /// Replaces all of player 0's map enabler rule sets with the one instance for this ID, then
    /// applies it. For example, starting from current A and previous -1, a call with B gives
    /// previous A and current B. Calling with B again gives previous B, because current then
    /// differs from previous.
    /// </summary>
    public void ChangeControllerMap(int mapEnablerRuleSetID, bool setPreviousInputMode = true)
    {
        ReInput.players.GetPlayer(0).controllers.maps.mapEnabler.enabled = true;
        var ruleSet1 = ReInput.mapping.GetControllerMapEnablerRuleSetInstance(mapEnablerRuleSetID);
        ReInput.players.GetPlayer(0).controllers.maps.mapEnabler.ruleSets.Clear();
        ReInput.players.GetPlayer(0).controllers.maps.mapEnabler.ruleSets.Add(ruleSet1);
        ReInput.players.GetPlayer(0).controllers.maps.mapEnabler.Apply();

        // Set the previous mode, because you have to be able to go back if the current inputmode can not be reseted.
        // For example, the Notebook mode needs to be able to change back.
        if (setPreviousInputMode)
        {
            if(_currentActiveInputRules != _previousActiveInputRules)
            {
                _previousActiveInputRules = _currentActiveInputRules;
            }
        }
        _currentActiveInputRules = mapEnablerRuleSetID;
    }

    public void DisablePlayerInput()
    {
        // ControlType values are cast to rule set IDs; cutscene mode also counts as disabled
        // input. ChangeControllerBackToPreviousInputMode does not update these flags.
        ChangeControllerMap((int)ControlType.DisablePlayer);
        IsPlayerInputDisabled = true;
        IsCutsceneMode = false;
    }
    public void SetCutSceneInputMode()
    {
        ChangeControllerMap((int)ControlType.CutScene);
        IsPlayerInputDisabled = true;
        IsCutsceneMode = true;
    }
    public void EnablePlayerInput()
    {
        ChangeControllerMap((int)ControlType.UserControl); 
        IsPlayerInputDisabled = false;
        IsCutsceneMode = false;
    }

    public bool IsControllerConnected()
    {
        // Counts only joysticks assigned to player 0; keyboard and mouse do not count.
        if (ReInput.players.GetPlayer(0).controllers.joystickCount == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            LockCursor(_mouseCursorLocked);
        }
    }

    public void LockCursor(bool locked)
    {
        _mouseCursorLocked = locked;
        // A locked cursor is also hidden.
        Cursor.visible = !locked;
        if (locked)
        {
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }

    public void SetVibrationEnabled(bool enabled)
    {
        _vibrationEnabled = enabled;
    }

    public void SetVibrationStrength(float a_Strength)
    {
        ControllerVibrationStrength = a_Strength;
    }

    public void SetVibration(VibrationMode vibrationMode, float motorLevel, float duration)
    {
        // Does nothing while vibration is off or player 0 has no joystick.
        if (!_vibrationEnabled || ReInput.players.GetPlayer(0).controllers.joystickCount == 0)
        {
            return;
        }
        // Example: strength 0.5 and level 0.8 give 0.8 × 0.5 × 0.7 = 0.28.
        motorLevel *= ControllerVibrationStrength * PLATFORM_VIBRATION_STRENGTH; // overall multiplier
        switch (vibrationMode)
        {
            case VibrationMode.AllMotors:
                // Uses the first joystick's motor count; left and right map to motor indices 0 and
                // 1.
                for (int i = 0; i < ReInput.players.GetPlayer(0).controllers.Joysticks[0].vibrationMotorCount; ++i) // Rumble both
                {
                    ReInput.players.GetPlayer(0).SetVibration(i, motorLevel, duration);
                }
                break;
            case VibrationMode.LeftMotor:
                ReInput.players.GetPlayer(0).SetVibration(0, motorLevel, duration); // Rumble far left
                break;
            case VibrationMode.RightMotor:
                ReInput.players.GetPlayer(0).SetVibration(1, motorLevel, duration); // Rumble far right
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same as the overload above, but passes no duration to Rewired.
    /// </summary>
    public void SetVibration(VibrationMode vibrationMode, float motorLevel)
    {
        if (!_vibrationEnabled || ReInput.players.GetPlayer(0).controllers.joystickCount == 0)
        {
            return;
        }
        motorLevel *= ControllerVibrationStrength * PLATFORM_VIBRATION_STRENGTH; // overall multiplier
        switch (vibrationMode)
        {
            case VibrationMode.AllMotors:
                for (int i = 0; i < ReInput.players.GetPlayer(0).controllers.Joysticks[0].vibrationMotorCount; ++i) // Rumble both
                {
                    ReInput.players.GetPlayer(0).SetVibration(i, motorLevel);
                }
                break;
            case VibrationMode.LeftMotor:
                ReInput.players.GetPlayer(0).SetVibration(0, motorLevel); // Rumble far left
                break;
            case VibrationMode.RightMotor:
                ReInput.players.GetPlayer(0).SetVibration(1, motorLevel); // Rumble far right
                break;
            default:
                break;
        }
    }

    public void StopVibration()
    {
        ReInput.players.GetPlayer(0).StopVibration();
    }
}
