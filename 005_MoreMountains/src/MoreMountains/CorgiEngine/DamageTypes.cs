namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// How a hit damages: normally, or by sending the player back to a rescue point.
    /// </summary>
    public enum DamageTypes
    {
        Default, OnRescuePoint
    }
}
