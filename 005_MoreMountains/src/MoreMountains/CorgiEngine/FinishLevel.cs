using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.SceneManagement;

namespace MoreMountains.CorgiEngine
{	
	[AddComponentMenu("Corgi Engine/Spawn/Finish Level")]
	/// <summary>
	/// Add this component to a trigger collider to change scene when the character activates it.
	/// </summary>
	public class FinishLevel : ButtonActivated
	{
		[Header("Level To Load")]
		/// the name of the level to go to
		public string LevelName;

		/// <summary>
		/// When the button is active and the action button is pressed, goes to the next level.
		/// </summary>
		public override void TriggerButtonAction()
		{
			// Returns before the base action, so a zone with no uses left does nothing at all.
			if (!CheckNumberOfUses())
			{
				return;
			}
			base.TriggerButtonAction();
			// The level change is requested before ZoneActivated runs.
			GoToNextLevel ();
			ZoneActivated ();
		}

		/// <summary>
		/// Triggers the level change via the LevelManager
		/// </summary>
		public virtual void GoToNextLevel()
		{
			// Without a LevelManager, LevelName must be usable directly as the scene key.
			if (Singleton<LevelManager>.Instance != null)
			{
				Singleton<LevelManager>.Instance.GotoLevel(LevelName);
			}
			else
			{
				LoadingSceneManager.LoadScene(LevelName);
			}
		}
	}
}
