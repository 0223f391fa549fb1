/*
 * Lists the kickback styles as an enum numbered from 0 in the listed order: None is 0, NoKickback
 * is 1 and IceBlockUpKickback is 15.
 */
namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// The kickbacks BGKickback applies.
    /// </summary>
    public enum KickbackStyles
    {
        None, NoKickback, DefaultKickback, StompKickback, StompSmallKickback, StompHighKickback, SmallKickback, SmallUpOnlyKickback, UpOnlyKickback, SideOnlyKickback, PlatformHitKickback, RollKickback, DashKickback, ButtonMegastompKickback, EnemyMegaStompKickback, IceBlockUpKickback
    }
}
