namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Rewired map-enabler rule-set ids (0 is the default mode BGInputManager falls back to).
    /// </summary>
    public enum ControlType
    {
        UserControl = 0, DisablePlayer = 1, CutScene = 2
    }
}
