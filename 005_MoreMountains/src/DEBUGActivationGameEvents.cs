/*
 * Inspector context-menu hooks that broadcast ActivationGameEvents by hand, so listeners can be
 * tested without playing through a cutscene.
 */
using MoreMountains.Tools;
using UnityEngine;

public class DEBUGActivationGameEvents : MonoBehaviour
{
    [ContextMenu("THROW EVENT")]
    public void ThrowEvent(ActivationGameEventType eventType)
    {
        MMEventManager.TriggerEvent(new ActivationGameEvent(eventType));
    }
    
    /// <summary>
    /// Fixed-type variant that raises VillageCeremonyCutscene the same way
    /// VillageCeremonyCutSceneHelper.TeleportToNextLevel does.
    /// </summary>
    [ContextMenu("THROW EVENT VillageCeremonyCutscene")]
    public void ThrowEventVillageCeremonyCutscene()
    {
        MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.VillageCeremonyCutscene));
    }
}
