/// <summary>
/// Plain enums for Xbox One application data: activation kinds, execution states, window
/// activation, speech events and resource availability. Each uses sequential values starting at
/// zero.
/// </summary>
public enum XboxOneActivationKind
{
    Launch,
    Search,
    ShareTarget,
    File,
    Protocol,
    FileOpenPicker,
    FileSavePicker,
    CachedFileUpdater,
    ContactPicker,
    Device,
    PrintTaskSettings,
    CameraSettings
}

public enum XboxOneApplicationExecutionState
{
    NotRunning,
    Running,
    Suspended,
    Terminated,
    ClosedByUser
}

public enum XboxOneCoreWindowActivationState
{
    CodeActivated,
    Deactivated,
    PointerActivated
}

public enum XboxOneGlobalSpeechEventKind
{
    Play,
    Pause,
    Menu,
    View,
    Back
}

public enum XboxOneResourceAvailability
{
    Full,
    Contrained,
    FullWithExtendedSystemReserve
}
