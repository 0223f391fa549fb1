/*
 * Fits the icicle's box collider to the current animation frame from per-frame sizes and
 * horizontal offsets, and can switch the icicle off.
 */
using UnityEngine;
using Assets.SimpleLocalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Resizes the icicle spike's collider for each animation frame
    /// </summary>
    public class IcicleSpikeAttack : MonoBehaviour
    {
        public Vector2[] ColliderSize = new Vector2[]
        {
            new Vector2{x = 0.16f, y = 0.16f},
            new Vector2{x = 0.16f, y = 0.16f},
            new Vector2{x = 0.16f, y = 0.16f},
            new Vector2{x = 0.16f, y = 0.16f},
            new Vector2{x = 0.16f, y = 0.16f}
        };

        /// <summary>
        /// Horizontal offsets, one per frame, all zero by default.
        /// </summary>
        public float[] ColliderOffset = new float[5];

        protected BoxCollider2D _collider;

        protected void Start()
        {
            _collider = GetComponent<BoxCollider2D>();
        }

        /// <summary>
        /// frameIndex must be valid in both arrays. The collider is fetched again so this works
        /// before Start. The box's bottom sits 0.03 above the pivot, so height 0.16 gives an offset
        /// y of 0.11.
        /// </summary>
        public void SetColliderSize(int frameIndex)
        {
            var size = ColliderSize[frameIndex];
            _collider = GetComponent<BoxCollider2D>();
            _collider.size = size;
            _collider.offset = new Vector3(ColliderOffset[frameIndex], size.y * 0.5f + 0.03f, 0);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
