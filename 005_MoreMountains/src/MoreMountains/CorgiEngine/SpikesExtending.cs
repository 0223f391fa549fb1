/*
 * Spikes that alternate between retracted and extended on timers, driven by a two-state machine
 * and an animator. Start begins in Off with WaitForShow on the timer. Update counts the timer down
 * unless time is frozen, and once it goes negative it calls Show or Hide; each of these sets its
 * trigger, reloads the timer and switches state. The animation calls EnableCollidersCheck when
 * fully extended, and OnValidate resizes the sprite and colliders to Width tiles in the editor.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine{
    /// <summary>
    /// An extension of the Spikes class to make them hide, and repop from time to time
    /// </summary>
    public class SpikesExtending : Spikes{
        public enum SpikeStates { Off, On}

        public MMStateMachine<SpikeStates> SpikeState;

        public bool AutomaticShow = true;
        public bool AutomaticHide = true;
        public float WaitForShow = 1.0f;
        public float WaitForHide = 1.0f;

        public bool IsOnCeiling;
        public int Width = 1;
        public float ColliderDamageOffsetY = 0.32f;

        [Header("Sounds")]
        public string ExtendSfxName;
        public string HideSfxName;

        private const float _tileHeight = 0.32f;
        private const float _colliderWidth = 0.32f;
        private const float _colliderWidthEnding = 0f;
        private const float _colliderOffset = 0f;

        private Vector2 colliderOffsetDamage;

        protected Animator _animator;

        protected float _timer = 0f;

        public override void Start() {
            base.Start();
            
            colliderOffsetDamage = DamageZone.GetComponent<BoxCollider2D>().offset;

            _animator = GetComponent<Animator>();
            // Clears both triggers so the animator starts with neither Show nor Hide pending.
            _animator.ResetTrigger("Show");
            _animator.ResetTrigger("Hide");

            SpikeState = new MMStateMachine<SpikeStates>(gameObject, false);
            
            SpikeState.ChangeState(SpikeStates.Off);
            _timer = WaitForShow;
        }

        protected void OnValidate() {
            this.SetSizes();
        }

        public virtual void Update() {
            if (Application.isPlaying) {
                if (BGLevelManager.Instance.IsTimeFreezeActivated) {
                    return;
                }

                // The timer only counts down while it is not negative. If the matching Automatic
                // flag is off, the timer stays negative and nothing happens until Show or Hide is
                // called from elsewhere.
                if (_timer < 0) {
                    if (AutomaticShow && SpikeState.CurrentState == SpikeStates.Off) {
                        Show();
                    } else if (AutomaticHide && SpikeState.CurrentState == SpikeStates.On) {
                        Hide();
                    }
                } else {
                    _timer -= Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// Shows the spikes, extending them
        /// </summary>
        public void Show() {
            // Resetting the opposite trigger first keeps a pending Hide from firing right after
            // Show.
            _animator.ResetTrigger("Hide");
            _animator.SetTrigger("Show");
            _timer = WaitForHide;
            SpikeState.ChangeState(SpikeStates.On);
        }

        /// <summary>
        /// Hides the spikes until the next time Show is called
        /// </summary>
        public void Hide() {
            _animator.ResetTrigger("Show");
            _animator.SetTrigger("Hide");
            // Hide leaves the colliders as they are and plays its sound at once, unlike the extend
            // sound, which waits for the animation event.
            _timer = WaitForShow;
            SpikeState.ChangeState(SpikeStates.Off);
            SoundManager.Instance.PlaySound(HideSfxName, this.gameObject);
        }

        /// <summary>
        /// Enables the collider of the spikes.
        /// A trigger method that is called by the spike's animation, once they're fully deployed.
        /// </summary>
        public void EnableCollidersCheck() {
            _physicsZoneCollider.enabled = true;
            _damageZoneCollider.enabled = true;
            SoundManager.Instance.PlaySound(ExtendSfxName, this.gameObject);
        }

        /// <summary>
        /// Sets the appropriate sizes and colliders depending on the width, for obstacle and damage
        /// </summary>
        private void SetSizes() {
            SpriteRenderer spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
            Vector2 newSprite = spriteRenderer.size;
            BoxCollider2D boxCollider2D = this.gameObject.GetComponent<BoxCollider2D>();
            Vector2 size = boxCollider2D.size;
            Vector2 offset = boxCollider2D.offset;
            
            // With Width 3, the collider is 0.96 wide with an x offset of 0.48, so it starts at
            // the pivot and extends right; _colliderOffset is 0 and changes nothing.
            size.x = Width * _tileHeight - _colliderOffset;
            offset.x = Width * _tileHeight * 0.5f - _colliderOffset;

            if (IsOnCeiling) {
                spriteRenderer.flipY = true;
                // The collider keeps its existing height; shifting it by half that height places
                // it below the pivot on a ceiling and above it on the floor.
                offset.y = -0.5f * size.y;
            } else {
                spriteRenderer.flipY = false;
                offset.y = 0.5f * size.y;
            }

            newSprite.x = Width * _tileHeight;

            spriteRenderer.size = newSprite;
            boxCollider2D.size = size;
            boxCollider2D.offset = offset;

            BoxCollider2D boxColliderDamage = 
                this.DamageZone.GetComponent<BoxCollider2D>();
            Vector2 sizeDamage = size;
            // The damage zone has the obstacle's width but is only 0.02 thick, placed
            // ColliderDamageOffsetY above the pivot, or below it on a ceiling.
            sizeDamage.y = 0.02f;
            boxColliderDamage.size = sizeDamage;

            Vector2 offsetDamage = offset;
            offsetDamage.y = ColliderDamageOffsetY;

            if (IsOnCeiling) {
                offsetDamage.y = -ColliderDamageOffsetY;
            }

            boxColliderDamage.offset = offsetDamage;
        }
    }
}
