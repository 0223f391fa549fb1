/*
 * Base rope that hangs NoOfSegments segments straight down from its transform, each keeping a
 * current and a previous position. Each FixedUpdate, unless the rope is frozen, copies those
 * positions into a LineRenderer, an EdgeCollider2D and the optional end cap. Player triggers hand
 * the rope to BGCharacterRope.OnRopeEnter, and touching a frozen rope records an impulse segment
 * and unfreezes it. The virtual hooks that return false or 0 here are defaults for subclasses;
 * nothing here moves the segments after Initialization.
 */
using UnityEngine;
using System.Collections.Generic;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class Rope : MonoBehaviour
    {
        [Header("Behaviour - Change before play only")]
        public int NoOfSegments = 20;

        public float RopeWidth = 0.1f;
        public float RopeSegLenght = 0.1f;

        [Range(0.01f, 0.1f)]
        public float ShakeForce = 0.1f;     // pushing rope force

        public float MinimumDistanceFromRopeAnchor = 0.1f;

        public float MaximumDistanceFromRopeBottom = 0.1f;

        public float JumpImpulseMultiplier = 1f;

        public float ChainSwingRestriction = 1f;

        /// <summary>
        /// _forceGravity starts at the without-Yui value, and nothing here switches it.
        /// </summary>
        public Vector2 forceGravityWithYui = new Vector2(0f, -2f);
        public Vector2 forceGravityWithoutYui = new Vector2(0f, -0.5f);

        public int ConstraintsCount = 25;

        [Range(0.1f, 1f)]
        public float TensionWhenOnRope = 0.4f;

        [HideInInspector]
        public RopeTypes RopeType;
        public Transform StartOfRope;   // rope anchor
        public Transform EndOfRopeCap;

        /// <summary>
        /// Applied only when EndOfRopeCap is set: with 20 segments and a value of 3, 17 points are
        /// drawn and the cap sits on the 17th.
        /// </summary>
        public int VisuallyShortenBySegments;
        
        
        [Header("Yui On Rope")]
        public float VerticalOffset;
        
        [Header("Sounds")]
        public string ClimbingSfxName;
        public string ImpulseSfxName;

        private EdgeCollider2D _edgeCollider;
        private LineRenderer _lineRenderer;   //One way to draw the rope
        protected Vector3[] _ropePositions;
        private Vector2[] _ropePositionsCollider; // for edge collider
        /// <summary>
        /// Number of bottom segments left out of the edge collider, computed as
        /// (int)(MaximumDistanceFromRopeBottom / RopeSegLenght); the defaults give 1, so the
        /// collider has 19 points.
        /// </summary>
        private int _numberOfEdgeColliderBottomSegmentRemoved;
        
        protected struct RopeSegment
        {
            public Vector2 PosNow;
            public Vector2 PosOld;

            public RopeSegment(Vector2 pos)
            {
                PosNow = pos;
                PosOld = pos;
            }

        }

        [HideInInspector]
        protected List<RopeSegment> _ropeSegments = new List<RopeSegment>();
        
        
        protected BGCharacterRope _characterRope;
     
        protected Vector2 _forceGravity; //for "gravity" of the rope not for the rope itself

        // shake section
        protected bool _ropeIsFrozen;
        protected bool _isPlayerOnRope;
        protected int _shakeSegment;
        protected bool _shakeRope;
        
        protected float _ropeLenght;
        protected int _ropePositionsLength;    
        
        [HideInInspector]
        public enum RopeTypes { Vertical, Horizontal, ZipLine }
        
        //setup rope for drawing and physics
        public virtual void Start()
        {
            Initialization();
        }
        
        public virtual void FixedUpdate()
        {
            // Freezing only stops the copying into the renderer and collider; the segment data is
            // unchanged.
            if (!_ropeIsFrozen)
            {
                DrawRope();
            }
            
        }
  
        public virtual void Initialization()
        {
            // Overrides any inspector value, so the anchor is always this transform.
            StartOfRope = transform; 
            _lineRenderer = GetComponent<LineRenderer>();   //Added Line renderer to seems line to connect each segment
            _edgeCollider = GetComponent<EdgeCollider2D>();
            _forceGravity = forceGravityWithoutYui;
            
            Vector3 ropeStartPoint = StartOfRope.position;
            
            _ropePositionsLength = EndOfRopeCap ? NoOfSegments - VisuallyShortenBySegments : NoOfSegments; 
            
            _ropePositions = new Vector3[_ropePositionsLength];
            _numberOfEdgeColliderBottomSegmentRemoved = (int) (MaximumDistanceFromRopeBottom / RopeSegLenght);
            _ropePositionsCollider = new Vector2[NoOfSegments - _numberOfEdgeColliderBottomSegmentRemoved];
            
            // Segments start in a vertical line RopeSegLenght apart; with the defaults the last
            // one is 1.9 units below the anchor.
            for (int i = 0; i < NoOfSegments; i++)         
            {
                _ropeSegments.Add(new RopeSegment(ropeStartPoint));
                ropeStartPoint.y -= RopeSegLenght;
            }
        }
        
        public virtual void DrawRope()
        {
            _lineRenderer.startWidth = RopeWidth;
            _lineRenderer.endWidth = RopeWidth;

            for (int i = 0; i < NoOfSegments; i++)
            {
                if (i < NoOfSegments - _numberOfEdgeColliderBottomSegmentRemoved)
                {
                    // Edge collider points are stored as offsets from this transform's position.
                    _ropePositionsCollider[i] = new Vector2(_ropeSegments[i].PosNow.x - transform.position.x, _ropeSegments[i].PosNow.y - transform.position.y);
                }

                if (i < _ropePositionsLength)
                {
                    _ropePositions[i] = _ropeSegments[i].PosNow;
                }
            }
            
            _lineRenderer.positionCount = _ropePositionsLength;
            _lineRenderer.SetPositions(_ropePositions);
            
            
            _edgeCollider.points = _ropePositionsCollider;      
                
            // Needs at least two drawn positions, since the angle uses the last two.
            if (EndOfRopeCap != null)
            {
                EndOfRopeCap.position = new Vector3(_ropeSegments[_ropePositionsLength - 1].PosNow.x,_ropeSegments[_ropePositionsLength - 1].PosNow.y, 0); 
                    
                // The asin of the horizontal offset over the link length gives the tilt of the
                // last drawn link in degrees, between -90 and 90; a straight hanging rope gives 0.
                float angle = (180f / Mathf.PI) *
                              Mathf.Asin((_ropeSegments[_ropePositionsLength - 2].PosNow.x - _ropeSegments[_ropePositionsLength - 1].PosNow.x)/
                                         Vector2.Distance(_ropeSegments[_ropePositionsLength - 2].PosNow, _ropeSegments[_ropePositionsLength - 1].PosNow));

                // When the previous point is lower, the link points upward and the angle is
                // mirrored into the other half-circle. For example, a link pointing straight up
                // gives 0, and because Mathf.Sign(0) is 1, the result becomes 180.
                if (_ropeSegments[_ropePositionsLength - 2].PosNow.y < _ropeSegments[_ropePositionsLength - 1].PosNow.y)
                {
                    angle = -angle + Mathf.Sign(angle)*180f;
                }
                
                EndOfRopeCap.eulerAngles = new Vector3(0,0,-angle);
            }
        }
        
        public virtual void AddImpulseToRope(Transform collidedObjectTransform)
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(ImpulseSfxName, gameObject);
            
            float hitDistance = Vector2.Distance(collidedObjectTransform.position, StartOfRope.position);
            // Index of the segment nearest the contact; a hit 0.75 units from the anchor with
            // 0.1-unit segments gives 7.
            _shakeSegment =  (int)(hitDistance / RopeSegLenght);
            _shakeRope = true;

            UnFreezeRope();
        }

        public void FreezeRope()
        {
            _ropeIsFrozen = true;
        }

        public void UnFreezeRope()
        {
            _ropeIsFrozen = false;
        }
        
        public virtual bool SetHingeJoint(GameObject player) { return false; }

        public bool IsPlayerOnTheRope()
        {
            return _isPlayerOnRope;
        }
        
        /// <summary>
        /// With the defaults, 20 segments of 0.1 give a length of 2.
        /// </summary>
        public void SetRopeLenght()
        {
            _ropeLenght = NoOfSegments * RopeSegLenght;
        }

        public virtual void UpdateInputRope(float input) { }
        
        public virtual void UpdateRopeMovement(float distance, bool reversed) { }

        public virtual void NotOnRope() { }
        
        public virtual float GetMaximumSegmentAnchorFromStart() { return 0; }
        
        public virtual float GetMinimumSegmentAnchorFromStart() { return 0; }

        public virtual float GetCurrentPlayersPositionInUnits() { return 0; }

        public virtual void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.gameObject.CompareTag("Player"))
            {
                BGCharacterRope characterRope = collider.gameObject.GetComponent<BGCharacterRope>();
                // Entry requires the player to be off this rope, holding no rope, and within the
                // 0.02 collision tolerance.
                if (characterRope &&
                    !_isPlayerOnRope &&
                    characterRope.CurrentRope == null &&
                    characterRope.CheckIsCollidingWithRope(GetComponent<Collider2D>(), 0.02f))
                {
                    characterRope.OnRopeEnter(this, null);
                }
                
                // Happens only on first contact; OnTriggerStay2D never adds an impulse.
                if (_ropeIsFrozen)
                {
                    AddImpulseToRope(collider.transform);
                }
            }
        }
        
        public virtual void OnTriggerStay2D(Collider2D collider)
        {
            if (collider.gameObject.CompareTag("Player"))
            {
                BGCharacterRope characterRope = collider.gameObject.GetComponent<BGCharacterRope>();
                if (characterRope &&
                    !_isPlayerOnRope &&
                    characterRope.CurrentRope == null &&
                    characterRope.CheckIsCollidingWithRope(GetComponent<Collider2D>(), 0.02f))
                {
                    characterRope.OnRopeEnter(this, null);
                }
            }
        }

        protected virtual void OnDisable()
        {
            
        }

    }
}
