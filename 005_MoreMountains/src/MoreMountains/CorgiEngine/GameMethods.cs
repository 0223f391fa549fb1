namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Game actions carried by CorgiEngineGameEvent.
    /// </summary>
    public enum GameMethods
    {
        RefillHealth, IncreaseMaximumHealth, TakeOrUseInventoryItem, MalfunctioningTimeFreeze, AddHeartPiece, ConsumeCrystal
    }
}
