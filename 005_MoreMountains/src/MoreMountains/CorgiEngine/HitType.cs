namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// How a collision hits.
    /// </summary>
    public enum HitType
    {
        Hit, Roll, Dash, Stomp, Megastomp
    }
}
