using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A specific derivative of PathedProjectile for BG games with optional input variable to flip initially,
    /// a looped moving sound and an initial invulnerability window.
    /// </summary>
    public class BGPathedProjectile : PathedProjectile
    {
        [Space(10)]
        // an input variable to determine if the projectiles are initially born facing the right direction or not
        public bool ProjectileIsFacingRight = true;
        [Header("Sounds")]
        // the sound to play when is displayed
        public string MovingSfxName;

        protected bool _facingRightInitially;
        protected bool _initialFlipX;
        protected Vector3 _initialLocalScale;
        protected SpriteRenderer _spriteRenderer;
        protected uint _loopSfxId = 0;
        #region INITIALIZATION
        public override void Initialize(Transform destination, float speed)
        {
            // The object is activated before base setup runs.
            gameObject.SetActive(true);
            _spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
            base.Initialize(destination, speed);
            // The initial facing, flip and scale are recorded before any flip is made.
            _facingRightInitially = ProjectileIsFacingRight;
            if (_spriteRenderer != null)
            {
                _initialFlipX = _spriteRenderer.flipX;
            }
            _initialLocalScale = transform.localScale;
            Vector2 difference = _destination.position - transform.position;
            // Flips when the target lies opposite the drawn facing. Example: facing right with the
            // target at dx = -3 flips. At dx = 0 nothing flips.
            if (((difference.x > 0f) && (!ProjectileIsFacingRight)) || (difference.x < 0f && ProjectileIsFacingRight))
            {
                Flip();
            }

            // sfx
            if (MovingSfxName != "")
            {
                _loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(MovingSfxName, _loopSfxId, this.gameObject);
            }

            // Damage stays off for InitialInvulnerabilityDuration seconds. Invoke finds
            // EnableDamagable by its name, so renaming it stops damage from coming back.
            if (InitialInvulnerabilityDuration > 0f)
            {
                if (_health)
                {
                    _health.DamageDisabled();
                }
                Invoke("EnableDamagable", InitialInvulnerabilityDuration);
            }
        }
        protected void EnableDamagable()
        {
            if (_health)
            {
                _health.DamageEnabled();
            }
        }
        protected void Flip()
        {
            if (_spriteRenderer != null)
            {
                // Toggles the flip, so two calls cancel each other.
                _spriteRenderer.flipX = !_spriteRenderer.flipX;
            }
        }

        /// <summary>
        /// Movement is handled in FixedUpdate instead
        /// </summary>
        protected override void Update()
        {
            return;
        }

        protected void FixedUpdate()
        {
            // While the time freeze is active the projectile does not move. Without a level
            // manager it always moves.
            if (Singleton<BGLevelManager>.Instance != null &&
                Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
                return;

            // we move our projectile towards its destination
            transform.position = Vector3.MoveTowards(transform.position, _destination.position, Time.deltaTime * _speed);
        }

        protected void OnDisable()
        {
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                // The id goes back to 0 so the next Initialize starts a new loop.
                PersistentSingleton<SoundManager>.Instance.StopLoopedSound(_loopSfxId);
                _loopSfxId = 0;
            }
        }
        #endregion
    }
}
