/*
 * Maps cutscene ids to timeline directors so other code can play or stop a cutscene by id. A
 * second registration for an id already present is ignored, so the first director keeps the slot
 * until it is unregistered. Play and Stop on an unknown id log an error instead of throwing.
 */
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Playables;

public class CutScenesManager : Singleton<CutScenesManager>
{
    private Dictionary<CutScenesID, PlayableDirector> _timelinesDictionary = new Dictionary<CutScenesID, PlayableDirector>();
    
    public void PlayCutscene(CutScenesID id)
    {
        if (_timelinesDictionary.ContainsKey(id))
        {
            _timelinesDictionary[id].Play();
        }
        else
        {
            Debug.LogError($"The cutscene with the id {id}wasnt registered in the CutScenesManager");
        }
    }

    public void StopCutscene(CutScenesID id)
    {
        if (_timelinesDictionary.ContainsKey(id))
        {
            _timelinesDictionary[id].Stop();
        }
        else
        {
            Debug.LogError($"The cutscene with the id {id}wasnt registered in the CutScenesManager");
        }
    }

    public void RegisterCutSceneHandle(CutScenesID id, PlayableDirector timeline)
    {
        if (!_timelinesDictionary.ContainsKey(id))
        {
            _timelinesDictionary.Add(id, timeline);
        }
    }

    public void UnregisterCutSceneHandle(CutScenesID id)
    {
        // Dictionary.Remove returns false for an absent id, so unregistering twice has no effect.
        _timelinesDictionary.Remove(id);
    }
}
