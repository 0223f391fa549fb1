/// <summary>
/// Lists the grandmaster's two direct attacks: Dash is 0 and MegaStomp is 1.
/// </summary>
public enum GrandmasterAttacks
{
    Dash,
    MegaStomp
}
