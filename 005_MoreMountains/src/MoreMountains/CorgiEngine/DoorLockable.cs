using UnityEngine;

namespace MoreMountains.CorgiEngine
{ 
    /// <summary>
    /// A lockable door: locking and unlocking toggles its collider and the sorting of its sprite.
    /// </summary>
    public class DoorLockable : Lever
    {
        // this is to save the door object
        protected SpriteRenderer _spriteRendererDoor;
        public string LockedSortingLayer;
        public int LockedSortingOrder;

        public string UnlockedSortingLayer;
        public int UnlockedSortingOrder;

        /// <summary>
        /// Runs the base Start logic after the collider and the sprite renderer are cached. A
        /// SpriteRenderer on this object is required; the collider is optional.
        /// </summary>
        public override void Awake()
        {
            _collider = GetComponent<Collider2D>();
            _spriteRendererDoor = GetComponent<SpriteRenderer>();
            base.Start();
        }

        /// <summary>
        /// Reverse of Unlock
        /// </summary>
        public override void Lock()
        {
            // Base lock first, then the door blocks again and takes the locked sorting.
            base.Lock();

            if (_collider)
            {
                _collider.enabled = true;
            }

            _spriteRendererDoor.sortingLayerName = LockedSortingLayer;
            _spriteRendererDoor.sortingOrder = LockedSortingOrder;
        }

        /// <summary>
        /// Makes the door passable and changes its sprite sorting
        /// </summary>
        public override void Unlock()
        {
            // Base unlock first, then the door becomes passable and takes the unlocked sorting.
            base.Unlock();

            if (_collider)
            {
                _collider.enabled = false;
            }

            _spriteRendererDoor.sortingLayerName = UnlockedSortingLayer;
            _spriteRendererDoor.sortingOrder = UnlockedSortingOrder;
        }
    }
}
