/*
 * Grows a Game2DWater body by SizeToAdd over Duration seconds and switches its physics collider to
 * a preset size and offset. InitializeToChangedSize runs the same change only if it has not
 * already happened.
 */
using Game2DWaterKit;
using Game2DWaterKit.Animation;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class WaterSizeAnim : MonoBehaviour
    {
        public Vector2 SizeToAdd = new Vector2(0f, 1f);
        public float Duration = 3f;
        public BoxCollider2D WaterPhysicsCollider;
        public Vector3 PhysicsColliderNewSize = new Vector3(0f, 1f, 0f);
        public Vector3 PhysicsColliderNewOffset = new Vector3(0f, 0f, 0f);
        private bool m_HasChangedWaterSize;
        
        public void ChangeWaterSize()
        {
            if (WaterPhysicsCollider != null)
            {
                // The Vector3 presets are converted to Vector2, which drops z. The ColliderSize
                // component on that object is disabled after the new values are set.
                WaterPhysicsCollider.offset = PhysicsColliderNewOffset;
                WaterPhysicsCollider.size = PhysicsColliderNewSize;
                WaterPhysicsCollider.gameObject.GetComponent<ColliderSize>().enabled = false;
            }
            
            // The target is relative to the current size: (4, 2) plus the default (0, 1) animates
            // to (4, 3), holding the bottom edge in place and playing once.
            var size = GetComponent<Game2DWater>().MainModule.WaterSize + SizeToAdd;
            var constraint = WaterAnimationConstraint.Bottom;
            var animationWrapMode = WaterAnimationWrapMode.Once;

            GetComponent<Game2DWater>().AnimationModule.AnimateWaterSize(size, Duration, constraint, animationWrapMode);
            // Only InitializeToChangedSize checks this flag, so calling ChangeWaterSize again adds
            // SizeToAdd once more.
            m_HasChangedWaterSize = true;
        }
        
        public void InitializeToChangedSize() 
        {
            if (m_HasChangedWaterSize)
                return;
            
            ChangeWaterSize();
        }
    }
}
