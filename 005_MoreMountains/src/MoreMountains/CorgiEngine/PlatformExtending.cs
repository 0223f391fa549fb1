/*
 * Sizes an extending platform in the editor: OnValidate calls SetSizes, which writes the two
 * waypoints of the sibling BGPlatformPathMovement, resizes the sprite and BoxCollider2D, and moves
 * the transform to waypoint 0's x. IsLeft picks whether the far waypoint lies Width tiles toward
 * +x or toward -x, and IsRevertDirection swaps which element holds it.
 */
using UnityEngine;
namespace MoreMountains.CorgiEngine
{
    public class PlatformExtending : MonoBehaviour
    {
        public bool IsLeft = true;
        public int Width;
        public bool IsScriptActivated;
        public bool IsRevertDirection;
        private const float _tileWidth = 0.32f;
        private const float _colliderOffset = 0.08f;
        
        
        protected void OnValidate()
        {
            SetSizes();
        }

        private void SetSizes()
        {
            SpriteRenderer platformSprite = gameObject.GetComponent<SpriteRenderer>();
            Vector2 spriteSize = platformSprite.size;
            
            BoxCollider2D platformCollider = gameObject.GetComponent<BoxCollider2D>();
            Vector2 colliderSize = platformCollider.size;
            Vector2 colliderPosition = platformCollider.offset;
            BGPlatformPathMovement pathScript = gameObject.GetComponent<BGPlatformPathMovement>();
            pathScript.ScriptActivated = IsScriptActivated;

            int pathFirstIndex = 0;
            int pathSecondIndex = 1;
            // Swapping the indices puts the far end in element 0, so the platform's transform
            // starts there.
            if (IsRevertDirection)
            {
                pathFirstIndex = 1;
                pathSecondIndex = 0;
            }
            
            if (IsLeft)
            {
                pathScript.PathElements[pathFirstIndex].PathElementPosition.x = 0;
                pathScript.PathElements[pathSecondIndex].PathElementPosition.x = Width * _tileWidth;
                colliderSize.x = Width * _tileWidth + _colliderOffset;
                // With Width 3 and IsLeft the collider is 1.04 wide with offset -0.52 - 0.32 +
                // 0.08 = -0.76, and the sprite is 1.28 wide; in the other branch the values are
                // 0.96, 0.56 and 1.04.
                colliderPosition.x = -0.5f * colliderSize.x - _tileWidth + _colliderOffset;
                spriteSize.x = (Width + 1) * _tileWidth;
            }
            else
            {
                pathScript.PathElements[pathFirstIndex].PathElementPosition.x = 0;
                pathScript.PathElements[pathSecondIndex].PathElementPosition.x = -Width * _tileWidth;
                colliderSize.x = Width * _tileWidth;
                colliderPosition.x = 0.5f * colliderSize.x + _colliderOffset;
                spriteSize.x = Width * _tileWidth + _colliderOffset;
            }
            
            platformSprite.size = spriteSize;
            // Local x is taken from element 0, so it is 0 unless the direction is reversed.
            transform.localPosition = new Vector3(pathScript.PathElements[0].PathElementPosition.x, 0, 0);

            platformCollider.size = colliderSize;
            platformCollider.offset = colliderPosition;
        }
    }
}
