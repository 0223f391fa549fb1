namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// The desert dragon's storm attacks.
    /// </summary>
    public enum StormAttackModes
    {
        NONE, Simple, Alternate, Trap, WaveLeftDirection, WaveRightDirection
    }
}
