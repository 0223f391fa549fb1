/*
 * Base component whose virtual Change(bool) does nothing until a subclass overrides it.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class TimeObjectBasic : MonoBehaviour
    {
        public virtual void Change(bool IsFuture)
        {

        }
    }
}
