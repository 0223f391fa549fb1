/// <summary>
/// Lists the creature groups, with values counted from 0 in order.
/// </summary>
public enum BeastiaryCategories
{
    ForestCreatures,
    DesertCreatures,
    IceCreatures,
    Shadows
}
