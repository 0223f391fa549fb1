/// <summary>
/// Lists the desert dragon's arena attack options, with values counted from 0.
/// </summary>
public enum DesertDragonArenaAttacks
{
    BlowWind,
    SuckWind,
    SummonStorm,
    Ramming,
    WaitStormAttack
}
