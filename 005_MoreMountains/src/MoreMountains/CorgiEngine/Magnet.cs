/*
 * Makes this sprite trail a target with damped motion and mirror its horizontal flip. The target
 * is Target if set, otherwise the LevelManager's first player. Both this object and the target
 * need a SpriteRenderer.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class Magnet : MonoBehaviour
    {
        #region Variables

        public float SmoothTime = 0.05f;
        public float MaxSpeed = 20f;
        public Transform Target;
        public Vector2 Offset;

        protected SpriteRenderer _spriteRenderer;
        protected SpriteRenderer _spriteRendererPlayer;
        protected Transform _transform;

        #endregion

        protected void Start()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();

            if (Target == null)
            {
                _transform = Singleton<LevelManager>.Instance.Players[0].gameObject.transform;
            }
            else
            {
                _transform = Target;
            }

            _spriteRendererPlayer = _transform.gameObject.GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Current velocity that SmoothDamp reads and updates each frame, so the easing carries
        /// over between frames.
        /// </summary>
        private Vector2 _velocity = Vector2.zero;
 
        void Update()
        {
            _spriteRenderer.flipX = _spriteRendererPlayer.flipX;

            Vector2 positionTarget = _transform.position;
            positionTarget.y += Offset.y;

            // The X offset changes side with the target's flip. With target x 10 and Offset.x 1.5,
            // the goal is 11.5 when flipped and 8.5 otherwise.
            if (_spriteRendererPlayer.flipX)
            {
                positionTarget.x += Offset.x;
            }
            else
            {
                positionTarget.x -= Offset.x;
            }

            // SmoothTime sets how quickly the gap closes, and MaxSpeed caps the speed.
            transform.position = Vector2.SmoothDamp(transform.position, positionTarget, ref _velocity, SmoothTime, MaxSpeed, Time.deltaTime);
        }
    }
}
