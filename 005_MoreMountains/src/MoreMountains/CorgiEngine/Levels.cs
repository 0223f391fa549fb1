namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// The islands, by the ids GameManager.GetLevelNameById maps (0 Forest, 1 Ice, 2 Desert, 3 ClockTower).
    /// </summary>
    public enum Levels
    {
        LevelForest = 0, LevelIce = 1, LevelDesert = 2, LevelClockTower = 3
    }
}
