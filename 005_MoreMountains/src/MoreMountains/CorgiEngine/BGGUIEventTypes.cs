/*
 * Names the HUD event kinds as an enum numbered from 0, so LevelStarted is 0 and
 * AncientInterfaceCrystalCollectorSetLevel is 9.
 */
namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// HUD events.
    /// </summary>
    public enum BGGUIEventTypes
    {
        LevelStarted, LifeLost, PlayerRespawn, RefillHealth, IncreaseMaximumHealth, ShowBombInfo, HideBombInfo, ShowShieldInfo, HideShieldInfo, AncientInterfaceCrystalCollectorSetLevel
    }
}
