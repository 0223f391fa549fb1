using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// The game's name for the pooling spawner: the same pool as CFX_SpawnSystem.
    /// </summary>
    public static class BGSpawnSystem
    {
        public static GameObject GetNextObject(GameObject sourceObj, bool activateObject = true)
        {
            return CFX_SpawnSystem.GetNextObject(sourceObj, activateObject);
        }

        public static void DisableAllObjects()
        {
            CFX_SpawnSystem.DisableAllObjects();
        }
    }
}
