/// <summary>
/// Lists the groups of collectible items, with values counted from 0 in order.
/// </summary>
public enum CollectiblesCategories
{
    Mushrooms,
    NeverWarStatues,
    TimeKeeperArtifacts
}
