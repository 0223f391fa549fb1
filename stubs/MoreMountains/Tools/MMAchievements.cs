// Stand-in for MoreMountains Tools' achievement system (MMAchievementManager, MMAchievementRules): keeps each achievement's progress and unlocked state in memory.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
	public static class MMAchievementManager
	{
		private static readonly Dictionary<string, int> _progress = new Dictionary<string, int>();
		private static readonly HashSet<string> _unlocked = new HashSet<string>();

		static MMAchievementManager()
		{
			// A reset of the Unity stand-in forgets all progress.
			UnityEngine.StandIn.PlayerLoop.Resetting += () => { _progress.Clear(); _unlocked.Clear(); };
		}

		public static void AddProgress(string achievementID, int newProgress)
		{
			int current;
			_progress.TryGetValue(achievementID, out current);
			_progress[achievementID] = current + newProgress;
		}

		public static void UnlockAchievement(string achievementID)
		{
			_unlocked.Add(achievementID);
		}
	}

	/// <summary>Base of the game's achievement rules: listens to MMGameEvents while enabled.</summary>
	public class MMAchievementRules : MonoBehaviour, MMEventListener<MMGameEvent>
	{
		public virtual void OnMMEvent(MMGameEvent gameEvent) { }

		protected virtual void OnEnable()
		{
			this.MMEventStartListening<MMGameEvent>();
		}

		protected virtual void OnDisable()
		{
			this.MMEventStopListening<MMGameEvent>();
		}
	}
}
