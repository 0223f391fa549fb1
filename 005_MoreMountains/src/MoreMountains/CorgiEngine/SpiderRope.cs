/*
 * Sizes a spider's rope sprite and collider to reach from this object down to the spider. In the
 * editor outside play mode, it also snaps the spider to the rope top and places the end points of
 * its down and up spline paths from tile counts. Both paths share the same two positions in
 * opposite order. A gizmo shows the configured rope length.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    [ExecuteInEditMode]
    public class SpiderRope : MonoBehaviour
    {
        public GameObject Spider;

        public int PathDistance = 1;
        public int PathDistanceStart = 0;

        public float MinDistanceFromTop = 0.1f;

        public const float PathStartOffset = -0.05f;
        public const float RopeOffset = 0.2f;
        public const float PathOffset = -0.38f;

        private const float _spiderHeight = 0.4f;
        private const float _tileHeight = 0.32f;

        private SpriteRenderer _spriteRenderer;
        private Vector2 _spriteSize;
        private BoxCollider2D _boxCollider2D;

        private void Start() {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _spriteSize = _spriteRenderer.size;
            _boxCollider2D = GetComponent<BoxCollider2D>();
        }

        private void Update() {
            if (Application.isEditor && !Application.isPlaying) {
                Spider.transform.localPosition = Vector3.zero;
                if (Spider.GetComponent<AISpider>().SplinePathDown) {
                    var newPos = Vector3.zero;
                    // The path start y is -0.05 minus 0.32 per PathDistanceStart tile; with
                    // PathDistanceStart 2, that is -0.69.
                    newPos.y = PathStartOffset - PathDistanceStart * _tileHeight;

                    Spider.GetComponent<AISpider>().SplinePathDown.transform.GetChild(0)
                        .gameObject.transform.localPosition = newPos;
                    Spider.GetComponent<AISpider>().SplinePathUp.transform.GetChild(1)
                        .gameObject.transform.localPosition = newPos;

                
                    // With PathDistance 3, the path end sits at -0.96 + 0.38 = -0.58.
                    newPos.y = -PathDistance * _tileHeight - PathOffset;

                    Spider.GetComponent<AISpider>().SplinePathDown.transform.GetChild(1)
                        .gameObject.transform.localPosition = newPos;
                    Spider.GetComponent<AISpider>().SplinePathUp.transform.GetChild(0)
                        .gameObject.transform.localPosition = newPos;
                }
            }
            

            // A spider at local y -1 gives a sprite height of 1.2, a collider height of 1.1 and a
            // collider offset y of -0.1 - 0.6 = -0.7.
            _spriteSize.y = -Spider.transform.localPosition.y + RopeOffset;

            _spriteRenderer.size = _spriteSize;
            _boxCollider2D.size = _spriteSize + new Vector2(0f, -MinDistanceFromTop); ;
            _boxCollider2D.offset = 
                new Vector2(0f, -MinDistanceFromTop - _spriteSize.y / 2f);
        }

        protected void OnDrawGizmos() {
            Gizmos.color = Color.white;
            Vector3 center = this.gameObject.transform.position;
            // The gizmo height is 0.32 per PathDistance tile plus RopeOffset, and the center is
            // moved down by half of it so the rectangle hangs below this object.
            Vector3 size = new Vector3(0.04f, PathDistance * _tileHeight + RopeOffset, 0f);
            center.y -= size.y * 0.5f;

            MMDebug.DrawRectangle(center, Color.green, size );
        }
    }
}
