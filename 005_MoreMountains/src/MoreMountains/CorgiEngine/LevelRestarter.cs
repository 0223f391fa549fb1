using UnityEngine;
using UnityEngine.SceneManagement;

namespace MoreMountains.CorgiEngine
{	
	[AddComponentMenu("Corgi Engine/Spawn/Level Restarter")]
	/// <summary>
	/// Add this component to a 2D trigger collider, and it'll reload the scene upon player entry
	/// Great for respawn planes that don't have lives left.
	/// </summary>
	public class LevelRestarter : MonoBehaviour 
	{
		/// <summary>
		/// When the player enters the trigger, reloads the current scene.
		/// </summary>
		/// <param name="collider">what's entering the killzone.</param>
		protected virtual void OnTriggerEnter2D(Collider2D collider)
		{
			// Colliders without a Character, such as props, are ignored.
			Character character = collider.GetComponent<Character>();	
			if (character == null)
			{
				return;
			}
			// Only the player restarts the level; enemies falling in do nothing.
			if (character.CharacterType != Character.CharacterTypes.Player)
			{
				return;
			}
			// Reloads by the active scene's name. This works because the loading screen makes the
			// loaded level the active scene.
			LoadingSceneManager.LoadScene(SceneManager.GetActiveScene().name);
		}
	}
}
