/*
 * When UpdateParallelObject is called, moves this object to ParallelObject's world position;
 * nothing happens while none is assigned.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class TimeParallelObject : MonoBehaviour
    {
        public GameObject ParallelObject;

        public void UpdateParallelObject()
        {
            if (ParallelObject != null)
            {
                transform.position = ParallelObject.transform.position;
            }
        }
    }
}
