/*
 * RestoreMaximumHealth raises a RefillHealth CorgiEngineGameEvent with value 0 through
 * MMEventManager, for that event's listeners.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Serialization;

namespace MoreMountains.CorgiEngine
{
    public class FullLives : MonoBehaviour
    {
        public void RestoreMaximumHealth() 
        {
            var corgiEngineEvent = new CorgiEngineGameEvent(GameMethods.RefillHealth, 0);
            MMEventManager.TriggerEvent(corgiEngineEvent);
        }
    }
}
