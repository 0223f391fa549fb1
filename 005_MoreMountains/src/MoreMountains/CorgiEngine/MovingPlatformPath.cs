/*
 * Lays out a moving platform and its track from Width and PathDistance, counted in 0.32-unit
 * tiles, whenever a value changes in the inspector. SetSizes sizes the platform sprite and
 * collider, then writes the two path points of BGPlatformPathMovement: one stays at the origin and
 * the other is placed PathDistance tiles away. It then sizes the track sprites and places the
 * cogs, plus the second track in vertical mode. Horizontal tracks extend to the right and vertical
 * ones downward. RevertDirection swaps which path point holds the far end.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine

{
    [ExecuteInEditMode]
    public class MovingPlatformPath : MonoBehaviour
    {
        public bool IsHorizontal = true;
        /// <summary>
        /// Platform width in tiles.
        /// </summary>
        public int Width = 1;
        /// <summary>
        /// Distance travelled, in tiles.
        /// </summary>
        public int PathDistance = 1;
        
        public GameObject Cog;
        public GameObject Cog2;
        public GameObject Path;
        public GameObject Path2;
        public bool RevertDirection;
        //Hard-coded constants
        private const float _tileWidth = 0.32f;
        private const float _tileHeight = 0.32f;
        private const float _leftOffset = 0.00f;
        private const float _rightOffset = 0.26f;
        private const float _pathHeightHorizontal = 0.08f;
        private const float _pathWidthVertical = 0.12f;
        private const float _pathLeftOffsetHorizontal = 0.12f;
        private const float _pathRightOffsetHorizontal = 0.10f;
        private const float _pathTopOffsetVertical = 0.24f;
        private const float _pathBottomOffsetVertical = 0.26f;

        private const float _cogLeftOffsetHorizontal = 0.02f;
        private const float _cogLeftOffsetVertical = 0.02f;
        private const float _colliderRightAddition = 0.26f;

        protected void OnValidate()
        {
            SetSizes();
        }

        /// <summary>
        /// Sets the sizes.
        /// </summary>
        private void SetSizes()
        {
            //Main element sizes
            var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            var size = spriteRenderer.size;
            // Example: Width 2 gives a sprite width of 2×0.32 + 0 + 0.26 = 0.90, and a collider
            // 0.64 + 0.26 = 0.90 wide and 0.04 tall.
            size.x = Width * _tileWidth + _leftOffset + _rightOffset;
            spriteRenderer.size = size;
            var boxCollider2D = gameObject.GetComponent<BoxCollider2D>();
            boxCollider2D.size = new Vector2(Width * _tileWidth + _colliderRightAddition, 0.04f);
            // An x offset of half the width makes the collider start at the pivot and extend to
            // the right, and the y offset of −0.06 puts it just under the pivot.
            boxCollider2D.offset = new Vector2(boxCollider2D.size.x/2, -0.04f-0.02f);
            
            //Path Movement Setup
            BGPlatformPathMovement bgPlatformPathMovement = gameObject.GetComponent<BGPlatformPathMovement>();

            //Path1
            var spriteRendererPath = Path.GetComponent<SpriteRenderer>();
            var sizePath = spriteRendererPath.size;
            // Both path points are first reset to the origin, so only the point chosen by n is
            // moved away.
            bgPlatformPathMovement.PathElements[0].PathElementPosition.x = 0;
            bgPlatformPathMovement.PathElements[0].PathElementPosition.y = 0;
            //Path2
            bgPlatformPathMovement.PathElements[1].PathElementPosition.x = 0;
            bgPlatformPathMovement.PathElements[1].PathElementPosition.y = 0;
            // n picks the far point: normally index 1, or index 0 with RevertDirection, which
            // makes the far end the first path element instead of the second.
            var n = 1;
            if (RevertDirection) n = 0;
            if (IsHorizontal)
            {
                // Example (horizontal): with PathDistance 3 and Width 2, the far point is at x =
                // 0.96 and the track is (3+2)×0.32 + 0.12 + 0.10 = 1.82 wide and 0.08 tall.
                bgPlatformPathMovement.PathElements[n].PathElementPosition.x =
                    PathDistance * _tileWidth;
                bgPlatformPathMovement.PathElements[n].PathElementPosition.y = 0;
                sizePath.x = (PathDistance + Width) * _tileWidth + _pathLeftOffsetHorizontal +
                             _pathRightOffsetHorizontal;
                sizePath.y = _pathHeightHorizontal;
                Vector2 cogPosXHorizontal = Cog.transform.localPosition;
                cogPosXHorizontal.x =  0.34f;
                Cog.transform.localPosition = cogPosXHorizontal;
                Vector2 cog2PosXHorizontal = Cog2.transform.localPosition;
                // The first cog sits at a fixed x of 0.34, and the second at (Width+1)×0.32, which
                // is 0.96 for Width 2.
                cog2PosXHorizontal.x =  (Width + 1) * _tileWidth;
                Cog2.transform.localPosition = cog2PosXHorizontal;
                
            }
            else
            {
                bgPlatformPathMovement.PathElements[n].PathElementPosition.x = 0;
                // Vertical paths go downward: PathDistance 3 puts the far point at y = −0.96,
                // using the tile width, which equals the tile height.
                bgPlatformPathMovement.PathElements[n].PathElementPosition.y =
                    -PathDistance * _tileWidth;
                sizePath.x = _pathWidthVertical;
                // Example: PathDistance 3 gives a track (3−1)×0.32 + 0.24 + 0.26 = 1.14 tall and
                // 0.12 wide.
                sizePath.y = (PathDistance - 1) * _tileHeight + _pathTopOffsetVertical + _pathBottomOffsetVertical;
                Vector2 path2PosXVertical = Path2.transform.localPosition;
                // The second track is placed at (Width+1)×0.32 − 0.26, which is 0.70 for Width 2,
                // and the second cog sits 0.02 further right.
                path2PosXVertical.x = (Width + 1) * _tileWidth - _colliderRightAddition;
                Path2.transform.localPosition = path2PosXVertical;
                Vector2 cogPosXVertical = Cog.transform.localPosition;
                cogPosXVertical.x =  0.34f;
                Cog.transform.localPosition = cogPosXVertical;
                Vector2 cog2PosXVertical = Cog2.transform.localPosition;
                cog2PosXVertical.x =  (Width + 1) * _tileWidth - _colliderRightAddition + _cogLeftOffsetVertical;
                Cog2.transform.localPosition = cog2PosXVertical;
                
            }

            // Path2, when it is set, gets the same size as Path.
            spriteRendererPath.size = sizePath;
            if (Path2 != null)
            {
                spriteRendererPath = Path2.GetComponent<SpriteRenderer>();
                spriteRendererPath.size = sizePath;
            }


        }
    }
}
