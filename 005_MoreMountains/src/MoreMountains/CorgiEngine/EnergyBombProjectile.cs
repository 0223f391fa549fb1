using UnityEngine;
using MoreMountains.Tools;
using System;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This component handles the ballistic behavior of projectiles
	/// </summary>
	public class EnergyBombProjectile : MonoBehaviour
    {
        /// <summary>
        /// Chooses which angle and velocity pair SetDirection uses.
        /// </summary>
        public enum ThrowDirection { Normal, Up, Down }

        /// <summary>
        /// Angles are in degrees, counterclockwise from the right. Each velocity scales the unit
        /// trajectory.
        /// </summary>
        [Space(20)]
        [Header("BG Projectile Ballistic")]
        [Space(10)]
        public float DirectionAngle = 45f;
        public float Velocity = 2.5f;        
        public float DirectionAngleUp = 75f;
        public float VelocityUp = 2.5f;
        public float DirectionAngleDown = 15f;
        public float VelocityDown = 2.5f;
        public float WalkSpeed = 6f;

        /// the amount of angles the object's direction will be randomly offset by
        public float RandomAngleOffset;
        /// the amount of speed the object will be randomly offset by
        public float RandomVelocityOffset;
        /// if true, freezing will affect that projectile

        public bool IsFreezable;

        protected WeaponAim _weaponAim;
        protected Rigidbody2D _rigidbody2D;
        protected BGCorgiController _controller;

        protected float _horizontalMovement;
        protected float _horizontalMovementForce;
        protected float _normalizedHorizontalSpeed;
        public float MovementSpeed { get; set; }
        public float MovementSpeedMultiplier{ get; set; }

        /// <summary>
        /// On Awake, we get our components and initialize our speed
        /// </summary>
        protected void Awake()
		{
			_rigidbody2D=GetComponent<Rigidbody2D>();
            // This object needs a BGCorgiController, because SetDirection and FixedUpdate use it
            // without a null check.
            _controller=GetComponent<BGCorgiController>();

            // WalkSpeed is copied only here, so changing it after Awake has no effect.
            MovementSpeed = WalkSpeed;
            MovementSpeedMultiplier = 1f;
        }
        /// <summary>
        /// Determines the direction of the spawned object, depending on the throw direction
        /// </summary>
        public void SetDirection(Vector3 newDirection, Quaternion newRotation, bool spawnerIsFacingRight = true, ThrowDirection throwDirection = ThrowDirection.Normal)          
		{
			float usedDirectionAngle = DirectionAngle;
			float usedVelocity = Velocity;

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
			// Only x is scaled by newDirection.x. Angle 45 and velocity 2.5 with x = -1 give a
			// trajectory of (0.71, 0.71) and a force of (-1.77, 1.77). A positive angle always
			// throws upward.
			Vector2 force = new Vector2(newDirection.x * trajectory.x, trajectory.y) * (usedVelocity + randomVelocity);
			
			// we add that force to our object
			_controller.SetForce(force);
		}

        /// <summary>
        /// On FixedUpdate, we apply our horizontal movement unless time is frozen
        /// </summary>
        protected void FixedUpdate()
        {
            // While time is frozen the whole step is skipped, including the grounding check, so
            // the horizontal force keeps its last value.
            if(Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated && IsFreezable)
            {
                return;
            }
            CheckJustGotGrounded();

            float movementFactor = _controller.State.IsGrounded ? _controller.Parameters.SpeedAccelerationOnGround : _controller.Parameters.SpeedAccelerationInAir;
            // While _normalizedHorizontalSpeed is at its default 0, the target speed is 0 and the
            // lerp below slows the projectile down.
            float horizontlaSpeed = _normalizedHorizontalSpeed * MovementSpeed * MovementSpeedMultiplier * _controller.Parameters.SpeedFactor;

            // Speed.x 4, deltaTime 0.02 and acceleration 20 give t = 0.4 and a force of 2.4.
            // Mathf.Lerp clamps t, so t ≥ 1 jumps straight to the target.
            _horizontalMovementForce = Mathf.Lerp(_controller.Speed.x, horizontlaSpeed, Time.deltaTime * movementFactor);
            _horizontalMovementForce = HandleFriction(_horizontalMovementForce);

            _controller.SetHorizontalForce(_horizontalMovementForce);
        }
        /// <summary>
		/// Every frame we cancel our slow fall if we just got grounded
		/// </summary>
		protected void CheckJustGotGrounded()
		{
			if (_controller.State.JustGotGrounded)
			{
				_controller.SlowFall(0f);
			}
		}
		/// <summary>
		/// Modifies the force based on the friction state of the controller.
		/// </summary>
		/// <returns>The friction.</returns>
		/// <param name="force">Force.</param>
		protected virtual float HandleFriction(float force)
		{
			// if friction is high, let's divide our movement
			if (_controller.Friction > 1f)
			{
				// Friction 2 halves the force, so 3 becomes 1.5.
				force = force / _controller.Friction;
			}
			// if friction is too slow, we enter sliding
			if (_controller.Friction < 1f && _controller.Friction > 0f)
			{
				// Friction between 0 and 1 slides. Friction 0.5 at deltaTime 0.02 gives t = 0.1.
				// Friction of exactly 1, or 0 and below, leaves the force unchanged.
				force = Mathf.Lerp(_controller.Speed.x, force, Time.deltaTime * _controller.Friction * 10f);
			}
			return force;
		}
    }
}
