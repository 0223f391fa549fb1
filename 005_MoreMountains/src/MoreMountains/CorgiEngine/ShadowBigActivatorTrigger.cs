/*
 * Shows and hides a shadow object depending on how far a collider has travelled across this box
 * trigger. Depth is the fraction of the box width passed from the entry edge. Near the far edge
 * the shadow is enabled. When the player leaves near the entry edge it is disabled, unless its
 * AIBrain is in a state other than Patrol.
 */
using MoreMountains.Tools;
using UnityEngine;
namespace MoreMountains.CorgiEngine
{
    public class ShadowBigActivatorTrigger : MonoBehaviour
    {
        protected AIBrain _shadowBrain;

        protected float _depth;
        public GameObject ShadowObject;

        public bool DirectionRightToLeft = true;

        protected BoxCollider2D _collider;

        protected float _colliderLength;

        // Use this for initialization
        void Start()
        {
            _collider = GetComponent< BoxCollider2D>();

            _shadowBrain = ShadowObject.GetComponent<AIBrain>();

            _colliderLength =  _collider.bounds.max.x - _collider.bounds.min.x;
        }

        protected void OnTriggerStay2D(Collider2D collider)
        {
            if (DirectionRightToLeft) {
                // Box from x 0 to 10, other at x 0.3: depth is (10 - 0.3) / 10 = 0.97, which
                // passes the 0.95 threshold.
                _depth =( _collider.bounds.max.x - collider.transform.position.x) / _colliderLength;
            } else {
                _depth = (collider.transform.position.x - _collider.bounds.min.x) / _colliderLength;
            }

            if (_depth > 0.95f) {
                this.ActivateShadow();
            }
        }

        private void OnTriggerExit2D(Collider2D collision) { 
            if (_depth < 0.1f && collision.CompareTag("Player")) {
                DeactivateShadow();
            }
        }

        protected void ActivateShadow() {
            ShadowObject.SetActive(true);
        }

        protected void DeactivateShadow() {
            if (_shadowBrain != null &&
                _shadowBrain.CurrentState.StateName != "Patrol" 
                ) { return; }

            ShadowObject.SetActive(false);
        }
    }
}
