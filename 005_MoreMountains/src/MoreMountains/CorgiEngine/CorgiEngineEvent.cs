namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Broadcast through MMEventManager; listeners branch on EventType to decide what to do.
	/// </summary>
	public struct CorgiEngineEvent
	{
		/// the type of the event
		public CorgiEngineEventTypes EventType;

		public CorgiEngineEvent(CorgiEngineEventTypes eventType)
		{
			EventType = eventType;
		}
	}
}
