using UnityEngine;
using MoreMountains.Tools;
using System;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This component handles the ballistic behavior of projectiles
	/// </summary>
	[AddComponentMenu("Corgi Engine/Weapons/ProjectileBallistic")]
	public class ProjectileBallistic : Projectile
	{
        [Space(20)]
        [Header("BG Projectile Ballistic")]
        [Space(10)]
        public float DirectionAngle = 45f;
        public float Velocity = 2.5f;
        public bool DoFlipHorizontally = true;


        /// the amount of angles the object's direction will be randomly offset by
        public float RandomAngleOffset;
        /// the amount of speed the object will be randomly offset by
        public float RandomVelocityOffset;
        /// <summary>
        /// When true, launch force goes through BGCorgiController.AddForce. Otherwise it replaces
        /// the Rigidbody2D velocity.
        /// </summary>
        public bool IsUsingCorgiController;
        public bool DoFlipVertically;
				/// <summary>
				/// The Up and Down pairs replace both the angle and the velocity for those throw
				/// directions.
				/// </summary>
				public float DirectionAngleUp = 75f;

				public float VelocityUp = 2.5f;

				public float DirectionAngleDown = 15f;

				public float VelocityDown = 2.5f;
        
        protected WeaponAim _weaponAim;
        protected Rigidbody2D _rigidbody2D;
        protected BGCorgiController _controller;

        /// <summary>
        /// On Awake, we get our components
        /// </summary>
        protected override void Awake()
        {
            
            base.Awake();
            _rigidbody2D = GetComponent<Rigidbody2D>();
            _controller = GetComponent<BGCorgiController>();
        }
        protected override void Update()
        {
            // Freezing also pauses the lifetime timer, so frozen projectiles don't expire.
            if(Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
            {
                return;
            }
            if (IsRotateByDirection && _rigidbody2D)
            {
                Vector3 currentSpeed = _rigidbody2D.velocity;
                // A velocity of (1, 1) gives a 45° rotation, and (-1, 1) gives 135°.
                float angleZ = Mathf.Atan2(currentSpeed.y, currentSpeed.x) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.AngleAxis(angleZ, Vector3.forward);
            }
            _timer += Time.deltaTime;
            // A LifeTime of 0 or less turns off expiry by time.
            if ((_timer > LifeTime) && ((LifeTime > 0)))
            {
                Destroy();
            }
        }
        public void SetVelocity(Vector2 force)
        {
            if (IsUsingCorgiController)
            {
                _controller.AddForce(force);
            }
            else
            {
                _rigidbody2D.velocity = force;
            }
        }
        /// <summary>
        /// Determines the direction of the spawned object, depending on the spawner's direction and the throw direction
        /// </summary>
        /// <param name="newDirection">New direction.</param>
        /// <param name="newRotation">New rotation.</param>
        /// <param name="spawnerIsFacingRight">If set to <c>true</c> spawner is facing right.</param>
        public override void SetDirection(Vector3 newDirection, Quaternion newRotation, bool spawnerIsFacingRight = true, ThrowDirection throwDirection = ThrowDirection.Normal, float overrideVelocityValue = 0f)
        {
            // Otherwise the prefab's own Direction stays in use, and its x sets the horizontal
            // sign.
            if (DirectionCanBeChangedBySpawner)
            {
                Direction = newDirection;
            }

            // we flip our object if needed
            if (ProjectileIsFacingRight != spawnerIsFacingRight)
            {
                // The flip happens only when the spawner and the projectile face different ways.
                if (DoFlipHorizontally)
                {
                    Flip();
                }

                if (DoFlipVertically && _spriteRenderer != null)
                {
                    _spriteRenderer.flipY = !_spriteRenderer.flipY;
                }
            }

            if (FaceDirection)
            {
                this.transform.rotation = newRotation;
            }

            float usedDirectionAngle = DirectionAngle;
            float usedVelocity = Velocity;

            // The override applies only to Normal throws, because Up and Down replace it below. An
            // override of 4 with Up still uses VelocityUp.
            if(overrideVelocityValue > 0f)
            {
                usedVelocity = overrideVelocityValue;
            }

            if (throwDirection == ThrowDirection.Up)
            {
                usedDirectionAngle = DirectionAngleUp;
                usedVelocity = VelocityUp;
            }

            else if (throwDirection == ThrowDirection.Down)
            {
                usedDirectionAngle = DirectionAngleDown;
                usedVelocity = VelocityDown;
            }

            // we introduce some magic here
            float randomAngle = RandomAngleOffset * UnityEngine.Random.Range(-1f, 1f);
            // the magic continues
            float randomVelocity = RandomVelocityOffset * UnityEngine.Random.Range(-1f, 1f);

            // we compute our direction, taking magic into account
            Quaternion quat = Quaternion.AngleAxis(usedDirectionAngle + randomAngle, Vector3.forward);
            Vector2 trajectory = quat * Vector3.right;
            // Direction.x scales only x. Direction (-1, 0) with angle 45 and velocity 2.5 gives
            // (-1.77, 1.77).
            Vector2 force = new Vector2(Direction.x * trajectory.x, trajectory.y) * (usedVelocity + randomVelocity);

            // we add that force to our object
            SetVelocity(force);

            if (IsRotateByDirection && _rigidbody2D)
            {
                // This sets the launch angle. From the next Update on, the rotation follows the
                // actual velocity.
                this.transform.rotation = Quaternion.AngleAxis(usedDirectionAngle + randomAngle, Vector3.forward);
            }
        }
	}
}
