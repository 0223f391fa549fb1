/// <summary>
/// Lists the grandmaster's summoned attacks, one of which combines lasers with projectiles.
/// </summary>
public enum GrandmasterSummonedAttacks
{
    MeteorStrike,
    Laser,
    Projectiles,
    LasersAndProjectiles
}
