using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using Rewired;
using TMPro;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This class is used to let the player pick a character in a CharacterSelection prefab
	/// and then send you to the next scene
	/// </summary>
	public class CharacterSelector : MonoBehaviour 
	{
		[Header("Scene")]
		/// the name of the scene to load upon selection
		public string DestinationSceneName;
		[Header("Character")]
		/// the character prefab to spawn into the game
		public Character CharacterPrefab;

		/// useful for chaining and executing things when a character has been selected, 
		/// and before changing scene
		public virtual void StoreCharacterSelection()
		{

		}

		/// <summary>
		/// Stores the selection and loads the destination scene
		/// </summary>
		public virtual void LoadNextScene()
		{
			// Runs first, so overrides can record the choice while this scene still exists.
			StoreCharacterSelection();
			// A LevelManager in the scene handles the change; without one the loading screen loads
			// the destination directly.
			if (Singleton<LevelManager>.Instance != null)
			{
				Singleton<LevelManager>.Instance.GotoLevel(DestinationSceneName);
			}
			else
			{
				LoadingSceneManager.LoadScene(DestinationSceneName);
			}
		}
	}
}
