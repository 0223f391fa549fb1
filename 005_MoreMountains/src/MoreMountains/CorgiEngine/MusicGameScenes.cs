namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Values of the Wwise game-scene state.
    /// </summary>
    public enum MusicGameScenes
    {
        Menu, Level, Boss, Scene1
    }
}
