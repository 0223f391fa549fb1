using UnityEngine;

/// <summary>
/// Serializable wrapper for a scene path. Both callbacks are empty, so the stored string is used as
/// is.
/// </summary>
[System.Serializable]
public class SceneReference : ISerializationCallbackReceiver
{
        // What we use in editor to select the scene
        [SerializeField]
        private string scenePath = string.Empty;

        // This is the public way to access the scene path
        public string ScenePath
        {
                get
                {
                        return scenePath;
                }
                set
                {
                        scenePath = value;
                }
        }
        // Use this when you want to actually have the scene path
        public static implicit operator string(SceneReference sceneReference)
        {
                // A null SceneReference throws here.
                return sceneReference.ScenePath;
        }

        public void OnBeforeSerialize()
        {}

        public void OnAfterDeserialize()
        {

        }

}
