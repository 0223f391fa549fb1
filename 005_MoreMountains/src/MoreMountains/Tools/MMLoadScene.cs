using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;

namespace MoreMountains.Tools
{
	/// <summary>
	/// This class lets you, well, load a scene 
	/// </summary>
	public class MMLoadScene : MonoBehaviour
	{
		public string SceneName;
        public enum LoadingSceneModes { UnityNative, MMLoadingSceneManager } 
		public LoadingSceneModes LoadingSceneMode;

        /// <summary>
        /// This method lets you load another scene by name
        /// </summary>
        public virtual void LoadScene ()
        {
            if (LoadingSceneMode == LoadingSceneModes.UnityNative)
            {
                SceneManager.LoadScene(SceneName);
            }
            else
            {
                MoreMountains.CorgiEngine.LoadingSceneManager.LoadScene(SceneName);
            }
        }
	}	
}
