/*
 * Lets a megastomp shake fire whatever UnityEvent is set on this object.
 */
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class MegastompableTrigger : MonoBehaviour
    {
        public UnityEvent EventOnMegastompShake;

        public void InvokeEvent()
        {
            EventOnMegastompShake.Invoke();
        }
    }
}
