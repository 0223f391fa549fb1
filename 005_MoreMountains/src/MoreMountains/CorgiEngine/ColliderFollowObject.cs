using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    // attach to a gameObject that has a 2DCollider on to move it according to the GameObject
    // attach this gameObject as a child of ObjectToFollow
    // this does not need a rigidbody2d on the collider and can be moved around in scripts

    public class ColliderFollowObject : MonoBehaviour
    {
        public GameObject ObjectToFollow;
        public Vector3 PositionOffset = Vector3.zero;

        protected Collider2D _collider;

        protected void Start()
        {
            _collider = GetComponent<Collider2D>();
        }

        public void Update()
        {
            if (ObjectToFollow == null)
            {
                return;
            }
            if (_collider != null)
            {
                Vector3 newOffset = PositionOffset;
                // The offset is in this object's local space, so it lines up when ObjectToFollow
                // is this object's child. Z is dropped.
                _collider.offset = ObjectToFollow.transform.localPosition + newOffset;
            }
        }
    }
}
