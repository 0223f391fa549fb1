/*
 * A floating lily pad that dips when something lands on it from above and then rises back. OnEnter
 * and OnExit push the rigidbody with the configured forces and disable the parent's
 * MovementAmplitude. Update halts the motion once the pad sinks below -0.45 local y or climbs back
 * to its starting height.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class WaterLily : SimpleTrigger
    {
        protected MMRigidbodyInterface _rigidbodyInterface;
        protected float _origYPosition;
        protected MovementAmplitude _movementAmplitude;
        protected BoxCollider2D _collider;
        public Vector3 ForceOnEnter = Vector3.zero;
        public Vector3 ForceOnExit = Vector3.zero;
        protected void Start()
        {
            _rigidbodyInterface = GetComponent<MMRigidbodyInterface>();
            _collider = GetComponent<BoxCollider2D>();
            // This starting height is the level at which Update stops the pad rising.
            _origYPosition = transform.localPosition.y;
            _movementAmplitude = transform.parent.GetComponent<MovementAmplitude>();
        }
        protected void Update()
        {
            // Stops sinking below -0.45 local y, and the return skips the rise check for that
            // frame.
            if(_rigidbodyInterface.Velocity.y < 0 && transform.localPosition.y < -0.45f)
            {
                _rigidbodyInterface.Velocity = Vector3.zero;
                return;
	        }
            if (_rigidbodyInterface.Velocity.y > 0 && transform.localPosition.y >= _origYPosition)
            {
                _rigidbodyInterface.Velocity = Vector3.zero;
            }

        }
        public override void OnEnter(Collider2D collider)
        {
            // Ignores colliders whose bottom is more than 0.01 below the lily's top. With the top
            // at 1.00, a bottom at 0.98 is ignored, while a bottom at 1.00 counts as landing from
            // above.
            if(collider.bounds.min.y + 0.01f < _collider.bounds.max.y)
            {
                Debug.Log("zdola");
                return;
            }
            Debug.Log("zhora");
            _rigidbodyInterface.Velocity = Vector3.zero;
            _rigidbodyInterface.AddRelativeForce(ForceOnEnter);
            _movementAmplitude.enabled = false;
        }
        public override void OnExit(Collider2D collider)
        {
            // The same from-above test applies on exit, so something leaving below the top edge
            // gets no push.
            if (collider.bounds.min.y + 0.01f < _collider.bounds.max.y)
            {
                return;
            }
            Debug.Log("OnExit");
            _rigidbodyInterface.Velocity = Vector3.zero;
            _rigidbodyInterface.AddForce(ForceOnExit);
            _movementAmplitude.enabled = false;
        }
    }
}
