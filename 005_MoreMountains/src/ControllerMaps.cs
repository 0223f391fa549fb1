/// <summary>
/// Rewired map-enabler rule sets BGInputManager.ChangeControllerMap switches between.
/// </summary>
public static class ControllerMaps
{
    public const int Player = (int)MoreMountains.CorgiEngine.ControlType.UserControl;
    public const int UI = (int)MoreMountains.CorgiEngine.ControlType.DisablePlayer;
}
