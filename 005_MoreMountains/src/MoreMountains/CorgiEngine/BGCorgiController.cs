/*
 * Moves a box-collider character once per physics step by casting rays around its bounds and
 * clamping the pending displacement `_newPosition` before the transform is moved. FixedUpdate runs
 * EveryFrame unless the character is dead or frozen, or a level time freeze applies to it.
 * EveryFrame applies gravity, clears per-step contacts, rebuilds world bounds, picks which one-way
 * platforms count as solid, folds in moving-platform motion, and casts side, opposite, below and
 * above rays. It then translates, sets states and derives the next speed from the applied delta.
 * Trigger callbacks from squashing moving platforms store contacts in private fields that
 * EveryFrame merges into State after the rays, then clears.
 */
using System;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Extends CorgiController with two-sided wall rays, one-way platform activation,
	/// moving-platform carry, collider resizing and tilemap queries; the BoxCollider2D it requires
	/// is the shape all ray bounds are measured from.
	/// </summary>
	[RequireComponent(typeof(BoxCollider2D))]
	public class BGCorgiController : CorgiController
	{
		[Header("Settings")]
		/// whether or not this object is pushable (movable). If this is set to true, vertical raycasts length will be computed based on velocity
		public bool IsPushableObject;
		/// allows overriding gravity, wind and moving platform influences off when affected by a physics volume
		public bool AllowOverrideControllerParametersByPhysicsVolume = true;
		/// defines whether the character is affected by wind or other physics volumes
		public bool IsAffectedByWind = true;
		/// defines the strength of the wind effect when affected
		public float WindForceMultiplier = 1f;
		public bool UsePhysicsUpdateHackWhenAffectedByWind;

		/// <summary>
		/// When true, FixedUpdate skips the whole movement step while BGLevelManager reports a time
		/// freeze.
		/// </summary>
		public bool IsFreezable = true;
		
		/// the current object on the character's left
		public GameObject CurrentNearWallLeft {get; protected set;} = null;
		/// the current object on the character's right
		public GameObject CurrentNearWallRight {get; protected set;} = null;
		/// the current object in front of the character
		public GameObject CurrentNearWallFacing {get; protected set;} = null;
		/// the current object at the character's back
		public GameObject CurrentNearWallOpposite {get; protected set;} = null;
		/// the current object on the character's left
		public GameObject CurrentWallLeft {get; protected set;} = null;
		/// the current object on the character's right
		public GameObject CurrentWallRight {get; protected set;} = null;
		/// the current object at the character's back
		public GameObject CurrentWallOpposite {get; protected set;} = null;
		/// the current object on the character's head
		public GameObject CurrentWallAbove {get; protected set;} = null;
		/// the current movement direction on the horizontal axis
		public float HorizontalMovementDirection { get { return _movementDirection;} }

		/// <summary>
		/// Starts at float.MinValue; in this class it is written only by ResetFallAltitude.
		/// </summary>
		protected float _fallingStartY = float.MinValue;
		
		/// a public access return size to the bounds of the shape the corgi controller is set to handle.
		public Collider2D HitboxCollider;
		/// a boolean to set this corgi controller system in ignore platform calculation & detection.
		public bool DoIgnoreCheckPlatforms = false;
		/// a boolean to set this corgi controller system in ignore raycasts calculation & detection.
		public bool DontCastRays = false;

		protected BGHealth _health;
		/// <summary>
		/// Read in CastRaysBelow to switch ground friction to SlipperyTerrainFriction; may be null,
		/// and that check tolerates it.
		/// </summary>
		protected CharacterHorizontalMovement _horizontalMovement;
		protected KnockbackOverride _knockbackOverride;
		/// <summary>
		/// BoxCollider2D on HitboxCollider's object, resized together with the main box; null when
		/// HitboxCollider is unset or has no BoxCollider2D.
		/// </summary>
		protected BoxCollider2D _hitboxCollider;
		/// <summary>
		/// Local size and offset the ray bounds are built from, rather than the live collider
		/// bounds; only the resize, reset and SetOriginal* methods change them.
		/// </summary>
		protected Vector2 _currentColliderSize;
		protected Vector2 _currentColliderOffset;
		/// <summary>
		/// Horizontal carry from the attached moving platform, kept apart from the character's own
		/// move and added to it when translating; SetNewPosition may shift part of a clamp into it.
		/// </summary>
		protected Vector2 _movingPlatformPositionDelta = Vector2.zero;
		/// <summary>
		/// Side rays start this far inside the top and bottom edges, so a floor or ceiling touching
		/// a corner is not read as a wall.
		/// </summary>
		protected const float _obstacleHeightTolerance = 0.01f;
		/// <summary>
		/// Tangent of MaximumSlopeAngle, computed once in Awake; at 45° it is 1, so the slope-stick
		/// ray is |dx| + RayOffset long.
		/// </summary>
		protected float _maximumSlopeFactor;
		/// <summary>
		/// Lengths of the forward and backward side rays, recomputed by CastRaysPrepare on each
		/// cast.
		/// </summary>
		protected float _horizontalRayLength;
		protected float _horizontalRayLengthOpposite;
		protected Vector2 _horizontalRayCastFromBottomOpposite = Vector2.zero;
		protected Vector2 _horizontalRayCastToTopOpposite = Vector2.zero;
		/// <summary>
		/// Per-ray hits of the backward-facing rays, sized in Awake from NumberOfHorizontalRays
		/// like the forward array.
		/// </summary>
		protected RaycastHit2D[] _sideHitsStorageOpposite;
		protected List<RaycastHit2D> _contactListOpposite;
		protected RaycastHit2D _stickRaycastLeft = new RaycastHit2D();
		protected Vector2 _stickRaycastLeftOrigin = Vector2.zero;
		protected RaycastHit2D _stickRaycastRight = new RaycastHit2D();
		protected Vector2 _stickRaycastRightOrigin = Vector2.zero;
		/// <summary>
		/// Fixed 16-slot buffers for the non-allocating overlap queries; overlaps beyond 16 are not
		/// reported.
		/// </summary>
		protected Collider2D[] _activeOneWayPlatformCheckHits = new Collider2D[16];
		protected Collider2D[] _activeOneWayPlatformRemoveCheckHits = new Collider2D[16];
		/// <summary>
		/// One-way colliders treated as solid this step, rebuilt by SetActivePlatforms;
		/// RaycastSkipIgnored accepts hits on these even though one-way layers are otherwise
		/// rejected.
		/// </summary>
		protected List<Collider2D> _activeOneWayPlatformColliders = new List<Collider2D>();
		/// <summary>
		/// Colliders every ray passes through; entries are dropped by CheckLeaveIgnoredColliders
		/// once the body no longer overlaps them.
		/// </summary>
		protected List<Collider2D> _ignoredPlatformColliders = new List<Collider2D>();
		protected Collider2D[] _ignoredPlatformCollidersCheckHits = new Collider2D[16];
		/// <summary>
		/// Lift of the removal circle's lowest point above the feet, so a platform the feet merely
		/// rest on is not counted as one being passed through.
		/// </summary>
		protected const float _activeOneWayPlatformRemoveCheckPositionDeltaY = 0.04f;
		protected Vector2 _activeOneWayPlatformCheckTopLeft;
		protected Vector2 _activeOneWayPlatformCheckBottomRight;
		protected Vector2 _activeOneWayPlatformRemovePosition;
		protected float _activeOneWayPlatformRemoveCheckRadius;
		/// <summary>
		/// Collider of the moving platform currently attached; SetActivePlatforms always keeps it
		/// active whatever its position.
		/// </summary>
		protected Collider2D _movingCollider;

		/// <summary>
		/// Contacts reported by OnTriggerEnter2D; EveryFrame copies them into State only when rays
		/// found nothing on that side, then nulls them, so each report lasts one step.
		/// </summary>
		private GameObject _Physics2D_StandingOn;
		private GameObject _Physics2D_CurrentWallLeft;
		private GameObject _Physics2D_CurrentWallRight;
		private GameObject _Physics2D_CurrentWallAbove;
		private RaycastHit2D _cachedHit;
		/// <summary>
		/// Up to 50 hits per ray; RaycastSkipIgnored returns the first acceptable one in the order
		/// Unity fills this buffer.
		/// </summary>
		private RaycastHit2D[] _cachedRaycastHit = new RaycastHit2D[50];

		protected const float SlipperyTerrainFriction = 0.5f;
		
		/// <summary>
		/// Copies the original collider size and offset captured by the base into the current
		/// values, so the first ray bounds match the unresized collider.
		/// </summary>
		protected override void Initialization()
		{
			base.Initialization();
			_currentColliderSize = _originalColliderSize;
			_currentColliderOffset = _originalColliderOffset;
		}

		/// <summary>
		/// Hit buffers are sized here from the ray counts, so those counts must be set before
		/// Awake. The slope tangent is also cached here, so later changes to MaximumSlopeAngle do
		/// not reach StickToSlope. All of this happens before base.Awake.
		/// </summary>
		protected override void Awake()
		{
			_contactListOpposite = new List<RaycastHit2D>();
			_sideHitsStorage = new RaycastHit2D[ NumberOfHorizontalRays ];
			_sideHitsStorageOpposite = new RaycastHit2D[ NumberOfHorizontalRays ];
			_belowHitsStorage = new RaycastHit2D[ NumberOfVerticalRays ];
			_aboveHitsStorage = new RaycastHit2D[ NumberOfVerticalRays ];
			CurrentWallOpposite = null;
			CurrentWallAbove = null;
			_horizontalMovement = gameObject.GetComponent<CharacterHorizontalMovement>();
			_health = gameObject.GetComponent<BGHealth>();
			_knockbackOverride = gameObject.GetComponent<KnockbackOverride>();
			_maximumSlopeFactor = Mathf.Tan( Parameters.MaximumSlopeAngle * Mathf.Deg2Rad );
			
			if (HitboxCollider != null)
            {
                // Hitbox resizing relies on this lookup; if it fails, _hitboxCollider stays null
                // and resizing affects only the main box.
                _hitboxCollider = HitboxCollider.GetComponent<BoxCollider2D>();
            }
			
			base.Awake();
		}

		/// <summary>
		/// Empty override, so no movement runs per rendered frame; the step is driven from
		/// FixedUpdate instead.
		/// </summary>
		protected override void Update()
		{

		}

		/// <summary>
		/// At fixed update we apply movement calculations
		/// </summary>
		protected virtual void FixedUpdate()
		{
			//if the character is dead, we stop everything and disable collisions
			if (_character)
			{
				// A dead or frozen character keeps its position and contacts untouched, because no
				// part of EveryFrame runs.
				if ((_character.ConditionState.CurrentState== CharacterStates.CharacterConditions.Dead) 
				    || (_character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Frozen))
				{
					return;
				}	
			}
			// Freezable objects skip the step while the level time freeze is on; objects with
			// IsFreezable off keep moving through it.
			if (IsFreezable
			    && BGLevelManager.Instance.IsTimeFreezeActivated)
			{
				return;
			}
			
			
			EveryFrame();
		}

		/// <summary>
		/// Recomputes contacts for the current bounds and pending move without moving the
		/// transform. It runs the opposite-side rays last, unlike EveryFrame, and it does not
		/// rebuild bounds, so SetRaysParameters must have run for the current pose.
		/// </summary>
		public void RecalculateRays()
		{
			State.ResetRays();
			CastRaysPrepare();
			CastRaysToTheSides(0);
			CastRaysBelow();
			CastRaysAbove();
			CastRaysToTheOppositeSide();
		}
		
		/// <summary>
		/// Order matters here: bounds must exist before platform activation and ray casts,
		/// CastRaysPrepare must precede every cast, and clamps to _newPosition must all finish
		/// before Translate.
		/// </summary>
		protected override void EveryFrame()
		{
			// we apply gravity
			ApplyGravity();
			// we initialize our various storage and calculationvariables
			FrameInitialization();
			// platforms and direction-based walls handling
			if (!DoIgnoreCheckPlatforms)
			{
				// World bounds are needed now, before the move, by the one-way platform area check
				// and the ignored-collider overlap.
				SetRaysParameters();
				SetActivePlatforms();
				HandleMovingPlatforms();
				// Ignored colliders are pruned here, before any ray is cast, so a platform the
				// body has fully left is solid again in this same step.
				CheckLeaveIgnoredColliders();
			}
			
			// Records the speed before any ray clamps it.
			ForcesApplied = _speed;
			// we cast our rays
			if (!DontCastRays)
			{
				// Sets the movement direction, ray lengths and ray origins that the four casts
				// below read.
				CastRaysPrepare();
				CastRaysToTheSides(0);
				CastRaysToTheOppositeSide();
				CastRaysBelow();
				CastRaysAbove();
			}

			// Both the character's own clamped move and the platform carry are applied in world
			// space in one translation.
			_transform.Translate(_newPosition + _movingPlatformPositionDelta, Space.World);

			if (!DoIgnoreCheckPlatforms)
			{
				// Bounds are rebuilt after the move so SetStates and the public bound getters see
				// the new pose; with DoIgnoreCheckPlatforms on, bounds are never rebuilt in this
				// method.
				SetRaysParameters();
			}
			
			// we set our controller's stats depending on the raycasts results
			SetStates();
			
			// once the current movement is applied we compute the new speed that will be used in the next frame
			ComputeNewSpeed();
			
			// External force lasts one step; CastRaysBelow and CastRaysForCorners read it before
			// this reset.
			_externalForce.x = 0;
			_externalForce.y = 0;
			
			// Trigger contacts from squashing platforms are merged only where rays reported no
			// contact, so a ray hit keeps its own collider reference.
			if (!State.IsCollidingAbove && _Physics2D_CurrentWallAbove != null)
			{
				State.IsCollidingAbove = true;
				CurrentWallAbove = _Physics2D_CurrentWallAbove;
			}
			if (!State.IsCollidingBelow && _Physics2D_StandingOn != null)
			{
				State.IsCollidingBelow = true;
				StandingOn = _Physics2D_StandingOn;
			}
			if (!State.IsCollidingLeft && _Physics2D_CurrentWallLeft != null)
			{
				State.IsCollidingLeft = true;
				CurrentWallLeft = _Physics2D_CurrentWallLeft;
			}
			if (!State.IsCollidingRight && _Physics2D_CurrentWallRight != null)
			{
				State.IsCollidingRight = true;
				CurrentWallRight = _Physics2D_CurrentWallRight;
			}
			_Physics2D_CurrentWallAbove = null;
			_Physics2D_StandingOn = null;
			_Physics2D_CurrentWallLeft = null;
			_Physics2D_CurrentWallRight = null;
		}
		
		/// <summary>
		/// Builds the four world corners from the current local size and offset instead of the live
		/// collider bounds, then swaps coordinates so left is always below right in x and bottom
		/// below top in y. With scale.x = -1, local left -0.5 lands at world +0.5, so the x values
		/// are swapped back. Width and height are corner distances, while _boundsCenter comes from
		/// the live collider.
		/// </summary>
		public virtual void SetRaysParameters()
		{
			float top = _currentColliderOffset.y + _currentColliderSize.y / 2f;
			float bottom = _currentColliderOffset.y - _currentColliderSize.y / 2f;
			float left = _currentColliderOffset.x - _currentColliderSize.x / 2f;
			float right = _currentColliderOffset.x + _currentColliderSize.x / 2f;
			_boundsTopLeftCorner.x=left;
			_boundsTopLeftCorner.y=top;
			_boundsTopRightCorner.x=right;
			_boundsTopRightCorner.y=top;
			_boundsBottomLeftCorner.x=left;
			_boundsBottomLeftCorner.y=bottom;
			_boundsBottomRightCorner.x=right;
			_boundsBottomRightCorner.y=bottom;
			
			_boundsTopLeftCorner = transform.TransformPoint(_boundsTopLeftCorner);
			_boundsTopRightCorner = transform.TransformPoint(_boundsTopRightCorner);
			_boundsBottomLeftCorner = transform.TransformPoint(_boundsBottomLeftCorner);
			_boundsBottomRightCorner = transform.TransformPoint(_boundsBottomRightCorner);
			_boundsCenter = _boxCollider.bounds.center;
			
			// These swaps undo mirroring from negative scale; without them rays would start from
			// the wrong edges.
			if (_boundsTopLeftCorner.x > _boundsTopRightCorner.x)
			{
				var tmp = _boundsTopLeftCorner.x;
				_boundsTopLeftCorner.x = _boundsTopRightCorner.x;
				_boundsTopRightCorner.x = tmp;
			}
			if (_boundsBottomLeftCorner.x > _boundsBottomRightCorner.x)
			{
				var tmp = _boundsBottomLeftCorner.x;
				_boundsBottomLeftCorner.x = _boundsBottomRightCorner.x;
				_boundsBottomRightCorner.x = tmp;
			}
			if (_boundsBottomLeftCorner.y > _boundsTopLeftCorner.y)
			{
				var tmp = _boundsBottomLeftCorner.y;
				_boundsBottomLeftCorner.y = _boundsTopLeftCorner.y;
				_boundsTopLeftCorner.y = tmp;
			}

			if (_boundsBottomRightCorner.y > _boundsTopRightCorner.y)
			{
				var tmp = _boundsBottomRightCorner.y;
				_boundsBottomRightCorner.y = _boundsTopRightCorner.y;
				_boundsTopRightCorner.y = tmp;
			}
			
			_boundsWidth = Vector2.Distance(_boundsBottomLeftCorner, _boundsBottomRightCorner);
			_boundsHeight = Vector2.Distance(_boundsBottomLeftCorner, _boundsTopLeftCorner);
		}

		/// <summary>
		/// Chooses which one-way platforms block this step. An area under the feet is widened by
		/// the horizontal move and lowered by the vertical move, and overlaps are kept unless they
		/// also fall in a circle above the feet. The attached moving platform is always kept.
		/// </summary>
		protected virtual void SetActivePlatforms()
		{
			_activeOneWayPlatformColliders.Clear();
			if (_movingCollider)
			{
				_activeOneWayPlatformColliders.Add(_movingCollider);
			}

			// A body that was airborne last step and is moving up gets no one-way platforms except
			// the attached one, so it rises through them.
			if (!State.WasGroundedLastFrame && _newPosition.y > 0)
			{
				return;
			}

			// setup our position
			_activeOneWayPlatformCheckTopLeft = _boundsBottomLeftCorner;
			// correct our left side
			if (_newPosition.x < 0)
			{
				_activeOneWayPlatformCheckTopLeft += (Vector2)transform.right * _newPosition.x;
			}
			_activeOneWayPlatformCheckBottomRight = _boundsBottomRightCorner;
			// correct our right side
			if (_newPosition.x > 0)
			{
				_activeOneWayPlatformCheckBottomRight += (Vector2)transform.right * _newPosition.x;
			}
			// also account for the upcomming position deltay 
			_activeOneWayPlatformCheckBottomRight.y += _newPosition.y;

			// check if one way platform was removed
			_activeOneWayPlatformRemoveCheckRadius = _boundsWidth;

			_activeOneWayPlatformRemovePosition = _boundsCenter;
			// The circle is centred a body width above the feet plus the lift, with a radius of
			// the width. For width 1 and feet at y 0, it spans y 0.04 to 2.04 at the centre, so a
			// platform already cutting through the body is excluded.
			_activeOneWayPlatformRemovePosition.y = _activeOneWayPlatformCheckTopLeft.y +
			                                        _activeOneWayPlatformRemoveCheckRadius +
			                                        _activeOneWayPlatformRemoveCheckPositionDeltaY;

			var hitsCount = Physics2D.OverlapAreaNonAlloc(_activeOneWayPlatformCheckTopLeft,
				_activeOneWayPlatformCheckBottomRight, _activeOneWayPlatformCheckHits,
				OneWayPlatformMask.value | MovingOneWayPlatformMask.value);
			
			var deleteHitsCount = Physics2D.OverlapCircleNonAlloc(_activeOneWayPlatformRemovePosition,
				_activeOneWayPlatformRemoveCheckRadius, _activeOneWayPlatformRemoveCheckHits,
				OneWayPlatformMask.value | MovingOneWayPlatformMask.value);
			
			for (var i = 0; i < hitsCount; i++)
			{
				// The search is limited to the filled part of the removal buffer; stale entries
				// past deleteHitsCount are never matched.
				if (Array.IndexOf(_activeOneWayPlatformRemoveCheckHits, _activeOneWayPlatformCheckHits[i], 0, deleteHitsCount) == -1)
				{
					_activeOneWayPlatformColliders.Add(_activeOneWayPlatformCheckHits[i]);
				}
			}
		}

		/// <summary>
		/// Casts into the shared buffer and returns the first hit that is not ignored. A hit with
		/// positive distance is accepted if it is not on a one-way layer, not in the ignored list
		/// and not _ignoredCollider. A hit on an active one-way collider is accepted at any
		/// distance. Returns a default hit, whose collider is null, when nothing qualifies.
		/// </summary>
		public virtual RaycastHit2D RaycastSkipIgnored(Vector2 rayOriginPoint, Vector2 rayDirection, float rayDistance, LayerMask mask, Color color, bool drawGizmo = false)
		{
			if (drawGizmo)
			{
				Debug.DrawRay(rayOriginPoint, rayDirection * rayDistance, color);
			}
			
			// The shared field is reset on each call, so an earlier returned value must not be
			// read through this field.
			_cachedHit = new RaycastHit2D();

			var hits = Physics2D.RaycastNonAlloc(rayOriginPoint, rayDirection, _cachedRaycastHit, rayDistance, mask);
    
			for (var i = 0; i < hits; i++)
			{
				// Check for valid hits, active one way platforms are always valid
				if ((_cachedRaycastHit[i].distance > 0 && !_ignoredPlatformColliders.Contains(_cachedRaycastHit[i].collider)
				    && !OneWayPlatformMask.Contains(_cachedRaycastHit[i].collider.gameObject.layer)
				    && !MovingOneWayPlatformMask.Contains(_cachedRaycastHit[i].collider.gameObject.layer)
				    && _cachedRaycastHit[i].collider != _ignoredCollider)
				    || _activeOneWayPlatformColliders.Contains(_cachedRaycastHit[i].collider))
				{
					_cachedHit = _cachedRaycastHit[i];
					break;
				}
			}
			return _cachedHit;
		}
		
		/// <summary>
		/// Uses the given height when one is passed, otherwise the transform's current y.
		/// </summary>
		public void ResetFallAltitude(float? positionY = null)
		{
			_fallingStartY = positionY != null ? (float)positionY : _transform.position.y;
		}

		/// <summary>
		/// Clears every contact reference before the base reset, so a wall or floor stays set only
		/// if a cast in this step finds it again.
		/// </summary>
		protected override void FrameInitialization()
		{
			_contactListOpposite.Clear();
			CurrentNearWallLeft = null;
			CurrentNearWallRight = null;
			CurrentNearWallFacing = null;
			CurrentNearWallOpposite = null;
			CurrentWallLeft = null;
			CurrentWallRight = null;
			CurrentWallOpposite = null;
			CurrentWallAbove = null;
			StandingOn = null;
			StandingOnCollider = null;
			
			base.FrameInitialization();
		}
		
		/// <summary>
		/// Uses the platform's CurrentFrameSpeed as this step's displacement. The x part goes into
		/// the separate carry and the y part replaces _newPosition.y, overwriting the character's
		/// own vertical move while attached. During a time freeze the platform contributes nothing.
		/// </summary>
		protected override void HandleMovingPlatforms()
		{
			if (_movingPlatform != null)
			{
				Vector3 platformMovement = Vector3.zero;
				if (_movingPlatform != null)
				{
					platformMovement = _movingPlatform.CurrentFrameSpeed; 	
				}
				
				if (BGLevelManager.Instance.IsTimeFreezeActivated)
				{
					platformMovement = Vector3.zero;
				}
				
				// With paused time or a NaN platform speed, the method returns before touching the
				// carry or the vertical move.
				if (Time.timeScale == 0 || Time.deltaTime <= 0 ||
				    float.IsNaN(platformMovement.x) || float.IsNaN(platformMovement.y) || float.IsNaN(platformMovement.z))
				{
					return;
				}
				// we compute the movement of the platform since the last frame
				_movingPlatformCurrentGravity = _movingPlatformsGravity;
				
				
				_movingPlatformPositionDelta.x = platformMovement.x;
				_newPosition.y = platformMovement.y;
			}
		}
		
		/// <summary>
		/// Finds moving-platform-layer colliders overlapping the current bounds and drops every
		/// ignored collider not among them. An ignored collider on any other layer is therefore
		/// removed on the next call.
		/// </summary>
		public void CheckLeaveIgnoredColliders()
		{
			var hitsCount = Physics2D.OverlapAreaNonAlloc(_boundsTopRightCorner, _boundsBottomLeftCorner,
				_ignoredPlatformCollidersCheckHits, MovingPlatformMask.value);

			_ignoredPlatformColliders.RemoveAll(collider =>
				Array.IndexOf(_ignoredPlatformCollidersCheckHits, collider, 0, hitsCount) == -1);
		}
		
		/// <summary>
		/// Adding the same collider twice has no effect.
		/// </summary>
		public void AddIgnoredCollider(Collider2D collider)
		{
			if (!_ignoredPlatformColliders.Contains(collider))
			{
				_ignoredPlatformColliders.Add(collider);
			}
		}
		
		public void RemoveIgnoredCollider(Collider2D collider)
		{
			_ignoredPlatformColliders.Remove(collider);
		}
		
		public void ClearIgnoredColliders()
		{
			_ignoredPlatformColliders.Clear();
		}
		
        /// <summary>
        /// Gravity is turned off while attached; the platform's per-step speed supplies vertical
        /// motion through HandleMovingPlatforms instead.
        /// </summary>
        public void AttachToMovingPlatform(MovingSpeed movingPlatform, Collider2D collider)
        {
            GravityActive(false);

            State.OnAMovingPlatform = true;
            _movingPlatform = movingPlatform;
            _movingCollider = collider;
        }

        /// <summary>
        /// Does nothing when not attached. Otherwise, after the base detach, it clears the carry
        /// and the kept collider, so SetActivePlatforms stops forcing that platform active.
        /// </summary>
        public override void DetachFromMovingPlatform()
        {
	        if (State.OnAMovingPlatform)
	        {
		        base.DetachFromMovingPlatform();
		        _movingPlatformPositionDelta = Vector2.zero;
		        _movingCollider = null;
	        }
        }

        /// <summary>
        /// Spreads a clamped horizontal move between the character's own move and the platform
        /// carry, so that their sum matches the allowed distance in the cases below. For carry 0.3,
        /// own move 0 and an allowed 0.25, the fix 0.25 has the carry's sign, so the carry becomes
        /// 0.25. For carry 0.3, own move 0.2 and an allowed 0.1, the fix -0.1 has the other sign,
        /// so the own move becomes 0.1 and the carry 0.
        /// </summary>
        protected void SetNewPosition(float smallestDistance)
        {
	        if (_movingPlatformPositionDelta.x == 0)
	        {
		        _newPosition.x = smallestDistance;
	        }
	        else
	        {
		        // Same direction, or one of the two is zero, since the product is then 0.
		        if (_movingPlatformPositionDelta.x * _newPosition.x >= 0)
		        {
			        var requiredFix = smallestDistance - _newPosition.x;
			        var sign = Mathf.Sign(_movingPlatformPositionDelta.x);

			        if (Mathf.Sign(requiredFix) == sign)
			        {
				        _movingPlatformPositionDelta.x = requiredFix;
			        }
			        else
			        {
				        _newPosition.x = smallestDistance;
				        _movingPlatformPositionDelta.x = 0;
			        }
		        }
		        else
		        {
			        // The two point opposite ways. If the allowed distance keeps the own move's
			        // sign, the own move takes it; otherwise the own move is zeroed and the carry
			        // takes the distance.
			        var sign = Mathf.Sign(smallestDistance);

			        if (sign == Mathf.Sign(_newPosition.x))
			        {
				        _newPosition.x = smallestDistance;
				        _movingPlatformPositionDelta.x = 0;
			        }
			        else
			        {
				        _newPosition.x = 0;
				        _movingPlatformPositionDelta.x = smallestDistance;
			        }
		        }
	        }
        }
        
        /// <summary>
        /// Sets the facing for the casts and the side-ray origins and lengths. The direction
        /// changes only when the combined move is nonzero, so a still body keeps its last
        /// direction. Forward rays start at the trailing edge and cross the whole body. With width
        /// 1, RayOffset 0.05, RayOffsetNearWall 0.5 and a move of 0.1, they are 1.65 long; backward
        /// rays are 1.55.
        /// </summary>
        protected void CastRaysPrepare()
		{
			if ((_newPosition.x + _movingPlatformPositionDelta.x) != 0f)
			{
				_movementDirection = Mathf.Sign(_newPosition.x + _movingPlatformPositionDelta.x);
			}
			var movementAmount = Mathf.Abs(_newPosition.x + _movingPlatformPositionDelta.x);
			_horizontalRayLength = movementAmount + 1f * _boundsWidth+ RayOffset + RayOffsetNearWall;
			_horizontalRayLengthOpposite = 1f * _boundsWidth + RayOffset + RayOffsetNearWall;
			
			// we determine the origin of our rays, the length they need to be cast on
			if (_movementDirection>0)
			{
				_horizontalRayCastFromBottom = _boundsBottomLeftCorner;
				_horizontalRayCastToTop = _boundsTopLeftCorner;
				_horizontalRayCastFromBottomOpposite = _boundsBottomRightCorner;
				_horizontalRayCastToTopOpposite = _boundsTopRightCorner;
			}
			else
			{
				_horizontalRayCastFromBottom = _boundsBottomRightCorner;
				_horizontalRayCastToTop = _boundsTopRightCorner;
				_horizontalRayCastFromBottomOpposite = _boundsBottomLeftCorner;
				_horizontalRayCastToTopOpposite = _boundsTopLeftCorner;
			}

			_horizontalRayCastFromBottom += (Vector2)transform.up * _obstacleHeightTolerance;
			_horizontalRayCastToTop -= (Vector2)transform.up * _obstacleHeightTolerance;
			_horizontalRayCastFromBottomOpposite += (Vector2)transform.up * _obstacleHeightTolerance;
			_horizontalRayCastToTopOpposite -= (Vector2)transform.up * _obstacleHeightTolerance;

			// if we're on a moving platform, we need to add the platform's movement */
			if (State.OnAMovingPlatform)
			{
				// While attached, _newPosition.y holds the platform's vertical step, so all side
				// rays are lifted or lowered to where the body will be.
				_horizontalRayCastFromBottom += (Vector2) transform.up * _newPosition.y;
				_horizontalRayCastToTop += (Vector2) transform.up * _newPosition.y;
				_horizontalRayCastFromBottomOpposite += (Vector2) transform.up * _newPosition.y;
				_horizontalRayCastToTopOpposite += (Vector2) transform.up * _newPosition.y;
			}

			// if we're not facing a slope
			if ( State.WasGroundedLastFrame && _movementDirection * State.BelowSlopeAngle > 0 )
			{
				float length = Mathf.Abs( _newPosition.x ) * _movementDirection * Mathf.Tan( State.BelowSlopeAngle * Mathf.Deg2Rad ); 
				_horizontalRayCastFromBottom.y += length ;
				_horizontalRayCastToTop.y += length ;
			}
		}
		
		/// <summary>
		/// Casts the forward side rays from bottom to top. Only hits steeper than MaximumSlopeAngle
		/// count as wall, and the closest one is kept. A closest hit marks the near wall; it is a
		/// collision only when it lies within the ray length minus RayOffsetNearWall. The
		/// raysDirection argument is not read.
		/// </summary>
		protected override void CastRaysToTheSides(float raysDirection)
		{
	        float smallestDistance = float.MaxValue;
	        int closestDistanceIndex = -1;
	        var collidingWithCount = 0;
	        for (var i = 0; i < NumberOfHorizontalRays; i++)
	        {
				var rayOriginPoint = Vector2.Lerp(_horizontalRayCastFromBottom, _horizontalRayCastToTop,
							(float) i / (float) (NumberOfHorizontalRays - 1));

		        _sideHitsStorage[i] =
			        RaycastSkipIgnored(rayOriginPoint, _movementDirection*transform.right,
				        _horizontalRayLength, PlatformMask, Color.red, Parameters.DrawRaycastsGizmos);

				if (_sideHitsStorage[i].collider && _sideHitsStorage[i].distance > 0)
				{
					// Since one-way layers reach here only as active platforms, such hits count
					// only when their normal points up; hits on other layers always count.
					if (_sideHitsStorage[i].normal.y > 0 || !OneWayPlatformMask.Contains(_sideHitsStorage[i].collider.gameObject.layer) && !MovingOneWayPlatformMask.Contains(_sideHitsStorage[i].collider.gameObject.layer))
					{
						var currentlateralSlopeAngle = Mathf.Abs(Vector2.Angle(_sideHitsStorage[i].normal, transform.up));
						// Overwritten by every counting hit, so it ends up holding the last such
						// ray's angle, not the closest one's.
						State.LateralSlopeAngle = currentlateralSlopeAngle;
						if (currentlateralSlopeAngle > Parameters.MaximumSlopeAngle)
						{
							collidingWithCount += 1;
				
							// we check if the ray that just hit is the closest one
							if (_sideHitsStorage[i].distance < smallestDistance) 
							{
								smallestDistance = _sideHitsStorage[i].distance;
								closestDistanceIndex = i;
							}	
						}	
					}
				}
	        }
	        
	        if (closestDistanceIndex > -1)
	        {
		        CurrentNearWallFacing = _sideHitsStorage[closestDistanceIndex].collider.gameObject;
		        // if the shift is further than 0, we're not colliding yet with the object
		        if (smallestDistance <= _horizontalRayLength - RayOffsetNearWall)
		        {
			        State.IsCollidingFacing = true;
			        // The hit is measured from the trailing edge, so subtracting width and
			        // RayOffset gives the free gap. With width 1, RayOffset 0.05 and a hit at 1.1,
			        // which is within the 1.15 limit, the body may still move 0.05.
			        smallestDistance -= 1f * _boundsWidth + RayOffset;
		        }
	        }
	        
	        if (State.IsCollidingFacing)
	        {
		        State.SlopeAngleOK = false;
		        CurrentWallCollider = _sideHitsStorage[closestDistanceIndex].collider.gameObject;
		        _contactList.Add(_sideHitsStorage[closestDistanceIndex]);
		        // The gap is made signed before splitting it between the own move and the carry.
		        SetNewPosition(smallestDistance * _movementDirection);
		        
		        _speed.x = 0;

		        if (_movementDirection < 0)
		        {
			        State.IsCollidingLeft = true;
			        CurrentWallLeft = CurrentWallCollider;
		        }
		        else
		        {
			        State.IsCollidingRight = true;
			        CurrentWallRight = CurrentWallCollider;
		        }
	        }
	        
	        if (CurrentNearWallFacing)
	        {
		        if (_movementDirection < 0)
		        {
			        CurrentNearWallLeft = CurrentNearWallFacing;
			        
			        // Half or more of the rays must count as wall for a partial near-wall state;
			        // with 5 rays that needs 3, since 2×3 ≥ 5. All rays must count for a full one.
			        if (2 * collidingWithCount >= NumberOfHorizontalRays) { State.IsPartiallyNearWallFacing = true; State.IsPartiallyNearWallLeft = true; }
			        if (collidingWithCount == NumberOfHorizontalRays) { State.IsFullyNearWallLeft = true; }
		        }
		        else
		        {
			        CurrentNearWallRight = CurrentNearWallFacing;
			        
			        if (2 * collidingWithCount >= NumberOfHorizontalRays) { State.IsPartiallyNearWallFacing = true; State.IsPartiallyNearWallRight = true; }
			        if (collidingWithCount == NumberOfHorizontalRays) { State.IsFullyNearWallRight = true; }
		        }
	        }
        }

        /// <summary>
        /// Mirror of the forward pass, casting backward from the leading edge with one-way layers
        /// masked out. It only ever pushes the body away from an overlapping wall behind it, and it
        /// reports that wall on the side opposite the movement.
        /// </summary>
        protected virtual void CastRaysToTheOppositeSide()
        {
	        float smallestDistance = float.MaxValue;
	        int closestDistanceIndex = -1;
	        var collidingWithCount = 0;
	        for (var i = 0; i < NumberOfHorizontalRays; i++)
	        {
		        var rayOriginPoint = Vector2.Lerp(_horizontalRayCastFromBottomOpposite, _horizontalRayCastToTopOpposite,
					(float) i / (float) (NumberOfHorizontalRays - 1));
    
		        _sideHitsStorageOpposite[i] =
			        RaycastSkipIgnored(rayOriginPoint, -_movementDirection*transform.right,
						_horizontalRayLengthOpposite,
						PlatformMask & ~OneWayPlatformMask & ~MovingOneWayPlatformMask
						, Color.blue, Parameters.DrawRaycastsGizmos);
    
		        if (_sideHitsStorageOpposite[i].collider && _sideHitsStorageOpposite[i].distance > 0)
		        {
			        if (_sideHitsStorage[i].normal.y > 0 || !OneWayPlatformMask.Contains(_sideHitsStorageOpposite[i].collider.gameObject.layer) && !MovingOneWayPlatformMask.Contains(_sideHitsStorageOpposite[i].collider.gameObject.layer))
			        {
				        var angle = Mathf.Abs(Vector2.Angle(_sideHitsStorageOpposite[i].normal, transform.up));
				        if (angle > Parameters.MaximumSlopeAngle)
				        {
					        collidingWithCount += 1;
					        if (_sideHitsStorageOpposite[i].distance < smallestDistance)
					        {
						        smallestDistance = _sideHitsStorageOpposite[i].distance;
						        closestDistanceIndex = i;
					        }	
				        }	
			        }
		        }
	        }
    
	        if (closestDistanceIndex > -1)
	        {
		        CurrentNearWallOpposite = _sideHitsStorageOpposite[closestDistanceIndex].collider.gameObject;
		        // if the shift is further than 0, we're not colliding yet with the object
		        if (smallestDistance <= _horizontalRayLengthOpposite - RayOffsetNearWall)
		        {
			        State.IsCollidingOpposite = true;
			        // A negative gap means the back edge is inside the wall. With width 1,
			        // RayOffset 0.05 and a hit at 0.95, the gap is -0.1, and moving right this
			        // becomes a push of +0.1.
			        smallestDistance -= 1f * _boundsWidth + RayOffset;
		        }
	        }
    
	        if (State.IsCollidingOpposite)
	        {
		        CurrentWallOpposite = _sideHitsStorageOpposite[closestDistanceIndex].collider.gameObject;
		        _contactListOpposite.Add(_sideHitsStorageOpposite[closestDistanceIndex]);
		        // The push is applied only when it is larger than the current horizontal move, so
		        // a body already leaving the wall fast enough is not slowed.
		        if (Mathf.Abs(smallestDistance) > Mathf.Abs(_newPosition.x))
		        { 
			        SetNewPosition(smallestDistance * -_movementDirection); 
		        }
    
		        if (_movementDirection < 0)
		        {
			        State.IsCollidingRight = true;
			        CurrentWallRight = CurrentWallOpposite;
		        }
		        else
		        {
			        State.IsCollidingLeft = true;
			        CurrentWallLeft = CurrentWallOpposite;
		        }
	        }
    
	        if (CurrentNearWallOpposite)
	        {
		        if (_movementDirection < 0)
		        {
			        CurrentNearWallRight = CurrentNearWallOpposite;
			        
			        if (2 * collidingWithCount >= NumberOfHorizontalRays) { State.IsPartiallyNearWallOpposite = true; State.IsPartiallyNearWallRight = true; }
			        if (collidingWithCount == NumberOfHorizontalRays) { State.IsFullyNearWallRight = true; }
		        }
		        else
		        {
			        CurrentNearWallLeft = CurrentNearWallOpposite;
			        
			        if (2 * collidingWithCount >= NumberOfHorizontalRays) { State.IsPartiallyNearWallOpposite = true; State.IsPartiallyNearWallLeft = true; }
			        if (collidingWithCount == NumberOfHorizontalRays) { State.IsFullyNearWallLeft = true; }
		        }
	        }
        }
        
        /// <summary>
        /// Casts two downward rays from mid-height at the predicted horizontal position, at
        /// fractions 0 and 0.5 of the bottom width. It raises _newPosition.y to the nearest hit
        /// unless an upward external force is pending, and it changes no State flag.
        /// </summary>
        protected void CastRaysForCorners()
        {
	        // we use this value later on for corners movement
	        // the length of the ray is now dependent from the vertical speed
	        float newY = 0.5f * _boundsHeight;
	        _verticalRayCastFromLeft = _boundsBottomLeftCorner + (Vector2)transform.up * newY;
	        _verticalRayCastToRight = _boundsBottomRightCorner + (Vector2)transform.up * newY;
	        
	        // if we're on a moving platform, we need to add the platform's movement */
	        _verticalRayCastFromLeft += (Vector2)transform.right * (_newPosition.x + _movingPlatformPositionDelta.x);
	        _verticalRayCastToRight += (Vector2)transform.right * (_newPosition.x + _movingPlatformPositionDelta.x);
			
			// A downward move lengthens the ray by the fall. An upward move instead lifts the
			// origins and the reference height by the rise, so the final lift is measured from the
			// predicted position.
			var newVertical = newY + RayOffset;
			// we check that we're not moving down
			if ( _newPosition.y < 0 )
			{
				// if we're on a moving platform, we increase our down ray length by our delta y
				newVertical -= _newPosition.y;
			}
			else
			{
				newY += _newPosition.y;
				// if we're on a moving platform, we need to add the platform's movement */
				_verticalRayCastFromLeft += (Vector2)transform.up * _newPosition.y;
				_verticalRayCastToRight += (Vector2)transform.up * _newPosition.y;
        
			}

			var smallestDistance = float.MaxValue;
			var closestDistanceIndex = 0;
			var cornerIsColliding = false;

			for (var i = 0; i < 2; i++)
			{
				var rayOriginPoint = Vector2.Lerp( _verticalRayCastFromLeft, _verticalRayCastToRight, ((float)i / (float)(2)));
				_belowHitsStorage[i] = RaycastSkipIgnored(rayOriginPoint, -transform.up, newVertical, PlatformMask, Color.white, Parameters.DrawRaycastsGizmos); 
				
				if (_belowHitsStorage[i].collider && _belowHitsStorage[i].collider.OverlapPoint(rayOriginPoint) == false)
				{
					cornerIsColliding = true;
					if (_belowHitsStorage[i].distance < smallestDistance)
					{
						closestDistanceIndex = i;
						smallestDistance = _belowHitsStorage[i].distance;
					}
				}
			}
			if (cornerIsColliding && _externalForce.y <= 0)
			{
				float distanceFromBottom = -smallestDistance + newY;
				// we check if we're still the closest one
				if ( distanceFromBottom >= _newPosition.y )
				{
					_newPosition.y = distanceFromBottom;
				}
			}
		}

		/// <summary>
		/// Finds ground under the predicted position, lifts the pending move to land on it, records
		/// slope angle, friction and the standing collider, and attaches to or detaches from moving
		/// platforms. It returns early when gravity is positive and the body is not falling, or
		/// when an upward external force lifts it off. StickToSlope runs only when neither early
		/// return is taken.
		/// </summary>
		protected override void CastRaysBelow()
		{
			_friction = 0f;
			if (_newPosition.y < -0.0001f)
			{
				State.IsFalling = true;
			}
			else
			{
				State.IsFalling = false;
			}
        
			// Under positive gravity a body not moving down is reported airborne without casting.
			if ((Parameters.Gravity > 0f) && (!State.IsFalling) )
			{
				State.IsCollidingBelow=false;
				return;
			}

			if (IsInWater)
			{
				State.IsCollidingBelow=false;
			}

			// we determine the origin of our rays, the length they need to be cast on and their number
			float newY = 0.5f * _boundsHeight;
			_verticalRayCastFromLeft = _boundsBottomLeftCorner + (Vector2)transform.up * newY;
			_verticalRayCastToRight = _boundsBottomRightCorner + (Vector2)transform.up * newY;
        
			// if we're on a moving platform, we need to add the platform's movement */
			_verticalRayCastFromLeft += (Vector2)transform.right * (_newPosition.x + _movingPlatformPositionDelta.x);
			_verticalRayCastToRight += (Vector2)transform.right * (_newPosition.x + _movingPlatformPositionDelta.x);
			
			float newVertical = newY + RayOffset;
			// we check that we're not moving down
			if (_newPosition.y < 0)
			{
				// if we're on a moving platform, we increase our down ray length by our delta y
				newVertical -= _newPosition.y;
			}
			else
			{
				newY += _newPosition.y;
				// if we're on a moving platform, we need to add the platform's movement */
				_verticalRayCastFromLeft += (Vector2)transform.up * _newPosition.y;
				_verticalRayCastToRight += (Vector2)transform.up * _newPosition.y;   
			}

			var smallestDistance = float.MaxValue;
			int closestDistanceIndex = 0;
			var standingOnObjectIsFound = false;
			for (var i = 0; i < NumberOfVerticalRays; i++)
			{
				var rayOriginPoint = Vector2.Lerp( _verticalRayCastFromLeft, _verticalRayCastToRight, ((float)i / (float)(NumberOfVerticalRays - 1)));
				_belowHitsStorage[i] = RaycastSkipIgnored(rayOriginPoint, -transform.up, newVertical, PlatformMask, Color.white, Parameters.DrawRaycastsGizmos); 

				if (_belowHitsStorage[i].collider)
				{
					// A ray starting inside the hit collider reports no usable surface, so it is
					// skipped rather than treated as ground.
					if (_belowHitsStorage[i].collider.OverlapPoint(rayOriginPoint))
					{
						continue;
					}

					standingOnObjectIsFound = true;
					
					// The angle is made signed by the cross product's z, so a slope rising to the
					// right and one rising to the left differ in sign; CastRaysPrepare relies on
					// that sign.
					State.BelowSlopeAngle = Vector2.Angle(_belowHitsStorage[i].normal, transform.up);
					_crossBelowSlopeAngle = Vector3.Cross(transform.up, (Vector3)_belowHitsStorage[i].normal);
					// we invert our below slope angle if we need to
					if (_crossBelowSlopeAngle.z < 0)
					{
						State.BelowSlopeAngle = -State.BelowSlopeAngle;
					}
					
					// we check if the ray that just hit is the closest one
					if (_belowHitsStorage[i].distance < smallestDistance) 
					{
						closestDistanceIndex = i;
						smallestDistance = _belowHitsStorage[i].distance;
					}	
				}
			}

			if (standingOnObjectIsFound)
			{
				// An upward external force wins over ground contact: the vertical move becomes
				// force times fixed step and the body is reported neither grounded nor falling.
				if (_externalForce.y > 0)
				{
					_newPosition.y = _externalForce.y * Time.fixedDeltaTime;
					State.IsCollidingBelow = false;
					State.IsFalling = false;
					return;
				}
				
				StandingOn = _belowHitsStorage[closestDistanceIndex].collider.gameObject;
				StandingOnCollider = _belowHitsStorage[closestDistanceIndex].collider;
				if (_horizontalMovement && _horizontalMovement.IsOnSlipperyTerrain)
				{
					_friction = SlipperyTerrainFriction;
				}

				// we immediately adjust the character's position to avoid jitter
				_movingPlatformTest = StandingOn.GetComponentNoAlloc<MovingSpeed>();
				// The MovingSpeed may sit on the standing object or on its direct parent; no
				// further ancestors are searched.
				if (_movingPlatformTest == null && StandingOn.transform.parent != null)
				{
					_movingPlatformTest = StandingOn.transform.parent.gameObject.GetComponentNoAlloc<MovingSpeed>();
				}

				if (_movingPlatformTest != null)
				{
					// Attaching again is skipped while standing on the same platform collider, so
					// gravity and state are not reset every step.
					if (StandingOnCollider != _movingCollider)
					{
						AttachToMovingPlatform(_movingPlatformTest.GetComponent<MovingSpeed>(), StandingOnCollider);
					}
				}
				else
				{
					DetachFromMovingPlatform();
				}
				
				State.IsCollidingBelow = true;
				State.IsFalling = false;
            
				// With height 2, newY is 1; a fall of 0.3 gives a ray of 1.3 + RayOffset. A hit at
				// 1.1 gives -0.1, which is at least -0.3, so the move is shortened to land on the
				// surface.
				float distanceFromBottom = -smallestDistance + newY;
				// we check if we're still the closest one
				if ( distanceFromBottom >= _newPosition.y )
				{
					_newPosition.y = distanceFromBottom;
				}
			}
			else
			{
				State.IsCollidingBelow = false;
				DetachFromMovingPlatform();
			}

			StickToSlope();
		}
		
        /// <summary>
        /// Casts upward from mid-height at the predicted position, ignoring one-way layers, and
        /// clamps an upward move to the room under the nearest ceiling. Pushable objects skip it
        /// unless rising. A ceiling hit while grounded cancels the whole move and marks the side
        /// being moved toward.
        /// </summary>
        protected override void CastRaysAbove()
        {
	        if (IsPushableObject
	            && _newPosition.y <= 0)
	        {
		        return;
	        }
	        // we determine the origin of our rays, the length they need to be cast on and their number
	        float newY = 0.5f * _boundsHeight;
	        _aboveRayCastStart = _boundsTopLeftCorner - (Vector2)transform.up * (newY);
	        _aboveRayCastEnd = _boundsTopRightCorner - (Vector2)transform.up * (newY);
        
	        // we adjust the origin of our rays to take horizontal movement into account */
	        _aboveRayCastStart += (Vector2)transform.right * (_newPosition.x + _movingPlatformPositionDelta.x);
	        _aboveRayCastEnd += (Vector2)transform.right * (_newPosition.x + _movingPlatformPositionDelta.x);
	        
	        float newVertical = newY + RayOffset;
	        // we check that we're not moving up
	        if (_newPosition.y > 0)
	        {
		        newVertical += _newPosition.y;
	        }
	        else
	        {
		        newY -= _newPosition.y;
		        // if we're on a moving platform, we need to add the platform's movement */
		        _aboveRayCastStart += (Vector2)transform.up * (_newPosition.y);
		        _aboveRayCastEnd += (Vector2)transform.up * (_newPosition.y);
	        }
	        
	        bool aboveObjectIsFound = false;
	        var closestDistanceIndex = 0;
	        var smallestDistance = float.MaxValue;
	        for (var i = 0; i < NumberOfVerticalRays; i++)
	        {
		        var rayOriginPoint = Vector2.Lerp( _aboveRayCastStart, _aboveRayCastEnd, ((float)i / (float)(NumberOfVerticalRays-1)));
		        _aboveHitsStorage[i] = RaycastSkipIgnored(rayOriginPoint, transform.up, newVertical,
		        PlatformMask & ~OneWayPlatformMask & ~MovingOneWayPlatformMask, Color.green, Parameters.DrawRaycastsGizmos);
		        if (_aboveHitsStorage[i].collider)
		        {
			        if (_aboveHitsStorage[i].distance < smallestDistance)
			        {
				        // we check if the closest hit point is inside our bounding box, if so, we ignore the detection
				        if (_aboveHitsStorage[i].collider.OverlapPoint(rayOriginPoint))
				        {
					        continue;
				        }
				        aboveObjectIsFound = true;
				        closestDistanceIndex = i;
				        smallestDistance = _aboveHitsStorage[i].distance;
			        }
		        }

	        }
	        
	        // Room above the head is the hit distance minus the reference height. With height 2
	        // and a rise of 0.5, a hit at 1.2 leaves 0.2, so the rise is cut to 0.2.
	        if (aboveObjectIsFound && smallestDistance - newY <= _newPosition.y)
	        {
		        _newPosition.y = smallestDistance - newY;
		        State.IsCollidingAbove = true;
		        CurrentWallAbove = _aboveHitsStorage[closestDistanceIndex].collider.gameObject;

		        // if the character is going down a slope and is about to jump
		        if ( State.IsCollidingBelow )
		        {
			        if ( _newPosition.x > 0 )
			        {
				        State.IsCollidingRight = true;
			        }
			        else if (_newPosition.x < 0)
			        {
				        State.IsCollidingLeft = true;
			        }
			        _newPosition = Vector2.zero;
		        }
	        }
        }

        /// <summary>
        /// Pulls the body down onto a slope it walks off, using two rays from the predicted bottom
        /// corners. It does nothing when sticking is off, the body was airborne, slopes are
        /// disabled, an upward force is pending, a moving platform is attached, or the body is in
        /// water.
        /// </summary>
        protected override void StickToSlope()
		{
			if (!StickWhenWalkingDownSlopes || !State.WasGroundedLastFrame || Parameters.MaximumSlopeAngle == 0 || _externalForce.y > 0 || _movingPlatform != null || IsInWater)
			{
				return;
			}

			// we cast a ray down to detect our current slope's angle
			var raysLength = Mathf.Abs(_newPosition.x * _maximumSlopeFactor) + RayOffset;
			if (_newPosition.y > 0)
			{
				// if we're on a moving platform, we increase our down ray length by our delta y
				raysLength += (_newPosition.y);
			}

			_stickRaycastLeftOrigin = _boundsBottomLeftCorner + _newPosition + (Vector2) transform.up * RayOffset;
			_stickRaycastRightOrigin = _boundsBottomRightCorner + _newPosition + (Vector2) transform.up * RayOffset;

			_stickRaycastLeft =
				RaycastSkipIgnored(_stickRaycastLeftOrigin, -transform.up, raysLength, PlatformMask, Color.white, Parameters.DrawRaycastsGizmos);
			
			_stickRaycastRight =
				RaycastSkipIgnored(_stickRaycastRightOrigin, -transform.up, raysLength, PlatformMask, Color.white, Parameters.DrawRaycastsGizmos);

			float slopeDifference = float.MinValue;
			
			// The higher of the two hit points wins, so the body settles on the nearer ground
			// below either corner.
			if ((_stickRaycastLeft) && (_stickRaycastLeft.point.y > slopeDifference))
			{
				slopeDifference = _stickRaycastLeft.point.y;
			}
			
			if ((_stickRaycastRight) && (_stickRaycastRight.point.y > slopeDifference))
			{
				slopeDifference = _stickRaycastRight.point.y;
			}
			
			
			if (slopeDifference > float.MinValue)
			{
				// The vertical move becomes the hit height minus the current bottom y, so feet at
				// y 0 with hits at -0.1 and -0.15 give a move of -0.1.
				_newPosition.y = slopeDifference - _boundsBottomLeftCorner.y;
				State.IsCollidingBelow = true;
			}			
		}
		
		/// <summary>
		/// Turns this step's clamped displacement back into a velocity for the next step, so a dx
		/// of 0.1 over a 0.02 s step becomes 5 units/s. When the delta time is not positive, the
		/// previous speed is kept.
		/// </summary>
		protected override void ComputeNewSpeed()
		{
			// we compute the new speed based on the character's position delta
			if (Time.deltaTime > 0)
			{
				_speed = _newPosition / Time.deltaTime;
			}

			if (!State.OnAMovingPlatform)
			{
				// The MaxVelocity clamp is skipped while attached, so platform carry is not
				// limited by it.
				_speed.x = Mathf.Clamp(_speed.x, -Parameters.MaxVelocity.x, Parameters.MaxVelocity.x);
				_speed.y = Mathf.Clamp(_speed.y, -Parameters.MaxVelocity.y, Parameters.MaxVelocity.y);
			}

			// Vertical speed is zeroed only on the first step touching a ceiling, not on each step
			// spent under it.
			if (!State.WasTouchingTheCeilingLastFrame && State.IsCollidingAbove)
			{
				_speed.y = 0;
			}
		}
		
		/// <summary>
		/// Resizes the collider (and the hitbox if any) to the new size, keeping its bottom in place.
		/// </summary>
		public bool TryResizeCollider(Vector2 newSize)
		{
			// Returns false and changes nothing when the size already matches.
			if (_currentColliderSize == newSize)
			{
				return false;
			}
            
			// The offset keeps the original bottom edge in place: with original height 2, original
			// offset 0 and a new height 1, the offset is 0 - (2 - 1)/2 = -0.5, so the bottom stays
			// at -1. The offset's x becomes 0.
			float newColliderVerticalOffset = _originalColliderOffset.y-(_originalColliderSize.y - newSize.y)/2;

			_currentColliderSize = newSize;
			_currentColliderOffset = newColliderVerticalOffset * Vector3.up;	

			_boxCollider.size = _currentColliderSize;
			_boxCollider.offset = _currentColliderOffset;
			
			if (_hitboxCollider != null)
			{
				_hitboxCollider.size = _currentColliderSize;
				_hitboxCollider.offset = _currentColliderOffset;	
			}

			return true;
		}
		
		/// <summary>
		/// Resets the collider's height to its original value.
		/// </summary>
		public bool TryResetColliderSize()
		{
			// Returns false when already at the original size; otherwise it restores both the
			// stored and the live size and offset, including the hitbox.
			if (_currentColliderSize == _originalColliderSize)
			{
				return false;
			}
			
			_currentColliderSize = _originalColliderSize;
			_currentColliderOffset = _originalColliderOffset;	

			_boxCollider.size = _currentColliderSize;
			_boxCollider.offset = _currentColliderOffset;
			
			if (_hitboxCollider != null)
			{
				_hitboxCollider.size = _currentColliderSize;
				_hitboxCollider.offset = _currentColliderOffset;	
			}

			return true;
		}
		
		
		/// <summary>
		/// Checks whether the body can grow back by casting up from both current top corners,
		/// through the missing height less 0.0001. One-way layers are masked out, so they never
		/// block growth. With original height 2 and current height 1, the rays are 0.9999 long; a
		/// hit on either one returns false.
		/// </summary>
		public override bool CanGoBackToOriginalSize()
		{
			if (_currentColliderSize == _originalColliderSize)
			{
				return true;
			}
            
			float distance = _originalColliderSize.y-_boundsHeight - 0.0001f;
            
			// A current height at or above the original one needs no clearance.
			if (distance < 0) 
			{ 
				return true; 
			}

			_originalSizeRaycastOrigin = _boundsTopLeftCorner;

			// we now use the direction to cast our rays
			var hit1= MMDebug.RayCast(_originalSizeRaycastOrigin, transform.up,
				distance,
				PlatformMask & ~OneWayPlatformMask & ~MovingOneWayPlatformMask
				,Color.cyan, Parameters.CanGoBackToOriginalSizeGizmos);

			// we cast our left rays
			_originalSizeRaycastOrigin = _boundsTopRightCorner;

			// we now use the direction to cast our rays
			var hit2= MMDebug.RayCast(_originalSizeRaycastOrigin, transform.up,
				distance,
				PlatformMask & ~OneWayPlatformMask & ~MovingOneWayPlatformMask
				,Color.cyan, Parameters.CanGoBackToOriginalSizeGizmos);

			// if any of those two rays has hit something, it means we can't resize our collider to its original size
			if (hit1 || hit2)
			{
				return false;
			}

			return true;
		}
		/// <summary>
		/// In the editor, outlines active polygon and edge one-way colliders from their points
		/// shifted by the object position, then draws the removal circle and the activation area
		/// from the last SetActivePlatforms.
		/// </summary>
		private void OnDrawGizmos()
		{
			if (Parameters.PlatformCollidersGizmos)
			{
				Gizmos.color = Color.red;
				foreach (var col in _activeOneWayPlatformColliders)
				{
					if (col.GetType() == typeof(PolygonCollider2D))
					{
						PolygonCollider2D myCol = (PolygonCollider2D)col;
						for (int j = 0; j < myCol.points.Length - 1; j++)
						{
							Gizmos.DrawLine(myCol.points[j] + (Vector2) myCol.gameObject.transform.position, (Vector2)myCol.gameObject.transform.position + myCol.points[j+1]);
						}
					}
					else if (col.GetType() == typeof(EdgeCollider2D))
					{	
						EdgeCollider2D myCol = (EdgeCollider2D)col;
						for (int j = 0; j < myCol.points.Length - 1; j++)
						{
							Gizmos.DrawLine(myCol.points[j] + (Vector2) myCol.gameObject.transform.position, (Vector2)myCol.gameObject.transform.position + myCol.points[j+1]);
						}
					}
				}

				Gizmos.color = new Color(1f, 0f, 0f, 1f);
				Gizmos.DrawWireSphere(_activeOneWayPlatformRemovePosition, _activeOneWayPlatformRemoveCheckRadius);

				Gizmos.color = new Color(0f, 1f, 0f, 1f);
				Gizmos.DrawLine(_activeOneWayPlatformCheckTopLeft, new Vector2(_activeOneWayPlatformCheckBottomRight.x, _activeOneWayPlatformCheckTopLeft.y));
				Gizmos.DrawLine(new Vector2(_activeOneWayPlatformCheckBottomRight.x, _activeOneWayPlatformCheckTopLeft.y), _activeOneWayPlatformCheckBottomRight);
				Gizmos.DrawLine(_activeOneWayPlatformCheckBottomRight, new Vector2(_activeOneWayPlatformCheckTopLeft.x, _activeOneWayPlatformCheckBottomRight.y));
				Gizmos.DrawLine(new Vector2(_activeOneWayPlatformCheckTopLeft.x, _activeOneWayPlatformCheckBottomRight.y), _activeOneWayPlatformCheckTopLeft);
			}
		}

		public virtual BoxCollider2D GetBoxCollider()
		{
			return _boxCollider;
		}

		/// <summary>
		/// Changes only the stored size used for bounds and later resets; the BoxCollider2D keeps
		/// its size until a resize call writes it.
		/// </summary>
		public virtual void SetOriginalColliderSize(Vector2 colliderSize, bool resetCurrent = true)
		{
			_originalColliderSize = colliderSize;

			if (resetCurrent)
			{
				_currentColliderSize = _originalColliderSize;	
			}
		}
		
		/// <summary>
		/// Like SetOriginalColliderSize but for the offset; the collider's offset is untouched
		/// here.
		/// </summary>
		public virtual void SetOriginalColliderOffset(Vector2 colliderOffset, bool resetCurrent = true)
		{
			_originalColliderOffset = colliderOffset;

			if (resetCurrent)
			{
				_currentColliderOffset = _originalColliderOffset;	
			}
		}
        #region EVENT_MANAGEMENT
		/// <summary>
		/// For a moving-platform-layer trigger whose MovingSpeed squashes characters, the
		/// platform's velocity sign and its side relative to the character centre tell which
		/// contact it is. A platform moving right whose centre is left of the character counts as a
		/// left wall; one moving up from below counts as ground. These are stored and merged by
		/// EveryFrame.
		/// </summary>
		protected override void OnTriggerEnter2D(Collider2D collider)
		{
			if (MovingPlatformMask.Contains(collider.gameObject.layer))
			{
				MovingSpeed movingSpeed = collider.GetComponent<MovingSpeed>();

				if (movingSpeed == null && collider.transform.parent != null)
				{
					movingSpeed = collider.transform.parent.GetComponent<MovingSpeed>();
				}

				if (movingSpeed)
				{
					if (movingSpeed.SquashCharacters)
					{
						if (movingSpeed.CurrentSpeed.x > 0 && collider.bounds.center.x < ColliderCenterPosition.x)
						{
							_Physics2D_CurrentWallLeft = collider.gameObject;
						}
						else if (movingSpeed.CurrentSpeed.x < 0 && collider.bounds.center.x > ColliderCenterPosition.x)
						{
							_Physics2D_CurrentWallRight = collider.gameObject;
						}
						
						if (movingSpeed.CurrentSpeed.y > 0 && collider.bounds.center.y < ColliderCenterPosition.y)
						{
							_Physics2D_StandingOn = collider.gameObject;
						}
						else if (movingSpeed.CurrentSpeed.y < 0 && collider.bounds.center.y > ColliderCenterPosition.y)
						{
							_Physics2D_CurrentWallAbove = collider.gameObject;
						}	
					}
				}
			}
			
			// Physics-volume overrides from the base run only when this flag allows them, on both
			// enter and exit.
			if (AllowOverrideControllerParametersByPhysicsVolume)
			{
				base.OnTriggerEnter2D(collider);	
			}
			
		}
		
		protected override void OnTriggerExit2D(Collider2D collider)
		{
			if (AllowOverrideControllerParametersByPhysicsVolume)
			{
				base.OnTriggerExit2D(collider);
			}
		}

		/// <summary>
		/// Empty override, so no collision-hit handling runs.
		/// </summary>
		protected override void OnCorgiColliderHit()
        {
        
        }
        #endregion

		/// <summary>
		/// Clears the cached hits and colliders
		/// </summary>
		protected virtual void onDestroy()
		{	
			Array.Clear(_activeOneWayPlatformCheckHits,0, _activeOneWayPlatformCheckHits.Length);
			Array.Clear(_activeOneWayPlatformRemoveCheckHits,0, _activeOneWayPlatformRemoveCheckHits.Length);
			_activeOneWayPlatformColliders.Clear();
			
			
			Array.Clear(_sideHitsStorageOpposite,0,_sideHitsStorageOpposite.Length);
			_contactListOpposite.Clear();
		}

		/// <summary>
		/// All bound getters return world-space values from the most recent SetRaysParameters.
		/// </summary>
		public Vector2 GetBoundsCenterPoint()
		{
			return _boundsCenter;
		}
		
		public Vector2 GetBottomBoundsLeftPoint()
		{
			return _boundsBottomLeftCorner;
		}
		
		public Vector2 GetBottomBoundsRightPoint()
		{
			return _boundsBottomRightCorner;
		}
		
		public Vector2 GetTopBoundsLeftPoint()
		{
			return _boundsTopLeftCorner;
		}
		
		public Vector2 GetTopBoundsRightPoint()
		{
			return _boundsTopRightCorner;
		}
		
		public float GetBoundsWidth()
		{
			return _boundsWidth;
		}
		
		public float GetBoundsHeight()
		{
			return _boundsHeight;
		}

		/// <summary>
		/// Moves the transform directly and zeroes the force, the pending move and State, so the
		/// next step starts with no carried velocity.
		/// </summary>
		public void Teleport(Vector3 teleportPosition)
		{
			transform.position = teleportPosition;
			SetForce(Vector2.zero);
			_newPosition = Vector2.zero;
			State.Reset();
		}

		/// <summary>
		/// These checks read StandingOn from the last step and test it against one layer mask each;
		/// if masks overlap, more than one can be true.
		/// </summary>
		public bool IsOnPlatform()
		{
			if (StandingOn != null && PlatformMask.Contains(StandingOn.layer))
			{
				return true;
			}

			return false;
		}

		public bool IsOnOneWayPlatform()
		{
			if (StandingOn != null && OneWayPlatformMask.Contains(StandingOn.layer))
			{
				return true;
			}

			return false;
		}
		
		public bool IsOnMovingPlatform()
		{
			if (StandingOn != null && MovingPlatformMask.Contains(StandingOn.layer))
			{
				return true;
			}

			return false;
		}
		
		public bool IsOnMovingOneWayPlatform()
		{
			if (StandingOn != null && MovingOneWayPlatformMask.Contains(StandingOn.layer))
			{
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Only when there is a wall collider and the body stands on a TilemapChunk. It scans
		/// BGLevelManager's whitebox tilemaps for the first whose cells left or right of the body's
		/// cell hold data other than UInt32.MaxValue. It then reads the cell one row up on the
		/// requested side, returning false only if that equals UInt32.MaxValue.
		/// </summary>
		public bool IsStairWallJump(bool isDirectionToLeft)
		{
			if (CurrentWallCollider
			    && StandingOn != null
			    && StandingOn.GetComponent<CreativeSpore.SuperTilemapEditor.TilemapChunk>() != null)
			{
				CreativeSpore.SuperTilemapEditor.STETilemap whiteboxTilemap = null;
				int tile2XWhiteboxCoord = 0;
				int tile2YWhiteboxCoord = 0;
				// If no tilemap causes a break, the last one scanned and its coordinates are used;
				// with an empty list the variable stays null and the method returns false.
				for (int i = 0; i < BGLevelManager.Instance.WhiteboxTilemaps.Count; i++)
				{
					whiteboxTilemap = BGLevelManager.Instance.WhiteboxTilemaps[i];
					tile2XWhiteboxCoord = CreativeSpore.SuperTilemapEditor.TilemapUtils.GetGridX(whiteboxTilemap, whiteboxTilemap.transform.InverseTransformPoint(transform.position));
					tile2YWhiteboxCoord = CreativeSpore.SuperTilemapEditor.TilemapUtils.GetGridY(whiteboxTilemap, whiteboxTilemap.transform.InverseTransformPoint(transform.position));
					uint tileData = whiteboxTilemap.GetTileData(tile2XWhiteboxCoord + 1, tile2YWhiteboxCoord);
					uint tileData2 = whiteboxTilemap.GetTileData(tile2XWhiteboxCoord - 1, tile2YWhiteboxCoord);

					if (tileData != UInt32.MaxValue || tileData2 != UInt32.MaxValue)
					{
						break;
					}
				}
				
				if (whiteboxTilemap != null)
				{
					var tile0XWhiteboxCoord = tile2XWhiteboxCoord;
					var tile0YWhiteboxCoord = tile2YWhiteboxCoord + 1;
				
					if (isDirectionToLeft)
					{
						tile0XWhiteboxCoord -= 1;
					}
					else
					{
						tile0XWhiteboxCoord += 1;
					}
								        
					uint top0Data = whiteboxTilemap.GetTileData(tile0XWhiteboxCoord, tile0YWhiteboxCoord);


					if (top0Data == UInt32.MaxValue)
					{
						return false;
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Disables the first BoxCollider2D on this object and re-enables it after delay seconds
		/// through Invoke, which finds the method by its name string, so renaming
		/// EnableColliderAfterDelay breaks it.
		/// </summary>
		public void DisableColliderForMoment(float delay)
        {
			GetComponent<BoxCollider2D>().enabled = false;
			Invoke("EnableColliderAfterDelay", delay);
		}

		protected void EnableColliderAfterDelay()
		{
			GetComponent<BoxCollider2D>().enabled = true;
		}
	}
}
