namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Values of the Wwise state "clocktower_boss".
    /// </summary>
    public enum FinalBossMusicState
    {
        calm, boss_fight, bridge
    }
}
