namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Which time a path belongs to.
    /// </summary>
    public enum PathInTimeline
    {
        Past, Future
    }
}
