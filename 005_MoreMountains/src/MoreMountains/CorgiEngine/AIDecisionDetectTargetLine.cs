/*
 * Decides whether a target collider lies along straight lines from this character, using Physics2D
 * ray or box casts sized in tiles. Initialization caches the Character and BGCorgiController that
 * every Decide reads, so it must run first. DetectTarget casts left and right according to
 * DetectionDirection and facing, then down and up, keeping the hit from the last successful cast.
 * It then applies the obstacle, hole and grounded filters before writing Result.
 */
using UnityEngine;
using MoreMountains.Tools;
using System;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Casts horizontal and/or vertical lines for colliders on TargetLayer. A hit is then rejected
    /// if an obstacle is nearer, if AvoidFalling finds no ground ahead, or if IsTargetGrounded is
    /// set and the target is airborne.
    /// </summary>
    public class AIDecisionDetectTargetLine : AIDecision
    {
        /// the possible ray length detection approaches : standard raycast or boxcast
        public enum DetectMethods { Ray, WideRay }
        /// <summary>
        /// Front and Back are relative to the current facing; Down, Up and BothDownUp ignore
        /// facing.
        /// </summary>
        public enum DetectionDirections { Front, Back, BothFrontBack, Down, Up, BothDownUp }
        /// <summary>
        /// Cast thickness in tiles, used by WideRay; each tile is converted as 32 / 100 = 0.32
        /// world units.
        /// </summary>
        public float RayWidthInTiles = 1f;
        /// <summary>
        /// Cast length in tiles; 10 gives 10 * 32 / 100 = 3.2 world units for every cast.
        /// </summary>
        public float DetectionDistanceInTiles = 10f;
        /// <summary>
        /// Only half of x is applied, mirrored toward the facing side; y is applied in full.
        /// </summary>
        public UnityEngine.Vector3 DetectionOriginOffset = new UnityEngine.Vector3(0f, 0f, 0f);

        public DetectMethods DetectMethod = DetectMethods.Ray;
        public DetectionDirections DetectionDirection = DetectionDirections.BothFrontBack;
        public LayerMask TargetLayer;
        public LayerMask ObstaclesLayer;
        /// <summary>
        /// When true, a hit is refused if the downward probe set by HoleDetectionOffset and
        /// HoleDetectionRaycastLength finds no platform.
        /// </summary>
        public bool AvoidFalling = false;
        /// <summary>
        /// Chooses between the first player's BGCorgiController and TargetObject's for the
        /// IsTargetGrounded test.
        /// </summary>
        public bool SetPlayerAsTargetObject = false;
        public GameObject TargetObject = null;
        /// <summary>
        /// When true, a hit succeeds only if the chosen target's controller reports IsGrounded; a
        /// null TargetObject, or one without BGCorgiController, fails.
        /// </summary>
        public bool IsTargetGrounded = false;
        /// <summary>
        /// x is pushed along the facing direction and y is added as is, both relative to the cast
        /// origin.
        /// </summary>
        public UnityEngine.Vector3 HoleDetectionOffset = new UnityEngine.Vector3(0f, 0f, 0f);
        public float HoleDetectionRaycastLength = 1f;

        public Color GizmoColor = Colors.Green;
        public Color GizmoColor2 = Colors.Gold;
        public Color GizmoColorHole = Colors.White;

        protected UnityEngine.Color _gizmosColor = UnityEngine.Color.yellow;
        /// <summary>
        /// Reused for the horizontal and then the vertical box; both axes are reassigned on each
        /// call before use.
        /// </summary>
        protected UnityEngine.Vector2 _boxcastSize = UnityEngine.Vector2.zero;
    

        // Variables ---------------------------------------------------------------------------
        protected Vector2 _direction;
        protected Vector2 _facingDirection;
        /// <summary>
        /// Distance from the cast origin to the hit point of the most recent successful cast; later
        /// compared against the obstacle ray.
        /// </summary>
        protected float _distanceToTarget;
        protected Vector2 _raycastOrigin;
        protected Character _character;
        
        protected bool _drawLeftGizmo = false;
        protected bool _drawRightGizmo = false;
        protected UnityEngine.Vector3 _gizmoCenter;
        protected UnityEngine.Vector3 _gizmoSize;
        protected bool _init = false;
        protected BGCorgiController _controller;

        /// <summary>
        /// On init we record our Character and color
        /// </summary>
        public override void Initialization()
        {
            _character = this.gameObject.GetComponent<Character>();
            _controller = this.gameObject.GetComponent<BGCorgiController>();
            // Only the alpha changes: the stored gizmo color becomes a quarter opaque.
            _gizmosColor.a = 0.25f;
            _init = true;
        }

        /// <summary>
        /// On Decide we draw a ray from the center of this object facing its direction, of length Distance and check for a player hit
        /// If the player falls within range, we return true, otherwise we return false
        /// </summary>
        /// <returns></returns>
        public override bool Decide()
        {
            return DetectTarget();
        }
        /// <summary>
        /// Casts rays from this object in its facing direction (horizontal rays), and in its vertical directions (vertical rays)
        /// to detect a Target.
        /// </summary>
        /// <returns></returns>
        protected virtual bool DetectTarget()
        {
            // Per-call state is reset first, so a miss leaves Result false and clears the gizmo
            // flags from the previous call.
            Boolean detected = false;
            Result = false;
            _distanceToTarget = 0;
            Transform detectedTransform = null;
            _drawLeftGizmo = false;
            _drawRightGizmo = false;
            // The horizontal box is half the cast length long and one RayWidth tall; 10 tiles and
            // width 1 give 1.6 by 0.32 units.
            _boxcastSize.x = DetectionDistanceInTiles * 32 / 2 / 100;
            _boxcastSize.y = RayWidthInTiles * 32 / 100;

            _facingDirection = (_character.IsFacingRight) ? Vector2.right : Vector2.left;
            // Example: offset x of 1 while facing left moves the origin 0.5 units left.
            _raycastOrigin.x = this.transform.position.x + _facingDirection.x * DetectionOriginOffset.x / 2;
            _raycastOrigin.y = this.transform.position.y + DetectionOriginOffset.y;

            RaycastHit2D raycast;
            // we cast our rays on the specified direction(s)
            if( (DetectionDirection == DetectionDirections.BothFrontBack)
                || ((DetectionDirection == DetectionDirections.Front && !_character.IsFacingRight)
                   || ((DetectionDirection == DetectionDirections.Back && _character.IsFacingRight)) )) 
            {
                if (DetectMethod == DetectMethods.Ray)
                {
                    raycast = MMDebug.RayCast(_raycastOrigin, Vector2.left, DetectionDistanceInTiles * 32 / 100, TargetLayer, GizmoColor, true);
                }
                else
                {
                    // The box center starts half a box length right of the origin, so its left
                    // edge begins at the origin before it sweeps left over the full cast length.
                    raycast = Physics2D.BoxCast(_raycastOrigin+(Vector2.right* _boxcastSize.x/2), _boxcastSize, 0f, Vector2.left, DetectionDistanceInTiles * 32 / 100, TargetLayer);
                    // These MMDebug rays only outline the swept box for debugging; their hits are
                    // discarded.
                    MMDebug.RayCast(_raycastOrigin + Vector2.up * RayWidthInTiles * 32 / 100 / 2, Vector2.left, DetectionDistanceInTiles * 32 / 100, TargetLayer, GizmoColor, true);
                    MMDebug.RayCast(_raycastOrigin - Vector2.up * RayWidthInTiles * 32 / 100 / 2, Vector2.left, DetectionDistanceInTiles * 32 / 100, TargetLayer, GizmoColor, true);
					MMDebug.RayCast(_raycastOrigin - Vector2.up * RayWidthInTiles * 32 / 100 / 2 + Vector2.left* DetectionDistanceInTiles * 32 / 100, Vector2.up, RayWidthInTiles*32/100, TargetLayer, GizmoColor, true);
                    _drawLeftGizmo = true;
                }
                // A hit here is provisional: any later cast that also hits overwrites direction,
                // distance and transform.
                if (raycast)
                {
                    detected = true;
                    _direction = Vector2.left;
                    _distanceToTarget = Vector2.Distance(_raycastOrigin, raycast.point);
                    detectedTransform = raycast.collider.gameObject.transform;
                }
            }
           
            // Mirrors the left cast: BothFrontBack, Front while facing right, or Back while facing
            // left; with BothFrontBack both sides run and a right hit wins.
            if ((DetectionDirection == DetectionDirections.BothFrontBack)
                || ((DetectionDirection == DetectionDirections.Front && _character.IsFacingRight)
                   || ((DetectionDirection == DetectionDirections.Back && !_character.IsFacingRight))))
            {
                if (DetectMethod == DetectMethods.Ray)
                {
                    raycast = MMDebug.RayCast(_raycastOrigin, Vector2.right, DetectionDistanceInTiles * 32 / 100, TargetLayer, GizmoColor2, true);
                }
                else
                {
                    // The box center starts half a length left of the origin, so its right edge
                    // begins there.
                    raycast = Physics2D.BoxCast(_raycastOrigin - (Vector2.right * _boxcastSize.x / 2), _boxcastSize, 0f, Vector2.right, DetectionDistanceInTiles * 32 / 100, TargetLayer);
                    MMDebug.RayCast(_raycastOrigin + Vector2.up * RayWidthInTiles * 32 / 100 / 2, Vector2.right, DetectionDistanceInTiles * 32 / 100, TargetLayer, GizmoColor2, true);
                    MMDebug.RayCast(_raycastOrigin - Vector2.up * RayWidthInTiles * 32 / 100 / 2, Vector2.right, DetectionDistanceInTiles * 32 / 100, TargetLayer, GizmoColor2, true);
                    MMDebug.RayCast(_raycastOrigin - Vector2.up * RayWidthInTiles * 32 / 100 / 2 + Vector2.right * DetectionDistanceInTiles * 32 / 100, Vector2.up, RayWidthInTiles * 32 / 100, TargetLayer, GizmoColor2, true);
                    _drawLeftGizmo = true;
                }
                if (raycast)
                {
                    detected = true;
                    _direction = Vector2.right;
                    _distanceToTarget = Vector2.Distance(_raycastOrigin, raycast.point);
                    detectedTransform = raycast.collider.gameObject.transform;
                }
            }

            // For the vertical cast, width and length swap: the box is RayWidthInTiles wide and
            // half the detection distance tall. Down and BothDownUp cast downward; Up and
            // BothDownUp cast upward.
            _boxcastSize.y = DetectionDistanceInTiles * 32 / 2 / 100;
            _boxcastSize.x = RayWidthInTiles * 32 / 100;

            if ((DetectionDirection == DetectionDirections.BothDownUp) 
                || (DetectionDirection == DetectionDirections.Down))
                
            {
                if (DetectMethod == DetectMethods.Ray)
                {
                    raycast = MMDebug.RayCast(_raycastOrigin, Vector2.down, DetectionDistanceInTiles * 32 / 100, TargetLayer, GizmoColor, true);
                }
                else
                {
                    // Vertical casts get no outline rays; only the Ray method draws them.
                    raycast = Physics2D.BoxCast(_raycastOrigin + (Vector2.down * _boxcastSize.x / 2), _boxcastSize, 0f, Vector2.down, DetectionDistanceInTiles * 32 / 100, TargetLayer);
                }
                if (raycast)
                {
                    detected = true;
                    _direction = Vector2.down;
                    _distanceToTarget = Vector2.Distance(_raycastOrigin, raycast.point);
                    detectedTransform = raycast.collider.gameObject.transform;
                }
            }

            // Up runs after Down, so with BothDownUp an upward hit replaces a downward one.
            if ((DetectionDirection == DetectionDirections.BothDownUp)
                || (DetectionDirection == DetectionDirections.Up))
            {
                if (DetectMethod == DetectMethods.Ray)
                {
                    raycast = MMDebug.RayCast(_raycastOrigin, Vector2.up, DetectionDistanceInTiles * 32 / 100, TargetLayer, GizmoColor2, true);
                }
                else
                {
                    raycast = Physics2D.BoxCast(_raycastOrigin + (Vector2.up * _boxcastSize.x / 2), _boxcastSize, 0f, Vector2.up, DetectionDistanceInTiles * 32 / 100, TargetLayer);
                }
                if (raycast)
                {
                    detected = true;
                    _direction = Vector2.up;
                    _distanceToTarget = Vector2.Distance(_raycastOrigin, raycast.point);
                    detectedTransform = raycast.collider.gameObject.transform;
                }
            }

            if (detected)
            {
                // The obstacle ray aims at the detected object's pivot rather than the hit point,
                // and spans the full distance to that pivot.
                float distance = Vector2.Distance((Vector2)detectedTransform.transform.position, _raycastOrigin); // distance between raycast and the player
                Vector2 direction = (Vector2)detectedTransform.transform.position - _raycastOrigin;
                RaycastHit2D raypost = MMDebug.RayCast(_raycastOrigin, direction.normalized, distance,
                    ObstaclesLayer, Color.yellow, true);
				
				var facingDirection = (_character.IsFacingRight) ? Vector2.right : Vector2.left;
                // The hole probe is cast on every detection, even when AvoidFalling is off; it
                // points along the character's negative local up and tests all four platform masks
                // of the controller.
                var raypostHole = MMDebug.RayCast(
                                new Vector2(_raycastOrigin.x+facingDirection.x* HoleDetectionOffset.x, _raycastOrigin.y+HoleDetectionOffset.y)
                                , -this.transform.up, HoleDetectionRaycastLength,
                    _controller.PlatformMask | _controller.MovingPlatformMask | _controller.OneWayPlatformMask | _controller.MovingOneWayPlatformMask
                    , GizmoColorHole, true);
                // An obstacle nearer than the target hit blocks detection: a hit at 2.0 units with
                // a wall at 1.2 returns false, while a wall beyond 2.0 is ignored.
                if (raypost)
                {
                    if (_distanceToTarget > raypost.distance)
                    {
                        Result = false;
                        return false;
                    }
                }

				// No platform under the probe means a drop ahead, so the target is refused when
				// AvoidFalling is on.
				if (AvoidFalling && !raypostHole)
				{
					Result = false;
					return false;
				}
                Boolean targetGroundState = false;
                // When grounding is required, the grounded state alone decides the result;
                // otherwise any unblocked hit returns true.
                if (IsTargetGrounded)
                {
                    if (SetPlayerAsTargetObject)
                    {
                        // Reads the first player's controller afresh each time; this branch never
                        // looks at TargetObject.
                        if (LevelManager.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().State.IsGrounded)
                        {
                            targetGroundState = true;
                        }
                    }
                    else
                    {
                        if (TargetObject!=null && (TargetObject.GetComponent<BGCorgiController>()!=null) && TargetObject.GetComponent<BGCorgiController>().State.IsGrounded)
                        {
                            targetGroundState = true;
                        }
                    }
                    Result = targetGroundState;
                    return targetGroundState;
                }
                Result = true;
                return true;
            }
            Result = false;
            return false;
        }
    }
}
