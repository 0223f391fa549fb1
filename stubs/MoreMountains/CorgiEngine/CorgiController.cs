// Stand-in for Corgi Engine CorgiController (game's modified kit): keeps speed, forces and collision state; no collision
// world of its own (the game's BGCorgiController casts its rays through the Physics2D stand-in). The base step integrates
// position += speed * dt.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	[System.Serializable]
	public class CorgiControllerParameters
	{
		public float Gravity = -30f;
		public Vector2 MaxVelocity = new Vector2(100f, 100f);
		public float SpeedAccelerationOnGround = 20f;
		public float SpeedAccelerationInAir = 5f;
		public float SpeedFactor = 1f;
		public float MaximumSlopeAngle = 30f;
		public bool DrawRaycastsGizmos = true;
		public bool CanGoBackToOriginalSizeGizmos = false;
		public bool PlatformCollidersGizmos = false;
	}

	/// the collision state of a CorgiController, refreshed each step
	public class CorgiControllerState
	{
		public bool IsCollidingRight { get; set; }
		public bool IsCollidingLeft { get; set; }
		public bool IsCollidingAbove { get; set; }
		public bool IsCollidingBelow { get; set; }
		public bool IsFullyNearWallLeft { get; set; }
		public bool IsFullyNearWallRight { get; set; }
		public bool IsPartiallyNearWallLeft { get; set; }
		public bool IsPartiallyNearWallRight { get; set; }
		public bool IsCollidingFacing { get; set; }
		public bool IsCollidingOpposite { get; set; }
		public bool IsPartiallyNearWallFacing { get; set; }
		public bool IsPartiallyNearWallOpposite { get; set; }
		public float LateralSlopeAngle { get; set; }
		public float BelowSlopeAngle { get; set; }
		public bool SlopeAngleOK { get; set; }
		public bool OnAMovingPlatform { get; set; }
		public bool IsGrounded { get { return IsCollidingBelow; } }
		public bool IsFalling { get; set; }
		public bool WasGroundedLastFrame { get; set; }
		public bool WasTouchingTheCeilingLastFrame { get; set; }
		public bool JustGotGrounded { get; set; }
		/// JustGotGrounded kept until the end of the frame, for readers in Update (game addition)
		public bool JustGotGroundedNonFixedUpdate { get; set; }
		/// the character cannot stand up where it is (game addition, see CorgiController.UpdateIsInTunnel)
		public bool InATunnel { get; set; }

		public virtual void Reset()
		{
			IsCollidingLeft = false;
			IsCollidingRight = false;
			IsCollidingAbove = false;
			IsCollidingFacing = false;
			IsCollidingOpposite = false;
			IsFullyNearWallLeft = false;
			IsFullyNearWallRight = false;
			IsPartiallyNearWallLeft = false;
			IsPartiallyNearWallRight = false;
			IsPartiallyNearWallFacing = false;
			IsPartiallyNearWallOpposite = false;
			SlopeAngleOK = false;
			JustGotGrounded = false;
			IsFalling = true;
			LateralSlopeAngle = 0;
		}

		/// clears the ray results only (game addition)
		public virtual void ResetRays()
		{
			IsCollidingLeft = false;
			IsCollidingRight = false;
			IsCollidingAbove = false;
			IsCollidingBelow = false;
			IsCollidingFacing = false;
			IsCollidingOpposite = false;
			IsFullyNearWallLeft = false;
			IsFullyNearWallRight = false;
			IsPartiallyNearWallLeft = false;
			IsPartiallyNearWallRight = false;
			IsPartiallyNearWallFacing = false;
			IsPartiallyNearWallOpposite = false;
		}
	}

	public class CorgiController : MonoBehaviour
	{
		public CorgiControllerState State { get; protected set; }
		public CorgiControllerParameters DefaultParameters = new CorgiControllerParameters();
		public CorgiControllerParameters Parameters { get { return _overrideParameters ?? DefaultParameters; } }

		public LayerMask PlatformMask = 0;
		public LayerMask MovingPlatformMask = 0;
		public LayerMask OneWayPlatformMask = 0;
		public LayerMask MovingOneWayPlatformMask = 0;

		public GameObject StandingOn { get; protected set; }
		public Collider2D StandingOnCollider { get; protected set; }
		public GameObject CurrentWallCollider { get; protected set; }
		public Vector2 Speed { get { return _speed; } }
		public Vector2 ForcesApplied { get; protected set; }
		public float Friction { get { return _friction; } }
		public bool IsInWater { get; set; }
		/// set when a hit squashes the character (game addition)
		public bool IsSquashedHurted { get; set; }
		/// set while the character is in a mud volume (game addition)
		public bool IsInMud { get; set; }

		public float RayOffset = 0.05f;
		public float RayOffsetNearWall = 0.2f;
		public int NumberOfHorizontalRays = 8;
		public int NumberOfVerticalRays = 8;
		public bool StickWhenWalkingDownSlopes = false;

		public Vector2 ColliderSize { get { return _boxCollider != null ? _boxCollider.size : Vector2.zero; } }
		public Vector3 ColliderCenterPosition
		{
			get { return _boxCollider != null ? (Vector3)_boxCollider.bounds.center : transform.position; }
		}
		public Vector3 ColliderBottomPosition
		{
			get
			{
				if (_boxCollider == null) { return transform.position; }
				Bounds bounds = _boxCollider.bounds;
				return new Vector3(bounds.center.x, bounds.min.y, bounds.center.z);
			}
		}

		public Vector3 ColliderTopPosition
		{
			get
			{
				if (_boxCollider == null) { return transform.position; }
				Bounds bounds = _boxCollider.bounds;
				return new Vector3(bounds.center.x, bounds.max.y, bounds.center.z);
			}
		}

		protected CorgiControllerParameters _overrideParameters;
		protected Vector2 _speed;
		protected float _friction = 0f;
		protected float _fallSlowFactor;
		protected float _currentGravity = 0f;
		protected Vector2 _externalForce;
		protected Vector2 _newPosition;
		protected Transform _transform;
		protected BoxCollider2D _boxCollider;
		protected Character _character;
		protected MovingSpeed _movingPlatform;
		protected MovingSpeed _movingPlatformTest;
		protected float _movingPlatformCurrentGravity;
		protected float _movingPlatformsGravity = -500f;
		protected bool _gravityActive = true;
		protected Collider2D _ignoredCollider = null;
		protected float _movementDirection;
		protected List<RaycastHit2D> _contactList;
		protected Vector2 _originalColliderSize;
		protected Vector2 _originalColliderOffset;
		protected Vector2 _originalSizeRaycastOrigin;
		protected Vector3 _crossBelowSlopeAngle;
		protected RaycastHit2D[] _sideHitsStorage;
		protected RaycastHit2D[] _belowHitsStorage;
		protected RaycastHit2D[] _aboveHitsStorage;
		protected Vector2 _horizontalRayCastFromBottom = Vector2.zero;
		protected Vector2 _horizontalRayCastToTop = Vector2.zero;
		protected Vector2 _verticalRayCastFromLeft = Vector2.zero;
		protected Vector2 _verticalRayCastToRight = Vector2.zero;
		protected Vector2 _aboveRayCastStart = Vector2.zero;
		protected Vector2 _aboveRayCastEnd = Vector2.zero;
		protected Vector2 _boundsTopLeftCorner;
		protected Vector2 _boundsBottomLeftCorner;
		protected Vector2 _boundsTopRightCorner;
		protected Vector2 _boundsBottomRightCorner;
		protected Vector2 _boundsCenter;
		protected float _boundsWidth;
		protected float _boundsHeight;

		protected virtual void Awake()
		{
			Initialization();
		}

		protected virtual void Initialization()
		{
			_transform = transform;
			_boxCollider = GetComponent<BoxCollider2D>();
			_character = GetComponent<Character>();
			if (_boxCollider != null)
			{
				_originalColliderSize = _boxCollider.size;
				_originalColliderOffset = _boxCollider.offset;
			}
			_contactList = new List<RaycastHit2D>();
			if (_sideHitsStorage == null) { _sideHitsStorage = new RaycastHit2D[NumberOfHorizontalRays]; }
			if (_belowHitsStorage == null) { _belowHitsStorage = new RaycastHit2D[NumberOfVerticalRays]; }
			if (_aboveHitsStorage == null) { _aboveHitsStorage = new RaycastHit2D[NumberOfVerticalRays]; }
			State = new CorgiControllerState();
			State.Reset();
		}

		protected virtual void Update()
		{
			EveryFrame();
		}

		/// the landing flag for Update-side readers lasts until the end of the frame
		protected virtual void LateUpdate()
		{
			if (State != null) { State.JustGotGroundedNonFixedUpdate = false; }
		}

		/// one step: gravity, then position += speed * dt, then the new speed and states
		protected virtual void EveryFrame()
		{
			// Corgi Engine casts rays to the sides, below and above between these calls and trims
			// _newPosition to what they hit. None of that runs here, so the whole speed * dt is
			// applied and the base step sets no collision flag.
			ApplyGravity();
			FrameInitialization();
			HandleMovingPlatforms();
			ForcesApplied = _speed;
			_transform.Translate(_newPosition, Space.World);
			ComputeNewSpeed();
			State.IsFalling = !State.IsCollidingBelow && _speed.y < 0;
			SetStates();
			_externalForce.x = 0;
			_externalForce.y = 0;
		}

		protected virtual void ApplyGravity()
		{
			_currentGravity = Parameters.Gravity;
			if (_gravityActive) { _speed.y += (_currentGravity + _movingPlatformCurrentGravity) * Time.deltaTime; }
			if (_fallSlowFactor != 0) { _speed.y *= _fallSlowFactor; }
		}

		protected virtual void FrameInitialization()
		{
			_contactList.Clear();
			_newPosition = Speed * Time.deltaTime;
			State.WasGroundedLastFrame = State.IsCollidingBelow;
			State.WasTouchingTheCeilingLastFrame = State.IsCollidingAbove;
			CurrentWallCollider = null;
			State.Reset();
		}

		/// <summary>
		/// This is empty in this stub. Corgi Engine adds the moving platform's movement to
		/// _newPosition here, so in the base step a platform never carries the character.
		/// </summary>
		protected virtual void HandleMovingPlatforms()
		{
		}

		public virtual void DetachFromMovingPlatform()
		{
			GravityActive(true);
			State.OnAMovingPlatform = false;
			_movingPlatform = null;
			_movingPlatformCurrentGravity = 0;
		}

		/// <summary>
		/// CastRaysToTheSides is empty, as are CastRaysBelow, CastRaysAbove and StickToSlope. Corgi
		/// Engine's versions cast rays, set the collision and slope flags and snap to slopes, and
		/// EveryFrame here calls none of them.
		/// </summary>
		protected virtual void CastRaysToTheSides(float raysDirection) { }

		protected virtual void CastRaysBelow() { }

		protected virtual void CastRaysAbove() { }

		protected virtual void StickToSlope() { }

		protected virtual void ComputeNewSpeed()
		{
			if (Time.deltaTime > 0) { _speed = _newPosition / Time.deltaTime; }
			_speed.x = Mathf.Clamp(_speed.x, -Parameters.MaxVelocity.x, Parameters.MaxVelocity.x);
			_speed.y = Mathf.Clamp(_speed.y, -Parameters.MaxVelocity.y, Parameters.MaxVelocity.y);
		}

		protected virtual void SetStates()
		{
			if (!State.WasGroundedLastFrame && State.IsCollidingBelow)
			{
				State.JustGotGrounded = true;
				State.JustGotGroundedNonFixedUpdate = true;
			}
			if (State.IsCollidingLeft || State.IsCollidingRight || State.IsCollidingBelow || State.IsCollidingAbove)
			{
				OnCorgiColliderHit();
			}
		}

		/// <summary>
		/// This is empty in this stub. Corgi Engine's version pushes the rigidbodies the rays hit.
		/// </summary>
		protected virtual void OnCorgiColliderHit() { }

		/// <summary>
		/// This always returns true here. Corgi Engine casts rays above the collider to check there
		/// is room for its original size, so in this stub UpdateIsInTunnel sets InATunnel to false.
		/// </summary>
		public virtual bool CanGoBackToOriginalSize()
		{
			return true;
		}

		/// a character is in a tunnel when its collider could not get back to its original size (game addition)
		public virtual void UpdateIsInTunnel()
		{
			State.InATunnel = !CanGoBackToOriginalSize();
		}

		public virtual void ResizeCollider(Vector2 newSize)
		{
			if (_boxCollider == null) { return; }
			float newYOffset = _originalColliderOffset.y - (_originalColliderSize.y - newSize.y) / 2;
			_boxCollider.size = newSize;
			_boxCollider.offset = newYOffset * Vector3.up;
		}

		public virtual void ResetColliderSize()
		{
			if (_boxCollider == null) { return; }
			_boxCollider.size = _originalColliderSize;
			_boxCollider.offset = _originalColliderOffset;
		}

		public virtual void AddForce(Vector2 force)
		{
			_speed += force;
			_externalForce += force;
		}

		public virtual void AddHorizontalForce(float x)
		{
			_speed.x += x;
			_externalForce.x += x;
		}

		public virtual void AddVerticalForce(float y)
		{
			_speed.y += y;
			_externalForce.y += y;
		}

		public virtual void SetForce(Vector2 force)
		{
			_speed = force;
			_externalForce = force;
		}

		public virtual void SetHorizontalForce(float x)
		{
			_speed.x = x;
			_externalForce.x = x;
		}

		public virtual void SetVerticalForce(float y)
		{
			_speed.y = y;
			_externalForce.y = y;
		}

		public virtual void SlowFall(float factor)
		{
			_fallSlowFactor = factor;
		}

		public virtual void GravityActive(bool state)
		{
			_gravityActive = state;
		}

		/// <summary>
		/// CollisionsOn and CollisionsOff are empty in this stub. In Corgi Engine they restore and
		/// clear the platform masks, so here Health.Kill and Health.Revive change no collision
		/// through them.
		/// </summary>
		public virtual void CollisionsOn()
		{
		}

		public virtual void CollisionsOff()
		{
		}

		/// the parameters of the physics volume on that collider replace the defaults until ResetParameters (game addition)
		public virtual void SetOverrideControllerParameters(Collider2D collider)
		{
			CorgiControllerPhysicsVolume2D volume = collider != null ? collider.GetComponent<CorgiControllerPhysicsVolume2D>() : null;
			if (volume != null) { _overrideParameters = volume.ControllerParameters; }
		}

		public virtual void ResetParameters()
		{
			_overrideParameters = null;
		}

		protected virtual void OnTriggerEnter2D(Collider2D collider)
		{
			CorgiControllerPhysicsVolume2D volume = collider.GetComponent<CorgiControllerPhysicsVolume2D>();
			if (volume == null) { return; }
			_overrideParameters = volume.ControllerParameters;
			if (volume.ResetForcesOnEntry) { SetForce(Vector2.zero); }
		}

		protected virtual void OnTriggerExit2D(Collider2D collider)
		{
			CorgiControllerPhysicsVolume2D volume = collider.GetComponent<CorgiControllerPhysicsVolume2D>();
			if (volume != null) { _overrideParameters = null; }
		}
	}

	/// a zone whose parameters replace those of the controllers entering it
	public class CorgiControllerPhysicsVolume2D : MonoBehaviour
	{
		public CorgiControllerParameters ControllerParameters = new CorgiControllerParameters();
		public bool ResetForcesOnEntry = false;
	}
}
