/*
 * Sizes a strip of wall spikes from a tile count whenever an inspector value changes. SetSizes
 * picks the left or right sprite and width, stretches the sprite to Height tiles and fits the
 * BoxCollider2D to it. Without a BoxCollider2D nothing is changed, not even the sprite.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class WallSpikes : MonoBehaviour
    {
        public int Height = 1;
        public bool IsLeft = true;
        public Sprite LeftSpikes;
        public Sprite RightSpikes;

        const float _tileHeight = 0.32f;
        const float _tileHeightEnding = 0.16f;
        const float _colliderHeight = 0.32f;
        const float _colliderOffsetLeft = 0.32f;
        const float _colliderOffsetRight = 0.22f;

        protected void OnValidate()
        {
            SetSizes();
        }
        void SetSizes()
        {
            SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
            Vector2 size = renderer.size;
            BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
            if (collider)
            {
                Vector2 colliderSize = collider.size;
                Vector2 colliderOffset = collider.offset;
                // The collider is half a tile shorter than the sprite, so Height 3 gives a 0.96
                // sprite and a 0.80 collider.
                colliderSize.y = (Height * _tileHeight) - _tileHeightEnding;
                if (IsLeft)
                {
                    renderer.sprite = LeftSpikes;
                    size.x = 0.32f;
                    renderer.flipX = true;
                    // Left spikes are flipped and one tile wide, while right spikes are two tiles
                    // wide. Each side shifts the collider by half its width plus a fixed
                    // side-specific amount.
                    colliderOffset.x = (-0.5f * colliderSize.x) + _colliderOffsetLeft;
                }
                else
                {
                    renderer.sprite = RightSpikes;
                    size.x = 0.64f;
                    renderer.flipX = false;
                    colliderOffset.x = (0.5f * colliderSize.x) + _colliderOffsetRight;
                }
                size.y = Height * _tileHeight;
                renderer.size = size;

                // Centring the collider half the sprite height below the pivot makes the spikes
                // extend downward from it. With Height 3 the centre is at -0.48.
                colliderOffset.y = -size.y * 0.5f;
                collider.size = colliderSize;
                collider.offset = colliderOffset;
            }
        }
    }
}
