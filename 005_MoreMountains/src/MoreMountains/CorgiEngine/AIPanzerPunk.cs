/*
 * Controls a shooting AI: its animator triggers, halting movement in the idle, hide, unhide and
 * shoot states, launching projectiles, and sound effects. Awake caches components, and Start sets
 * a started flag and calls Reset, which goes to idle. The public state methods return early while
 * the brain is in its post-Everlight-collision wait. SetShootAttack only halts the AI and sets the
 * Attack trigger. ShootProjectile does the actual launch: it takes an object from BGSpawnSystem,
 * positions it and gives it a velocity whose sign follows the sprite's horizontal flip.
 * AIPanzerShooter overrides ShootProjectile to launch one projectile per entry of three parallel
 * arrays.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// This component handles the animation, movement, shooting and sounds of the AI.
    /// </summary>
    public class AIPanzerPunk : MonoBehaviour
    {
        /// <summary>
        /// Pooled prefab requested from BGSpawnSystem for each shot. The object returned must carry
        /// a Rigidbody2D and a ProjectileBallistic component.
        /// </summary>
        [Header("Projectile")]
        public GameObject ProjectilePrefab;
        /// <summary>
        /// Local-space offset from _spawnPos. It is rotated by the object's local rotation before
        /// it is added to the spawn position.
        /// </summary>
        public Vector3 SpawnOffset = Vector3.zero;
        /// <summary>
        /// Its world position is the base spawn point in ShootProjectile, so it must be assigned
        /// whenever that method runs.
        /// </summary>
        public Transform _spawnPos;
        /// <summary>
        /// Unsigned launch speed. ShootProjectile negates it when the sprite is flipped on X.
        /// </summary>
        public float _projectileSpeed;

        [Header("Sounds")]
        public string IdleSfxName;
        public string WalkSfxName;
        public string WalkStopSfxName;
        public string AttackSfxName;
        public string HideSfxName;
        public string UnhideSfxName;

        protected Animator _animator;
        protected AIBrain _brain;
        protected BGCharacter _character;
        protected BGCharacterHorizontalMovement _horMovement;
        protected bool _isMoving;
        /// <summary>
        /// Set in Start. Unity runs OnEnable before Start on first activation, so this keeps the
        /// first OnEnable and any early OnDisable from touching the animator.
        /// </summary>
        protected bool _wasStarted = false;
        /// <summary>
        /// Only its flipX flag is read, to pick the sign of the projectile speed.
        /// </summary>
        protected SpriteRenderer _spriteRenderer;

        /// <summary>
        /// On Awake(), grabs components
        /// </summary>
        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _brain = GetComponent<AIBrain>();
            _character = GetComponent<BGCharacter>();
            _horMovement = GetComponent<BGCharacterHorizontalMovement>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        protected void Start()
        {
            _wasStarted = true;
            Reset();
        }

        /// <summary>
        /// Plays the wait animation and stops the movement
        /// </summary>
        public void SetIdle()
        {
            // While the brain waits after an Everlight collision, the AI keeps the pose set by
            // SetAfterEverlightCollision.
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("Wait");
            
            // Zeroes horizontal input and restores the normal speed multiplier, so no motion
            // carries over from the previous state.
            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            // Idle sound
            if (IdleSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxName, gameObject);

            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        /// <summary>
        /// Called by AI action
        /// </summary>
        public void SetHide()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;
                
            Helpers.ResetParameters (_animator);
            // The hide state uses the animator trigger named "Defense", not "Hide". SetUnhide
            // later sets "Unhide".
            _animator.SetTrigger("Defense");

            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            // Hide sound
            if (HideSfxName != "")
                PersistentSingleton<SoundManager>.Instance.PlaySound(HideSfxName, gameObject);
            
            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        /// <summary>
        /// Called by the AI action
        /// </summary>
        public void SetUnhide()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;
            
            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("Unhide");

            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            // Unhide sound
            if (UnhideSfxName != "")
                PersistentSingleton<SoundManager>.Instance.PlaySound(UnhideSfxName, gameObject);

			// Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        /// <summary>
        /// Plays the walk animation and resets the movement
        /// </summary>
        public void SetPatrol()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;
                
            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("Walk");

            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            // walk sound
            if (WalkSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkSfxName, gameObject);
        }

        /// <summary>
        /// Stops the movement and plays the attack animation
        /// </summary>
        public void SetShootAttack()
        {
            // Halts the AI and sets the Attack trigger only. No projectile spawns here, and the
            // attack sound plays later in ShootProjectile, only if a projectile is actually
            // obtained.
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            Helpers.ResetParameters (_animator);
            _animator.SetTrigger("Attack");

            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }
        
        /// <summary>
        /// Protected and not called within this class. It goes to idle, then moves the brain to the
        /// "WaitAfterShootAttack" state. The early return also blocks that transition.
        /// </summary>
        protected void StartWaitAfterShootAttack()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;
                
            SetIdle();
            _brain.TransitionToState("WaitAfterShootAttack");
        }

        /// <summary>
        /// Shoots projectiles
        /// </summary>
        protected virtual void ShootProjectile()
        {
            // When this returns null, nothing is fired and neither sound plays.
            GameObject projectile = BGSpawnSystem.GetNextObject(ProjectilePrefab, false);
            if (projectile != null)
            {
                // Rotating the offset mirrors it with the body. For example, with a 180° Y
                // rotation, an offset of (0.5, 0.2, 0) becomes (-0.5, 0.2, 0).
                Vector3 offset = transform.localRotation * SpawnOffset;
                projectile.transform.position = _spawnPos.position + offset;
                projectile.transform.rotation = transform.rotation;

                // The object is activated and its body made Dynamic before velocity is applied, so
                // the physics step moves it.
                projectile.gameObject.SetActive(true);
                projectile.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                ProjectileBallistic p = projectile.GetComponent<ProjectileBallistic>();
                // The speed is signed by the sprite's flip. For example, a speed of 5 with flipX
                // true gives -5. With transform.right equal to (1,0,0), v is then (-5, 0).
                p.Velocity = _spriteRenderer.flipX ? -_projectileSpeed : _projectileSpeed; 
                p.Direction = transform.right; 
                // The Vector3 product is converted implicitly to Vector2, which drops the z
                // component.
                Vector2 v = transform.right * p.Velocity;
                p.SetVelocity(v);

                // attack sound
                if(AttackSfxName != "")
                    PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);

                // Stop Walking Sound and Loop Sound
                if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                    PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
            }
        }

        /// <summary>
        /// Same pattern as StartWaitAfterShootAttack, but the target is the brain state "Wait".
        /// </summary>
        protected void StartWait()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;
                
            SetIdle();
            _brain.TransitionToState("Wait");
        }

        /// <summary>
        /// Applies with no Everlight guard. It sets the Wait trigger, halts movement and plays the
        /// walk-stop sound. Zeroing TimeInThisState restarts the timer of the brain's current
        /// state.
        /// </summary>
        public void SetAfterEverlightCollision()
        {
            Helpers.ResetParameters (_animator);

            _animator.SetTrigger("Wait");

            _horMovement.SetHorizontalMove(0f);
            _horMovement.MovementSpeedMultiplier = 1f;
            _horMovement.ResetHorizontalSpeed();

            _brain.TimeInThisState = 0f;

            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        // OnFreeze action
        public void OnFreezeStart()
        {
            // Stop Walking Sound and Loop Sound
            if (WalkStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(WalkStopSfxName, gameObject);
        }

        // OnFreeze action
        public void OnFreezeEnd()
        {
            // The walk sound resumes only if the brain is in the "Patrol" state when the freeze
            // ends.
            if (_brain && _brain.CurrentState.StateName == "Patrol")
            {
                // walk sound
                if (WalkSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                    PersistentSingleton<SoundManager>.Instance.PlaySound(WalkSfxName, gameObject);
            }
        }

        /// <summary>
        /// Does nothing before Start. After that it returns the AI to idle through SetIdle, then
        /// stops all sounds on this object if a SoundManager exists.
        /// </summary>
        public void Reset()
        {
            if (_wasStarted)
            {
                SetIdle();

                if(PersistentSingleton<SoundManager>.Instance != null)
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
            }
        }

        /// <summary>
        /// On enable, initializes the animator's initial state
        /// </summary>
        protected void OnEnable()
        {
            // Each re-enable after the first start resets the AI to its idle pose.
            if (_wasStarted)
                SetIdle();
        }

        /// <summary>
        /// On disable, resets the AI and stops its sounds
        /// </summary>
        protected void OnDisable()
        {
            if (_wasStarted)
                Reset();
        }
    }

    /// <summary>
    /// Variant that shoots several projectiles at once, each with its own offset and rotation
    /// </summary>
    public class AIPanzerShooter : AIPanzerPunk
	{
        /// <summary>
        /// Parallel arrays indexed together. The offset and rotation arrays need at least as many
        /// entries as this one, or the loop throws IndexOutOfRangeException.
        /// </summary>
        public GameObject[] SpitProjectileObject;
        public Vector3[] SpitProjectileSpawnOffset; 
        public float[] SpitProjectileRotation;

        /// <summary>
        /// Replaces the single-shot launch with one pooled projectile per array entry. Entries
        /// whose pool returns null are skipped. Unlike the base method, this plays no sound.
        /// </summary>
        protected override void ShootProjectile()
        {
            for(var i = 0; i < SpitProjectileObject.Length; i++)
            {
                GameObject projectile = BGSpawnSystem.GetNextObject(SpitProjectileObject[i], false);
                if (projectile != null)
                {
                    // The offset is added to the AI's own position, not to _spawnPos, and it is
                    // not rotated. Only x and y are used. For example, a position of (2,1,0) with
                    // an offset of (0.3,-0.1,5) gives (2.3,0.9,0).
                    Vector3 pos = transform.position;
                    pos.x += (SpitProjectileSpawnOffset[i].x);
                    pos.y += (SpitProjectileSpawnOffset[i].y);
                    projectile.transform.position = pos;

                    // Keeps the projectile's current x and y Euler angles and replaces z with this
                    // entry's angle in degrees.
                    Vector3 euler = projectile.transform.eulerAngles;
                    euler.z = SpitProjectileRotation[i];
                    projectile.transform.rotation = Quaternion.Euler(euler);

                    projectile.gameObject.SetActive(true);
                    projectile.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                    ProjectileBallistic p = projectile.GetComponent<ProjectileBallistic>();
                    p.DirectionAngle = SpitProjectileRotation[i];
                    // The direction is transform.right, negated when the character faces left.
                    p.SetDirection(transform.right * (_character.IsFacingRight ? 1 : -1), transform.rotation, _character.IsFacingRight, Projectile.ThrowDirection.Normal, 0f);
                }
            }
        }
    }
}
