/*
 * Methods, such as those for UnityEvents, that turn an objective ID into a SetNewObjective or
 * ObjectiveCompleted event with the flag set to true.
 */
using MoreMountains.Tools;
using UnityEngine;

public class ObjetiveTrigger : MonoBehaviour
{
   public void SetNewObjective(string objectiveID)
   {
      MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.SetNewObjective, objectiveID, true));
   }

   public void CompleteObjective(string objectiveID)
   {
      MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.ObjectiveCompleted, objectiveID, true));
   }
}
