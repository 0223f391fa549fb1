/*
 * Broadcasts objective events by id through MMEventManager: one method sets a new objective, the
 * other marks one completed.
 */
using MoreMountains.Tools;
using UnityEngine;

public class ObjetivesActivation : PersistentSingleton<ObjetivesActivation>
{
    public void SetNewObjective(string objectiveID)
    {
        // Both methods pass true as the third event argument.
        MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.SetNewObjective, objectiveID, true));
    }
    public void CompleteObjective(string objectiveID)
    {
        MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.ObjectiveCompleted, objectiveID, true));
    }
}
