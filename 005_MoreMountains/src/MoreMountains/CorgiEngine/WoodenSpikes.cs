/*
 * Sizes a tiled spike strip in the editor from Width in tiles and Height. It sets the sprite
 * width, the damage BoxCollider2D and a platform child's collider, flipping them for ceiling
 * spikes. All work happens in OnValidate. If the object has no BoxCollider2D, nothing changes, not
 * even the sprite.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class WoodenSpikes : MonoBehaviour
    {

        public int Width = 1;
        public float Height = 0.16f;
        public bool IsOnCeiling = false;

        public GameObject Platform;

        const float _tileHeight = 0.32f;
        const float _colliderWidth = 0.32f;
        const float _colliderWidthEnding = 0.04f;
        const float _colliderOffset = 0.0f;

        protected void OnValidate()
        {
            SetSizes();
        }

        void SetSizes()
        {
            SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            Vector2 newRendererSize = spriteRenderer.size;

            BoxCollider2D realCollider = gameObject.GetComponent<BoxCollider2D>();
            if (realCollider)
            {
                Vector2 newColliderSize = realCollider.size;
                Vector2 newColliderOffset = realCollider.offset;
                
                // Example: width 3 gives a collider 0.96 - 0.06 = 0.90 wide with an x offset of
                // 0.48 - 0.02 = 0.46.
                newColliderSize.x = (Width * _tileHeight) - 0.06f;
                newColliderOffset.x = (Width * _tileHeight * 0.5f) - 0.02f;

                if (IsOnCeiling)
                {
                    spriteRenderer.flipY = true;
                    // The collider's y size is kept as is. Height 0.16 with a collider height of
                    // 0.10 gives an offset of 0.04, negated for ceiling spikes.
                    newColliderOffset.y = -(Height - 0.02f - newColliderSize.y);
                }
                else
                {
                    spriteRenderer.flipY = false;
                    newColliderOffset.y = Height - 0.02f - newColliderSize.y;
                }

                newRendererSize.x = Width * _tileHeight;

                spriteRenderer.size = newRendererSize;
                realCollider.size = newColliderSize;
                realCollider.offset = newColliderOffset;

                // Size and position platform collider

                newColliderSize.x = (Width * _tileHeight) - _colliderWidthEnding;
                // The platform fills the gap between the pivot and the spike collider. Width 3
                // gives 0.96 - 0.04 = 0.92 across, centered at 0.46, with the offset height of
                // 0.04 centered at 0.02.
                newColliderSize.y = Mathf.Abs(newColliderOffset.y);
                newColliderOffset.x = newColliderSize.x * 0.5f;
                newColliderOffset.y = newColliderSize.y * 0.5f;
                if (IsOnCeiling)
                {
                    newColliderOffset.y = -newColliderOffset.y;
                }

                // Platform must be assigned and carry a BoxCollider2D.
                BoxCollider2D platformCollider = Platform.GetComponent<BoxCollider2D>();
                platformCollider.size = newColliderSize;
                platformCollider.offset = newColliderOffset;
            }
        }
    }
}
