/*
 * Registers a PlayableDirector with CutScenesManager under a serialized id in Awake and removes it
 * in OnDestroy, so triggers and helpers can play the timeline by id alone.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Playables;

public class CutSceneHandleRegister : MonoBehaviour
{
    [SerializeField]
    private CutScenesID _id;

    [SerializeField]
    private PlayableDirector _timeline;
    
    private void Awake()
    {
        Singleton<CutScenesManager>.Instance.RegisterCutSceneHandle(_id, _timeline);
    }

    private void OnDestroy()
    {
        if(Singleton<CutScenesManager>.Instance != null)
            Singleton<CutScenesManager>.Instance.UnregisterCutSceneHandle(_id);
    }
}
