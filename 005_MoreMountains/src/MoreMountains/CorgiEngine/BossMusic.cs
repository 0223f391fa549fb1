namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Values of the Wwise state "boss" (the names are the state values).
    /// </summary>
    public enum BossMusic
    {
        None, dragon, tormentor, raven, worm, corruptor, grand_master
    }
}
