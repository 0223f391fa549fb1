// Stand-in for Corgi Engine event types the game's own CorgiEngineEvent struct lacks, plus MMCharacterEvent.
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// the values of the game's modified kit
	public enum CorgiEngineEventTypes
	{
		LevelStart,
		LevelEnd,
		PlayerDeath,
		Respawn,
		PauseGame,
		ResumeGame,
		BackToMainMenu,
		StarGameFromMainMenu,
		LevelReady,
		LevelLoadedAndPlaying,
		PlayerRescuePoint,
		TimeZoneChanged,
		DespawnNightObjects
	}

	public enum MMCharacterEventTypes
	{
		Jump
	}

	/// raised by characters (jumps, button activations) through MMEventManager
	public struct MMCharacterEvent
	{
		public Character TargetCharacter;
		public MMCharacterEventTypes EventType;

		public MMCharacterEvent(Character character, MMCharacterEventTypes eventType)
		{
			TargetCharacter = character;
			EventType = eventType;
		}

		public static void Trigger(Character character, MMCharacterEventTypes eventType)
		{
			MMEventManager.TriggerEvent(new MMCharacterEvent(character, eventType));
		}
	}
}
