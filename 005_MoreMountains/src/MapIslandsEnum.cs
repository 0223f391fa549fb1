/// <summary>
/// The islands of the map menu (as MapView.IslandMaps).
/// </summary>
public enum MapIslandsEnum
{
    Forest, Desert, Ice, ClockTower
}
