namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Values of the Wwise state "Music_State".
    /// </summary>
    public enum MusicStateStates
    {
        Calm, Action
    }
}
