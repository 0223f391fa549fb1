using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Add this component to an object and it'll trigger the specified music (music only, use other classes to trigger sfx)
	/// shortly after the object gets enabled.
	/// </summary>
	public class BackgroundMusic : MonoBehaviour
	{
		/// the music to play when entering the scene
		public MusicGameScenes MusicGameScene;

		/// <summary>
		/// Starts the music after a short delay.
		/// </summary>

		public void OnEnable()
		{
			// Called by method name, so renaming PlayMusic breaks this quietly. Each enable
			// schedules one more call.
			Invoke("PlayMusic", 0.2f);
		}

		private void PlayMusic()
		{
			SoundManager.Instance.SetMusicGameScene(MusicGameScene, true);
			// Scene1 also switches the Dream music state off.
			if(MusicGameScene == MusicGameScenes.Scene1)
			{
				SoundManager.Instance.SetMusicState("Dream", "dream_off");
			}
		}
	}
}
