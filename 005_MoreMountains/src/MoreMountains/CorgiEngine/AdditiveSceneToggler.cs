/*
 * Turns on or off the root objects of additively loaded scenes whose name ends in an underscore
 * and a number set on this component. The root objects come from the array held by the
 * BGLevelManager singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
    public class AdditiveSceneToggler : MonoBehaviour
    {
        public int MakeActiveAdditiveScene = -1; // set in prefabs
        public int MakeInactiveAdditiveScene = -1; // set in prefabs

        public void SetAdditiveSceneActive()
        {
            SetAdditiveScene(MakeActiveAdditiveScene.ToString(), true);
        }

        public void SetAdditiveSceneInactive()
        {
            SetAdditiveScene(MakeInactiveAdditiveScene.ToString(), false);
        }

        void SetAdditiveScene(string additiveScenePartIndex, bool result)
        {
            for (int i = 0; i < Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects.Length; ++i)
            {
                string sceneName = Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].scene.name;
                // The last index-length-plus-one characters of the scene name are compared with
                // "_" plus the index. For index 3, a scene named "Cave_3" has the tail "_3" and
                // matches. With the default -1, the suffix sought is "_-1". Every matching root
                // object is set, not just the first.
                if (sceneName.Substring(sceneName.Length - (additiveScenePartIndex.Length + 1)) == "_" + additiveScenePartIndex)
                {
                    Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].SetActive(result);
                }
            }
        }
    }
}
