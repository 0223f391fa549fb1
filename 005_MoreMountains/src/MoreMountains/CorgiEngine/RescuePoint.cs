/*
 * Sets BGLevelManager's RescuePoint to the given object or clears it to null; the most recent call
 * wins.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class RescuePoint : MonoBehaviour
    {
        public void SetRescuePoint(GameObject go)
        {
            Singleton<BGLevelManager>.Instance.RescuePoint = go;
        }

        public void RemoveRescuePoint()
        {
            Singleton<BGLevelManager>.Instance.RescuePoint = null;
        }
    }
}
