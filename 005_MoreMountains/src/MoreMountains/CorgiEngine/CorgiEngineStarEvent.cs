/*
 * Event payload pairing a scene name with a star ID, passed by value.
 */
namespace MoreMountains.CorgiEngine
{
	public struct CorgiEngineStarEvent
	{
		public string SceneName;
		public int StarID;

		public CorgiEngineStarEvent(string sceneName, int starID)
		{
			SceneName = sceneName;
			StarID = starID;
		}
	}
}
