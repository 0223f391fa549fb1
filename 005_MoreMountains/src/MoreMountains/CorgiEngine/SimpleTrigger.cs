using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Base of a trigger zone: a collider entering or leaving calls OnEnter / OnExit.
    /// </summary>
    public abstract class SimpleTrigger : MonoBehaviour
    {
        protected virtual void OnTriggerEnter2D(Collider2D collider)
        {
            OnEnter(collider);
        }

        protected virtual void OnTriggerExit2D(Collider2D collider)
        {
            OnExit(collider);
        }

        public virtual void OnEnter(Collider2D collider) { }

        public virtual void OnExit(Collider2D collider) { }
    }
}
