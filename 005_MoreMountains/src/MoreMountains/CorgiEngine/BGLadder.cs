/*
 * Resizes a ladder's collider, and for horizontal ladders also its sprite width, from Width and
 * Height given in tiles of 0.32 units, whenever inspector values change.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace MoreMountains.CorgiEngine
{
    public class BGLadder : Ladder
    {
        public float Width = 0.75f;
        public float Height = 1;

        private const float _tileHeight = 0.32f;
        private const float _ladderColliderWidth = 0.24f;

        protected void OnValidate()
        {
            SetSizes();
        }

        protected void SetSizes()
        {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();

            var size = boxCollider.size;
            var offset = boxCollider.offset;
            size.x = Width * _tileHeight;
            size.y = Height * _tileHeight;

            // With Height 1 this is -(1+1)*0.32/2 = -0.32, so the collider sits below the pivot;
            // horizontal ladders reset it to 0.
            offset.y = -(Height + 1) * _tileHeight / 2;
            if (LadderType == LadderTypes.Horizontal)
            {
                var spriteSize = spriteRenderer.size;
                spriteSize.x = size.x;
                spriteRenderer.size = spriteSize;
                offset.y = 0;
            }

            if (LadderType == LadderTypes.BiDirectional)
                offset.x = size.x * 0.5f;

            boxCollider.size = size;
            boxCollider.offset = offset;
        }
    }
}
