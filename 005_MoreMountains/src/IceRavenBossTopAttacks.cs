/// <summary>
/// Lists the ice raven's top attacks: Dash is 0 and IceWave is 2.
/// </summary>
public enum IceRavenBossTopAttacks
{
    Dash,
    Proyectiles,
    IceWave
}
