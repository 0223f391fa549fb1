/*
 * On start, marks this object's scene as activated in the additive-scene loader's bookkeeping.
 */
using MoreMountains.Tools;
using UnityEngine;

public class AdditiveScenesActivate : MonoBehaviour
{
    protected AdditiveScenes _additiveScenes;


    // Use this for initialization
    void Start()
    {
        // The loader is looked up by the object name "AdditiveScenes". If no such object exists,
        // nothing is marked.
        if (GameObject.Find("AdditiveScenes"))
        {
            _additiveScenes = GameObject.Find("AdditiveScenes").GetComponent<AdditiveScenes>();

            if (_additiveScenes != null)
            {
                for (int i = 0; i < _additiveScenes.GetAdditiveScenesToLoad().Count; i++)
                {
                    // Each index whose scene name matches is set to true. The loader returns its
                    // own list, so the write changes the loader's state directly.
                    if (_additiveScenes.GetAdditiveScenesToLoad()[i] == this.gameObject.scene.name)
                    {
                        _additiveScenes.GetAdditiveScenesToLoadActivated()[i] = true;
                    }
                }
            }
        }

    }
}
