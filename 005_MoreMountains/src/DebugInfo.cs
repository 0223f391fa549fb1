/*
 * Writes into a UI Text the name of a loaded scene whose name contains a given ID.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class DebugInfo : MonoBehaviourSingleton<DebugInfo>
{
   
    [SerializeField] private Text m_SceneName = default;
    public void UpdateActiveScene(string a_SceneID)
    {
        // Every loaded scene is checked and each match overwrites the text, so the last match in
        // load order wins; with no match the previous text stays.
        for (var index = 0; index < UnityEngine.SceneManagement.SceneManager.sceneCount; index++)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetSceneAt(index).name.Contains(a_SceneID))
            {
                m_SceneName.text = UnityEngine.SceneManagement.SceneManager.GetSceneAt(index).name;
            }
        }
    }
}
