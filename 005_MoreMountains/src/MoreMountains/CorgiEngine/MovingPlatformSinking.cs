/*
 * Extends SimpleTrigger and overrides its enter and exit callbacks. Start caches this object's
 * BoxCollider2D, which the callbacks read, along with its BGPlatformPathMovement, its starting
 * local y and the parent's MovementAmplitude.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine

{
    /// <summary>
    /// A platform trigger that logs whether a collider enters it from above or from below
    /// </summary>
    public class MovingPlatformSinking : SimpleTrigger
    {
        public Vector3 ForceOnEnter = Vector3.zero;
        public Vector3 ForceOnExit = Vector3.zero;
        protected float _origYPosition;
        
        protected MovementAmplitude _movementAmplitude;
        protected BoxCollider2D _collider;
        protected BGPlatformPathMovement _pathMovement;
        protected void Start()
        {
            _collider = GetComponent<BoxCollider2D>();
            _pathMovement = GetComponent<BGPlatformPathMovement>();
            _origYPosition = transform.localPosition.y;
            _movementAmplitude = transform.parent.GetComponent<MovementAmplitude>();
        }

        protected void Update()
        {

        }
        public override void OnEnter(Collider2D collider)
        {
            // A collider counts as coming from above only if its bottom is no more than 0.01 below
            // this collider's top. Example: with a top of 1.00 and a bottom of 0.995, the test
            // gives 1.005 < 1.00, which is false, so the second message is logged.
            if ((collider.bounds.min.y + 0.01f) < _collider.bounds.max.y)
            {
                Debug.Log("zdola");
                return;
            }
            Debug.Log("zhora");
        }

        public override void OnExit(Collider2D collider)
        {
            // Exits where the other collider's bottom is below the top return early, so only exits
            // from above are logged.
            if ((collider.bounds.min.y + 0.01f) < _collider.bounds.max.y)
            {
                return;
            }
            Debug.Log("OnExit");
        }
    }
}
