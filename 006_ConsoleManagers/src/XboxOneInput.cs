/// <summary>
/// Static Xbox One input API where every query returns a fixed result: zero for ids, indexes and
/// counts, and false for key, gamepad and speech checks. SetGlobalSpeechEnabled does nothing. The
/// two event fields are never raised here, so subscribers receive no gamepad or speech callbacks.
/// </summary>
public static class XboxOneInput 
{
    /// <summary>
    /// Both id conversions return 0, so mapping in either direction yields 0 for any input.
    /// </summary>
    public static uint GetJoystickId(ulong controllerId) 
    {
        return 0;
    }

    public static ulong GetControllerId(uint joystickId) 
    {
        return 0;
    }

    public static bool GetKey(XboxOneKeyCode key) {
        return false;
    }

    public static bool GetKeyDown(XboxOneKeyCode key) {
        return false;
    }

    public static uint GetGamepadIndexFromGamepadButton(XboxOneKeyCode key) 
    {
        return 0;
    }

    public static bool GetKeyUp(XboxOneKeyCode key) {
        return false;
    }

    public static bool RemapGamepadToIndex(uint currentJoystickId, uint newJoystickId)
    {
        return false;
    }

    public static uint GetNumActiveGamepads()
    {
        return 0;
    }

    public static bool IsGamepadActive(uint joystickId) {
        return false;
    }

    public static int GetUserIdForGamepad(uint joystickId) 
    {
        return 0;
    }

    public static bool IsGlobalSpeechEnabled(XboxOneGlobalSpeechEventKind eventKind) 
    {
        return false;
    }

    public static void SetGlobalSpeechEnabled(XboxOneGlobalSpeechEventKind eventKind, bool isEnabled) 
    {
    }


    public delegate void OnGamepadStateChangeEvent(uint ctrlIndex, bool isConnected); 
    public static OnGamepadStateChangeEvent OnGamepadStateChange;

    public delegate void GlobalSpeechEvent(XboxOneGlobalSpeechEventKind eventKind);
    public static GlobalSpeechEvent OnGlobalSpeechEvent;
}
