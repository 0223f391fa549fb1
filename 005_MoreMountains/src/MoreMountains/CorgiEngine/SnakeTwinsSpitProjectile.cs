/*
 * Resets a spit projectile so it is visible and collidable each time it is enabled. Awake caches
 * the components and turns the animator on. OnEnable, which runs after Awake, re-enables the
 * collider and sprite and stops any animator playback.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine{
    public class SnakeTwinsSpitProjectile : MonoBehaviour
    {
        public string DestroySfxName;
        
        protected Rigidbody2D _rigidBody2D;
        protected Animator _animator;
        protected SpriteRenderer _spriteRenderer;
        protected Collider2D _collider;

        void Awake()
        {
            _rigidBody2D = GetComponent<Rigidbody2D>();
            _animator = GetComponent<Animator>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _collider = GetComponent<Collider2D>();
            
            if (_animator)
            {
                _animator.enabled = true;
            }
        }

        void OnEnable()
        {
            InitDrop();
        }

        protected void InitDrop()
        {
            // These are restored here rather than in Awake so that every activation, not just the
            // first, brings them back.
            _collider.enabled = true;
            _spriteRenderer.enabled = true;
            if (_animator)
            {
                _animator.StopPlayback();
            }
        }
    }
}
