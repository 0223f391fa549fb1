/// <summary>
/// Orders the difficulty levels, so easy is 0 and hard is 2.
/// </summary>
public enum IceProjectilesDifficulty
{
    easy,       
    normal,       
    hard,
}
