namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// GameManager reads Count only for ConsumeCrystal; TakeOrUseInventoryItem ignores it.
	/// </summary>
	public struct CorgiEngineGameEvent
	{
		public GameMethods GameMethod;
		public int Count; // number of crystals to trigger events for

		public CorgiEngineGameEvent(GameMethods gameMethod, int count = 0)
		{
			GameMethod = gameMethod;
			Count = count;
		}
	}
}
