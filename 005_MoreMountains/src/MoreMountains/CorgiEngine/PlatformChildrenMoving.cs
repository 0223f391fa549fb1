/*
 * Derives the whole layout of a moving platform from a few inspector values: the platform and
 * lights sprite widths, the BoxCollider2D, the one-way collider position, the path sprites and the
 * two waypoints of the sibling BGPlatformPathMovement. OnValidate reruns SetSizes whenever a value
 * changes in the editor, so the geometry follows Width, PathDistance, IsHorizontal and
 * RevertDirection, and manual edits to those components are overwritten.
 */
using UnityEngine;
namespace MoreMountains.CorgiEngine
{
    public class PlatformChildrenMoving : MonoBehaviour
    {
        /// <summary>
        /// When true the moving waypoint is offset along +x; when false it is offset along -y and
        /// Path2 is also repositioned.
        /// </summary>
        public bool IsHorizontal = true;
        public int Width = 1;

        [Range(1,80)]
        public int PathDistance = 1;
        /// <summary>
        /// Chooses which path element receives the offset: element 0 when true, element 1
        /// otherwise, while the other stays at the origin.
        /// </summary>
        public bool RevertDirection;
        
        public GameObject OneWayCollider;
        public GameObject Path;
        /// <summary>
        /// Resized to match Path whenever it is assigned, but moved only in vertical mode.
        /// </summary>
        public GameObject Path2;
        public GameObject Lights;

        [Space(10)]
        [Header("Numbers :)")]
        public float _centerWidth = 0.32f;
        public float _tileWidth = 0.32f;
        public float _tileHeight = 0.32f;
        public float _rightOffset = 0.38f;
        public float _leftOffset = 0f;
        public float _pathHeightHorizontal = 0.08f;
        public float _pathWidthVertical = 0.12f;
        public float _pathLeftOffsetHorizontal = 0.12f;
        public float _pathRightOffsetHorizontal = 0.10f;
        public float _pathTopOffsetVertical = 0.24f;
        public float _pathBottomOffsetVertical = 0.26f;
        public float _path2RightOffsetVertical = 0.26f;
        public float _colliderAddition = 0.26f;
        public float _colliderLeftAddition = 0.26f;
        public float _movementPathTopAddition = 0.26f;
        
        
        protected void OnValidate()
        {
            SetSizes();
        }

        private void SetSizes()
        {
            // platform sprite //
            SpriteRenderer platformSprite = gameObject.GetComponent<SpriteRenderer>();
            Vector2 spriteSize = platformSprite.size;
            // With Width 3 and the defaults the sprite is 3 * 0.32 + 0 + 0.38 = 1.34 wide, while
            // the lights below get only the tile part, 0.96.
            spriteSize.x = Width * _centerWidth + _leftOffset + _rightOffset;
            platformSprite.size = spriteSize;
            
            // lights //
            SpriteRenderer lightsSprite = Lights.GetComponent<SpriteRenderer>();
            Vector2 lightsSize = lightsSprite.size;
            lightsSize.x = Width * _centerWidth;
            lightsSprite.size = lightsSize;

            // collider //
            BoxCollider2D platformCollider = gameObject.GetComponent<BoxCollider2D>();
            platformCollider.size = new Vector2(Width * _centerWidth + _colliderAddition, 
                0.32f);
            // The offset is half the collider width plus two margins, so the collider's left edge
            // sits at _pathLeftOffsetHorizontal + _colliderLeftAddition; with Width 3 the size is
            // 1.22 and the offset x is 0.99.
            platformCollider.offset = new Vector2(platformCollider.size.x * 0.5f + _pathLeftOffsetHorizontal + _colliderLeftAddition, -0.8f);
            
            // moving path //
            BGPlatformPathMovement pathScript = gameObject.GetComponent<BGPlatformPathMovement>();
            SpriteRenderer pathSprite = Path.GetComponent<SpriteRenderer>();
            Vector2 pathSize = pathSprite.size;

            Vector3 oneWayColliderPosition = OneWayCollider.transform.localPosition;
            // The one-way collider shifts right by one tile for each tile of width beyond the
            // first.
            oneWayColliderPosition.x = 1.06f + (Width - 1) * _tileWidth;
            OneWayCollider.transform.localPosition = oneWayColliderPosition;
            
            // set path positions (0 - 1)
            pathScript.PathElements[0].PathElementPosition.x = 0;
            pathScript.PathElements[0].PathElementPosition.y = 0;
            pathScript.PathElements[1].PathElementPosition.x = 0;
            pathScript.PathElements[1].PathElementPosition.y = 0;
            
            int pathToSet = 1;
            if (RevertDirection)
            {
                pathToSet = 0;
            }
            
            if (IsHorizontal)
            {
                pathScript.PathElements[pathToSet].PathElementPosition.x = PathDistance * _tileWidth;
                pathScript.PathElements[pathToSet].PathElementPosition.y = 0;
                
                // The path spans the travel distance plus the platform width; PathDistance 5 and
                // Width 3 give 8 * 0.32 + 0.12 + 0.10 = 2.78.
                pathSize.x = (PathDistance + Width) * _tileWidth +
                             _pathLeftOffsetHorizontal + _pathRightOffsetHorizontal;
                pathSize.y = _pathHeightHorizontal;
            }
            else
            {
                pathScript.PathElements[pathToSet].PathElementPosition.x = 0;
                // Negative y, so vertical platforms travel downward from their start.
                pathScript.PathElements[pathToSet].PathElementPosition.y = -PathDistance * _tileHeight;

                pathSize.x = _pathWidthVertical;
                // PathDistance 1 gives a height of just the two end offsets, 0.24 + 0.26 = 0.5.
                pathSize.y = (PathDistance - 1) * _tileHeight + _pathTopOffsetVertical +
                             _pathBottomOffsetVertical;

                Vector2 path2Position = Path2.transform.localPosition;
                path2Position.x = spriteSize.x - _path2RightOffsetVertical;
                Path2.transform.localPosition = path2Position;
            }
            
            pathSprite.size = pathSize;

            if (Path2 != null)
            {
                SpriteRenderer path2Sprite = Path2.GetComponent<SpriteRenderer>(); ;
                path2Sprite.size = pathSize;
            }
            

        }
    }
}
