/*
 * Controls a ground enemy that idles, crawls or fires a projectile at the first player, with its
 * AI brain's node tree calling each state method. Each state resets the animator parameters and
 * fires one trigger; idle and attack also stop horizontal movement. The idle and crawl states
 * start a looped sound whose id is kept in _loopSfxId, passed back on the next PlayLoopedSound
 * call, and stopped by Reset. The attack takes a projectile from the pool, aims it at the player
 * and mirrors the angle when the enemy faces left. Crawling disables the box collider so the
 * player can pass through, and idle enables it again.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using DG.Tweening;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class AIShadowEyeShooter : MonoBehaviour
	{
        [Header("Projectile")]
        public GameObject ProjectilePrefab;
        /// <summary>
        /// Rotated by the enemy's local rotation before being added to _spawnPos.
        /// </summary>
        public Vector3 SpawnOffset = Vector3.zero;
        public Transform _spawnPos;
        public float _projectileSpeed;

        [Header("Sounds")]
        public string AttackSfxName;
		public string IdleSfxName;
        public string FollowSfxName;


        // Component
        protected Animator _animator;
        protected AIBrain _brain;
        protected BGCharacterHorizontalMovement _horMovement;
        protected BoxCollider2D _collider;

        protected bool _isMoving;
        /// <summary>
        /// Id of the current looped sound; Reset stops it and sets it to 0.
        /// </summary>
        protected uint _loopSfxId;
        /// <summary>
        /// Set in Start; keeps the first OnEnable, which Unity runs before Start, from calling
        /// SetIdle early.
        /// </summary>
        protected bool _wasStarted = false;
        protected BGCharacter _character;


		
		#region SETUP
		protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _brain = GetComponent<AIBrain>();
            _horMovement = GetComponent<BGCharacterHorizontalMovement>();
			_collider = GetComponent<BoxCollider2D>();
			_character = GetComponent<BGCharacter>();
		}		

        protected void Start()
        {
            _wasStarted = true;
            Reset();
        }
		#endregion SETUP

		#region CALL BACKS

		#region NODE TREE CALL BACK
		// call from node tree
		public void SetIdle()
		{    
			// Re-enables the collider that SetCrawlAway turns off.
			_collider.enabled = true;

			Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            _horMovement.SetHorizontalMove(0); // there can be inertia and we don't want that
            _horMovement.ResetHorizontalSpeed(); // there can be inertia and we don't want that

            if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                _loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(IdleSfxName, _loopSfxId, this.gameObject);
            }
        }
        
		public void SetCrawlAway()
		{
            _collider.enabled = false; // means we are attacking towards you so we can pass through

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");

            if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
            {
                _loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(IdleSfxName, _loopSfxId, this.gameObject);
            }
        }
        
		public void SetAttack()
		{
            // Stops movement and restores the normal speed multiplier before the shot is fired.
            _horMovement.SetHorizontalMove(0);
            _horMovement.MovementSpeedMultiplier = 1.0f;
            _horMovement.ResetHorizontalSpeed();

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Attack");

			SpawnProjectile();
        }

        private void SpawnProjectile()
		{
            // Pooled projectile taken inactive; if none is returned, no shot is fired.
            GameObject spawnedBullet = BGSpawnSystem.GetNextObject(ProjectilePrefab, false);
            if (spawnedBullet)
            {
                Vector3 offset = transform.localRotation * SpawnOffset; // orients the offset according to the character orientation						                
                spawnedBullet.transform.position = _spawnPos.position + offset;
                spawnedBullet.transform.rotation = transform.rotation;
                spawnedBullet.gameObject.SetActive(true);
                // Switched to a dynamic body so the projectile is moved by physics after
                // activation.
                spawnedBullet.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

                ProjectileBallistic bullet = spawnedBullet.GetComponent<ProjectileBallistic>();
                // Unit vector along the enemy's right axis, negated when it faces left.
                Vector3 facingDirection = transform.right * (_character.IsFacingRight ? 1 : -1);
                
                //offset shot
                spawnedBullet.transform.LookAt(LevelManager.Instance.Players[0].gameObject.transform.position, transform.right); // we do this so that we can force a specific vector to flip horizontally while direction remain coherent
                // The Z angle runs from 0 to 360: facing right, a player directly right of the
                // bullet gives 0, up-right at 45 degrees gives 45, and down-right at 45 degrees
                // gives 315 rather than -45.
                float angle = Quaternion.FromToRotation(_character.IsFacingRight ? Vector3.right : Vector3.left, LevelManager.Instance.Players[0].gameObject.transform.position - spawnedBullet.transform.position).eulerAngles.z;
                // Flips the sign so a left-facing shot mirrors the right-facing angle.
                if (!_character.IsFacingRight) { angle = -angle; }

                bullet.DirectionAngle = angle; // --> here is the place where we can adjust!!

                bullet.SetDirection(facingDirection, transform.rotation, _character.IsFacingRight, Projectile.ThrowDirection.Normal);
                // Example: angle 0 gives a Z rotation of -180 and angle 45 gives -135.
                spawnedBullet.transform.localRotation = Quaternion.Euler(0, 0, -(180 - angle));                
            }
        }

		#endregion NODE TREE CALL BACK
		#endregion CALL BACKS

		// Reset is help on spawn
		// this is called when death and always when object is spawn
		public void Reset()
        {
            if (_wasStarted)
            {
                // SetIdle starts the idle loop, and the lines after it stop that loop and clear
                // the id.
                SetIdle();
				if (PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.StopLoopedSound(_loopSfxId);
					_loopSfxId = 0;
				}
			}
        }

        protected void OnEnable()
        {
            if (_wasStarted)
            {
                // A re-enabled, already started object goes back to idle with its collider on.
                SetIdle();
            }
        }
        
        protected void OnDisable()
        {
            if (_wasStarted)
            {
                // Disabling stops the looped sound, so a pooled object does not keep playing while
                // inactive.
                Reset();
            }
        }
    }
}
