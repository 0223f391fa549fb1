/*
 * Positions a shadow's face and picks its sprite so it follows the body's rotation and movement
 * direction. Each frame the body's position is compared with the one stored at its last move. The
 * Z angle chooses an up, side or down quadrant, which sets the sprite and an animator trigger. The
 * offset is interpolated between that quadrant's start and end values by how far the angle lies
 * into it, and the result is written to the FollowObject's PositionOffset.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class ShadowFace : MonoBehaviour
    {
        public GameObject ShadowBody;

        public Sprite ShadowFaceSide;
        public Vector2 SideOffsetStart;
        public Vector2 SideOffsetEnd;

        public Sprite ShadowFaceUp;
        public Vector2 UpOffsetStart;
        public Vector2 UpOffsetEnd;

        public Sprite ShadowFaceDown;
        public Vector2 DownOffsetStart;
        public Vector2 DownOffsetEnd;

        protected Transform _shadowBodyTransform;
        protected Transform _shadowFaceTransform;

        protected FollowObject _followObject;
        protected SpriteRenderer _spriteRenderer;

        /// <summary>
        /// Body position when the face was last updated; Update does nothing while the body stays
        /// there.
        /// </summary>
        protected Vector3 _prevPos;

        protected Animator _animator;
        // Start is called before the first frame update
        protected void Start()
        {
            _shadowBodyTransform = ShadowBody.transform;
            _shadowFaceTransform = this.gameObject.transform;
            _prevPos = _shadowBodyTransform.position;
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _followObject = GetComponent<FollowObject>();
            _animator = GetComponent<Animator>();
        }

        // Update is called once per frame
        protected void Update()
        {
            bool forwardX = true;
            bool forwardY = true;

            // Moving toward lower x or y marks that axis as backward; forward axes swap the start
            // and end components in each branch below.
            if (_prevPos.x > _shadowBodyTransform.position.x) {
                forwardX = false;
            }
            if (_prevPos.y > _shadowBodyTransform.position.y) {
                forwardY = false;
            }

            if (_prevPos != _shadowBodyTransform.position) {
                float angle = _shadowBodyTransform.localRotation.eulerAngles.z;
                var faceSprite = ShadowFaceSide;
                var offset = SideOffsetStart;
                var offsetStart = SideOffsetStart; //Start value at 0deg
                var offsetEnd = SideOffsetEnd; //Start value at 0deg
                float scaleX = angle;
                float flip = 1f;
                // Moving left mirrors the side sprite and negates the x offset; the up and down
                // branches set flip back to 1.
                if (!forwardX) {
                    flip = -1f;
                }

                // Angles of exactly 45, 135, 225 or 315 fall through to the final branch.
                if (angle  > 45f && angle < 135f) {
                    //is up
                    _animator.SetTrigger("Up");
                    faceSprite = ShadowFaceUp;
                    offsetStart = UpOffsetStart;
                    offsetEnd = UpOffsetEnd;
                    if (forwardX) {
                        offsetStart.x = UpOffsetEnd.x;
                        offsetEnd.x = UpOffsetStart.x;
                    }
                    if (forwardY) {
                        offsetStart.y = UpOffsetEnd.y;
                        offsetEnd.y = UpOffsetStart.y;
                    }

                    flip = 1f;
                    scaleX = angle - 45f;
                } else if (angle > 135f && angle < 225) {
                    //is side
                    _animator.SetTrigger("Side");
                    faceSprite = ShadowFaceSide;
                    offsetStart = SideOffsetStart;
                    offsetEnd = SideOffsetEnd;
                    if (forwardX) {
                        offsetStart.x = SideOffsetEnd.x;
                        offsetEnd.x = SideOffsetStart.x;
                    }
                    if (forwardY) {
                        offsetStart.y = SideOffsetEnd.y;
                        offsetEnd.y = SideOffsetStart.y;
                    }
                    scaleX = angle - 135f;
                } else if (angle > 225f && angle < 315f) {
                    //is down
                    _animator.SetTrigger("Down");
                    faceSprite = ShadowFaceDown;
                    offsetStart = DownOffsetStart;
                    offsetEnd = DownOffsetEnd;
                    if (forwardX) {
                        offsetStart.x = DownOffsetEnd.x;
                        offsetEnd.x = DownOffsetStart.x;
                    }
                    if (forwardY) {
                        offsetStart.y = DownOffsetEnd.y;
                        offsetEnd.y = DownOffsetStart.y;
                    }

                    flip = 1f;
                    scaleX = angle - 225f;
                } else {
                    offsetStart = SideOffsetStart;
                    offsetEnd = SideOffsetEnd;
                    if (forwardX) {
                        offsetStart.x = SideOffsetEnd.x;
                        offsetEnd.x = SideOffsetStart.x;
                    }
                    if (forwardY) {
                        offsetStart.y = SideOffsetEnd.y;
                        offsetEnd.y = SideOffsetStart.y;
                    }
                    scaleX = angle > 45f ? angle + 315f : angle;
                }
                
                // Each quadrant spans 90 degrees, so scaleX / 90 is the position within it. At 90
                // degrees in the up quadrant scaleX is 45, and the offset sits halfway between
                // start and end.
                offset.x = Mathf.Lerp(offsetStart.x * flip, offsetEnd.x * flip, scaleX / 90f);
                offset.y = Mathf.Lerp(offsetStart.y, offsetEnd.y, scaleX / 90f);

                _spriteRenderer.sprite = faceSprite;
                _spriteRenderer.flipX = flip < 0f;

                _followObject.PositionOffset = offset;

                _prevPos = _shadowBodyTransform.position;
            }
        }
    }
}
