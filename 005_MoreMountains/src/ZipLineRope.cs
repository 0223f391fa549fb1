/*
 * Turns the Rope verlet simulation into a zip line whose hook slides from its current spot toward
 * EndOfRope while the player hangs on, or back to its starting spot when called up. Each
 * FixedUpdate lerps HookWrapper toward _zipLineTarget and sags it by HookVerticalOffset while a
 * player is carried. It then runs Simulate, which moves the segments and calls ApplyConstraint to
 * pin the start, the hook segment and the end. SetHingeJoint attaches the player and starts the
 * descent, NotOnRope detaches them, and CallUpZipLine sends the hook back. Wheel spins while the
 * hook travels.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class ZipLineRope : Rope {
    [Header ("ZipLine References")]
    public GameObject HookWrapper;
    public GameObject HoldingPointOnHook;
    public GameObject Hook;
    public ZipLineWheel Wheel;
    public Transform EndOfRope;
    /// <summary>
    /// Inspector trigger: FixedUpdate clears it and calls CallUpZipLine once.
    /// </summary>
    public bool callUp;

    [Header ("ZipLine Configuration")]
    public float CallUpZipLineSpeed = 0.001f;
    public float GoingDownZipLineSpeed = 0.001f;
    public bool StopHookWhenYuiJumpsDown = true;

    [Header ("Hook Configuration")]
    public Vector2 YuiAnchorOnHook;
    public float DistanceBetweenYuiAndHook = 0.2f;
    public float HookVerticalOffset;

    private bool _callingUpZipLine = false;
    /// <summary>
    /// Index of the rope segment that is pinned to the hook.
    /// </summary>
    private int _yuisOnRopePosition;
    private float _zipLineLerper;
    private float _zipLineVerticalOffsetLerper;
    private float _zipLineVerticalOffset;
    /// <summary>
    /// Half of the horizontal span of the rope. It decides whether the sag is growing or shrinking.
    /// </summary>
    private float _halfDistance;
    private Vector2 _segmentVelocity;
    private Vector3 _initialHookPosition;
    private Vector3 _zipLineTarget;
    private Vector3 _hookPosition;
    /// <summary>
    /// Hook position taken from the rope simulation while nobody rides and StopHookWhenYuiJumpsDown
    /// is true.
    /// </summary>
    private Vector3 _hookPositionWithoutYui;
    private GameObject _playerOnRope;
    private float _yuiRotationAngle;
    private float _zipLineSpeed = 0.005f;

    /// <summary>
    /// Speed below which an unridden, moving rope is frozen.
    /// </summary>
    private readonly float FREEZING_VELOCITY = 0.00005f;

    public override void Start() {
        RopeType = RopeTypes.ZipLine;
        // The hook segment index is set here before NoOfSegments is recomputed. NoOfSegments is
        // the distance divided by the segment length, plus one. For example, a 5 unit rope with
        // 0.25 segments gives 21.
        _halfDistance = Mathf.Abs (StartOfRope.position.x - EndOfRope.position.x) / 2;
        UpdateYuisPosition (Vector2.Distance (HookWrapper.transform.position, StartOfRope.position));
        NoOfSegments = (int)(Vector3.Distance (StartOfRope.position, EndOfRope.position) / RopeSegLenght + 1);
        // Stores the local position, which CallUpZipLine later adds to the rope's world position.
        _initialHookPosition = new Vector3 (HookWrapper.transform.localPosition.x, HookWrapper.transform.localPosition.y, HookWrapper.transform.localPosition.z);
        base.Start ();
    }

    public override void FixedUpdate () {
        if (callUp) {
            callUp = false;
            CallUpZipLine ();
        }

        if (!_ropeIsFrozen) {
            if (_isPlayerOnRope || _callingUpZipLine || !StopHookWhenYuiJumpsDown) {
                // The lerp runs from the current position with a growing fraction, so the hook
                // covers a larger share of the remaining gap on each step. Once the fraction
                // reaches 1, the hook lands on the target.
                _hookPosition = Vector3.Lerp (HookWrapper.transform.position, _zipLineTarget, _zipLineLerper);
                _zipLineLerper += _zipLineSpeed;

                // The sag grows while the hook is more than half the span from the target, shrinks
                // over the nearer half, and ends within 0.001 of the target.
                if (Mathf.Abs (_hookPosition.x - _zipLineTarget.x) > _halfDistance) {
                    _zipLineVerticalOffsetLerper += _zipLineSpeed;
                } else if (Mathf.Abs (_hookPosition.x - _zipLineTarget.x) <= 0.001f) {
                    // Only a call-up resets the lerpers and freezes the rope on arrival. A descent
                    // just stops the wheel.
                    if (_callingUpZipLine) {
                        _zipLineVerticalOffsetLerper = 0;
                        _callingUpZipLine = false;
                        _zipLineLerper = 0f;
                        FreezeRope ();
                    }
                    Wheel.StopSpinning ();
                } else {
                    _zipLineVerticalOffsetLerper -= _zipLineSpeed;
                }

                if (_isPlayerOnRope) {
                    // Mathf.Lerp clamps t to the range 0 to 1. At speed 0.001 the sag reaches its
                    // full size after 100 steps, and a negative lerper gives no sag.
                    _zipLineVerticalOffset = Mathf.Lerp (0, HookVerticalOffset, _zipLineVerticalOffsetLerper * 10f);
                } else {
                    _zipLineVerticalOffset = 0;
                }

                _hookPosition.y -= _zipLineVerticalOffset;
                HookWrapper.transform.position = _hookPosition;
                UpdateYuisPosition (Vector2.Distance (HookWrapper.transform.position, StartOfRope.position));
            } else {
                // Follows the segment position recorded by ApplyConstraint on the previous step.
                HookWrapper.transform.position = _hookPositionWithoutYui;
            }
            Simulate ();
        }
        base.FixedUpdate ();
    }

    /// <summary>
    /// Verlet step: each segment keeps its last displacement and gains gravity times
    /// fixedDeltaTime. The largest displacement is tracked so that a settling rope can be frozen.
    /// </summary>
    void Simulate () {
        float speed = 0;
        for (int i = 0; i < NoOfSegments; i++) {
            RopeSegment firstSegment = _ropeSegments[i];
            _segmentVelocity = firstSegment.PosNow - firstSegment.PosOld;
            firstSegment.PosOld = firstSegment.PosNow;
            firstSegment.PosNow += _segmentVelocity;
            firstSegment.PosNow += _forceGravity * Time.fixedDeltaTime;
            _ropeSegments[i] = firstSegment;
            if (speed < _segmentVelocity.magnitude) {
                speed = _segmentVelocity.magnitude;
            }
        }
        // A speed of exactly zero does not freeze the rope.
        if (!_isPlayerOnRope && speed < FREEZING_VELOCITY && speed != 0) {
            FreezeRope ();
        }
        for (int i = 0; i < ConstraintsCount; i++) {
            ApplyConstraint ();
        }
    }

    /// <summary>
    /// Pins the first segment to StartOfRope and the last to EndOfRope. The hook segment is either
    /// pinned to the hook or has its position read back. Each neighbouring pair is then pushed
    /// toward RopeSegLenght.
    /// </summary>
    void ApplyConstraint () {
        RopeSegment firstSegment = _ropeSegments[0];
        firstSegment.PosNow = StartOfRope.position;
        _ropeSegments[0] = firstSegment;
        RopeSegment yuisSegment = _ropeSegments[_yuisOnRopePosition];
        if (_isPlayerOnRope || _callingUpZipLine || !StopHookWhenYuiJumpsDown) {
            yuisSegment.PosNow =_hookPosition;
            _ropeSegments[_yuisOnRopePosition] = yuisSegment;
        }
        else{
            _hookPositionWithoutYui =(Vector3) yuisSegment.PosNow;
        }

        RopeSegment lastSegment = _ropeSegments[_ropeSegments.Count - 1];
        lastSegment.PosNow = EndOfRope.position;
        _ropeSegments[_ropeSegments.Count - 1] = lastSegment;

        for (int i = 0; i < NoOfSegments - 1; i++) {
            RopeSegment segment1 = _ropeSegments[i];
            RopeSegment segment2 = _ropeSegments[i + 1];

            float dist = (segment1.PosNow - segment2.PosNow).magnitude;
            Vector2 normalisedVector = Vector2.zero;
            // If the pair is too long, the direction points from segment2 toward segment1. If it
            // is too short, it points away. For example, with length 0.25 and a distance of 0.35,
            // the change is 0.1, and each segment moves 0.05 toward the other.
            if (dist > RopeSegLenght) {
                normalisedVector = (segment1.PosNow - segment2.PosNow).normalized;
            } else if (dist < RopeSegLenght) {
                normalisedVector = (segment2.PosNow - segment1.PosNow).normalized;
            }

            Vector2 changeVector = normalisedVector * Mathf.Abs (dist - RopeSegLenght);
            // Segment 0 is anchored, so the first pair moves only segment 1, by the whole change.
            if (i != 0) {
                segment1.PosNow -= changeVector * 0.5f;
                _ropeSegments[i] = segment1;
                segment2.PosNow += changeVector * 0.5f;
                _ropeSegments[i + 1] = segment2;
            } else {
                segment2.PosNow += changeVector;
                _ropeSegments[i + 1] = segment2;
            }
        }

        // The end is pinned again because the loop may have moved it.
        lastSegment = _ropeSegments[_ropeSegments.Count - 1];
        lastSegment.PosNow = EndOfRope.position;
        _ropeSegments[_ropeSegments.Count - 1] = lastSegment;
    }

    /// <summary>
    /// Attaches the player to the hook with a DistanceJoint2D. Because maxDistanceOnly is set, the
    /// player can come closer than DistanceBetweenYuiAndHook but cannot move farther away. It then
    /// aims the hook at EndOfRope at the descent speed and always returns true. The lerp fraction
    /// keeps its current value here. Only CallUpZipLine and the end of a call-up reset it.
    /// </summary>
    public override bool SetHingeJoint (GameObject player) {
        _playerOnRope = player;
        _playerOnRope.transform.position = HoldingPointOnHook.transform.position;
        _playerOnRope.AddComponent<DistanceJoint2D>();
        DistanceJoint2D playerJoint = _playerOnRope.GetComponent<DistanceJoint2D>();
        playerJoint.connectedBody = Hook.GetComponent<Rigidbody2D>();
        playerJoint.connectedAnchor = new Vector2(YuiAnchorOnHook.x, YuiAnchorOnHook.y);
        playerJoint.autoConfigureDistance = false;
        playerJoint.maxDistanceOnly = true;
        playerJoint.distance = DistanceBetweenYuiAndHook;
        UpdateYuisPosition (Vector3.Distance (StartOfRope.position, _playerOnRope.transform.position));
        SetRopeLenght ();
        _isPlayerOnRope = true;
        _characterRope = _playerOnRope.GetComponent<BGCharacterRope>();
        _forceGravity = forceGravityWithYui;
        SetZipLineSettings (EndOfRope.transform.position, GoingDownZipLineSpeed);
        UnFreezeRope();
        Wheel.StartSpinning ();
        return true;
    }

    public void UpdateYuisPosition (float distance) {
        // The fraction is truncated and clamped to the last segment. For example, 1.3 / 0.25 gives
        // 5.2, which becomes index 5.
        _yuisOnRopePosition = (int) (distance / RopeSegLenght);
        if (_yuisOnRopePosition >= NoOfSegments) {
            _yuisOnRopePosition = NoOfSegments - 1;
        }
    }

    public override void NotOnRope () {
        base.NotOnRope ();
        ResetYuisRotation ();
        _forceGravity = forceGravityWithoutYui;
        // Leaves the hook where it was when the player let go.
        _hookPositionWithoutYui = _hookPosition;
        _isPlayerOnRope = false;
        _characterRope = null;
        if (StopHookWhenYuiJumpsDown) {
            Wheel.StopSpinning ();
        }
    }

    public void ResetYuisRotation () {
        // Uses the last attached player, which NotOnRope does not clear.
        _playerOnRope.transform.eulerAngles = new Vector3 (0, 0, 0);
    }

    public void CallUpZipLine () {
        // The target is the stored local position plus the rope's world position, with no rotation
        // or scale applied.
        SetZipLineSettings (new Vector3 (_initialHookPosition.x + transform.position.x,
            _initialHookPosition.y + transform.position.y,
            _initialHookPosition.z + transform.position.z), CallUpZipLineSpeed);
        _zipLineLerper = 0;
        _zipLineVerticalOffsetLerper = 0;
        _callingUpZipLine = true;
        UnFreezeRope();
        Wheel.StartSpinning ();
    }

    public void SetZipLineSettings (Vector3 newZipLineTarget, float newZiplineSpeed) {
        _zipLineTarget = newZipLineTarget;
        _zipLineSpeed = newZiplineSpeed;
    }

    /// <summary>
    /// These empty overrides keep the base Rope trigger handling from running for a zip line.
    /// </summary>
    public override void OnTriggerEnter2D(Collider2D collider)
    {
    }

    public override void OnTriggerStay2D (Collider2D collider) {

    }
}
