namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// The Tormentor's attacks.
    /// </summary>
    public enum TormentorArenaAttacks
    {
        Smash, ChargedSmash, CloseRangeChargedSmash, Stomp
    }
}
