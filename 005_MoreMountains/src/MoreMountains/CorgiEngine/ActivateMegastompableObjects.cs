/*
 * Calls InvokeEvent on every MegastompableTrigger found on colliders within Radius of this object
 * whose layer is in TargetLayerMask. The search runs on each enable and again whenever
 * ActivateObjects is called.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class ActivateMegastompableObjects : MonoBehaviour
    {
        public float Radius = 1.0f;
        public LayerMask TargetLayerMask;
        
        public bool DrawGizmo;

        /// <summary>
        /// Runs on every enable, the first one included, not just once.
        /// </summary>
        private void OnEnable()
        {
            ActivateObjects();
        }

        public void ActivateObjects()
        {
            // The overlap query covers all layers; the mask is applied to each hit below.
            Collider2D[] hitColliders = Physics2D.OverlapCircleAll((Vector2) transform.position, Radius);

            foreach (var hitCollider in hitColliders)
            {
                if (MMLayers.LayerInLayerMask(hitCollider.gameObject.layer, TargetLayerMask))
                {
                    // Only a MegastompableTrigger on the hit collider's own GameObject counts.
                    var trigger = hitCollider.gameObject.GetComponent<MegastompableTrigger>();

                    if (trigger)
                    {
                        trigger.InvokeEvent();
                    }
                }
            }
        }

        void OnDrawGizmosSelected()
        {
            // Draws a red wire circle of the search radius in the editor, only while selected and
            // DrawGizmo is set.
            if (DrawGizmo)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(transform.position, Radius);
            }
        }
    }
}
