namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Values of the Wwise state "action_state".
    /// </summary>
    public enum MusicStateTensionStates
    {
        Normal
    }
}
