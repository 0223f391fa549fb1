namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Values of the Wwise state "final_boss_energy".
    /// </summary>
    public enum FinalBossMusicEnergyState
    {
    }
}
