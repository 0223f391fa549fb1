/*
 * Simulates a hanging vertical rope as a chain of Verlet-integrated segments and attaches the
 * player to it. SetHingeJoint adds a max-length DistanceJoint2D from the player to the rope's
 * start point and records which segment index the player is at. Each FixedUpdate applies the climb
 * input to the joint length, tilts the player to match the rope angle, and then steps the
 * segments. Segments above the player are laid in a straight line from the anchor toward the
 * player. The segments below swing freely and are pulled back to their segment length by repeated
 * constraint passes. When nobody holds the rope and it has almost stopped moving, it is frozen.
 */
using UnityEngine;

public class VerticalRopeMovable : MoreMountains.CorgiEngine.Rope
{
    /// <summary>
    /// Largest segment speed per step below which an unoccupied rope counts as at rest.
    /// </summary>
    private readonly float FREEZING_VELOCITY = 2.5e-05f;
    private readonly int MULTIPLIER = 10;

    private GameObject _playerOnRope;

    private DistanceJoint2D _distanceJoint;

    private DistanceJoint2D _distanceJoint2;
    private Vector2 _segmentVelocity;
    private Vector3 _normalisedValue;
    private Vector3 _yuisPosition;
    /// <summary>
    /// Index of the segment the player holds: the joint distance divided by segment length, rounded
    /// down and capped at the last segment.
    /// </summary>
    private int _yuisOnRopePosition;
    private float _verticalInput;
    private float _distanceOfDistanceJointFromStart;
    private float _yuiRotationAngle;

    public override void Start()
    {
        RopeType = RopeTypes.Vertical;

        base.Start();
    }

    public override void FixedUpdate()
    {
        if (_isPlayerOnRope && !_ropeIsFrozen)
        {
            // darra playera gora po verevke
            if (_verticalInput != 0)
            {
                // Positive input shortens the joint, moving the player up. For example, a distance
                // of 3, input 1, climb speed 2 and a step of 0.02 give 2.96.
                _distanceOfDistanceJointFromStart =
                    _distanceJoint.distance - _verticalInput * _characterRope.RopeVerticalClimbSpeed * Time.fixedDeltaTime;

                // Input is used once per physics step; UpdateInputRope must set it again for
                // climbing to continue.
                _verticalInput = 0;
                if (_distanceOfDistanceJointFromStart < MinimumDistanceFromRopeAnchor)
                    _distanceOfDistanceJointFromStart = MinimumDistanceFromRopeAnchor;

                _distanceJoint.distance = _distanceOfDistanceJointFromStart;
                UpdateYuisPosition(_distanceOfDistanceJointFromStart);
            }

            // rotation of player on rope
            _yuiRotationAngle = Mathf.Rad2Deg *
                                Mathf.Asin((_playerOnRope.transform.position.x - StartOfRope.position.x) /
                                           _distanceOfDistanceJointFromStart);
            // The tilt is asin of the player's horizontal offset from the anchor over the joint
            // length, converted to degrees.
            _playerOnRope.transform.eulerAngles = new Vector3(0, 0, _yuiRotationAngle);
        }
        else
        {
            // With no player, or a frozen rope, constraint passes start from segment 0 at the
            // anchor.
            _yuisOnRopePosition = 0;
        }

        Simulate();

        base.FixedUpdate();
    }

    private new void Simulate()
    {
        var maxSegVelocity = 0f;

        // Point on the line from the anchor toward the player, at the held segment's distance
        // along the rope.
        if (_isPlayerOnRope)
            _normalisedValue =
                (new Vector3(_playerOnRope.transform.position.x,
                     _playerOnRope.transform.position.y + VerticalOffset,
                     _playerOnRope.transform.position.z) -
                 StartOfRope.position).normalized * _yuisOnRopePosition * RopeSegLenght + StartOfRope.position;

        for (var i = 0; i < NoOfSegments; i++)
        {
            var firstSegment = _ropeSegments[i];
            // Segments from the anchor up to the held index are spread evenly on that line, with
            // interpolation factor i / index. For index 4, segment 2 sits halfway.
            if (_isPlayerOnRope && _yuisOnRopePosition > i - 1)
            {
                // Setting PosOld equal to PosNow gives these placed segments no Verlet velocity.
                firstSegment.PosNow = new Vector2(Mathf.Lerp(StartOfRope.position.x, _normalisedValue.x, 1f / _yuisOnRopePosition * i),
                    Mathf.Lerp(StartOfRope.position.y, _normalisedValue.y, 1f / _yuisOnRopePosition * i));
                firstSegment.PosOld = firstSegment.PosNow;

                _ropeSegments[i] = firstSegment;
            }
            else if (_isPlayerOnRope && _yuisOnRopePosition == i - 1)
            {
                // The segment just past the held index is set directly at the player, offset by
                // VerticalOffset.
                firstSegment.PosNow = new Vector2(_playerOnRope.transform.position.x, _playerOnRope.transform.position.y + VerticalOffset);
                firstSegment.PosOld = firstSegment.PosNow;

                _ropeSegments[i] = firstSegment;
            }
            else
            {
                // Verlet step: the movement since the last step is applied again as velocity.
                _segmentVelocity = firstSegment.PosNow - firstSegment.PosOld;
                firstSegment.PosOld = firstSegment.PosNow;
                firstSegment.PosNow += _segmentVelocity;
            }

            // A shake is applied once to a single segment, with a leftward push scaled by
            // MULTIPLIER and ShakeForce, and then the flag clears.
            if (_shakeRope && i == _shakeSegment)
            {
                _shakeRope = false;
                firstSegment.PosNow +=
                    _segmentVelocity + Vector2.left * MULTIPLIER * ShakeForce;
                _segmentVelocity = firstSegment.PosNow - firstSegment.PosOld;
            }

            // Gravity is added to every segment, including the placed ones, before the constraint
            // passes.
            firstSegment.PosNow += _forceGravity * Time.fixedDeltaTime;
            _ropeSegments[i] = firstSegment;

            // The largest velocity this step decides whether an unoccupied rope freezes; an exact
            // zero does not freeze it.
            if (maxSegVelocity < _segmentVelocity.magnitude)
                maxSegVelocity = _segmentVelocity.magnitude;
        }

        // Freeze rope if in rest
        if (!_isPlayerOnRope && !_ropeIsFrozen && maxSegVelocity < FREEZING_VELOCITY && maxSegVelocity != 0)
            FreezeRope();

        // More passes make the segment lengths converge more tightly toward RopeSegLenght.
        for (var i = 0; i < ConstraintsCount; i++)
            ApplyConstraint();
    }

    private void ApplyConstraint()
    {
        // The pinned segment is the anchor when the rope is free, or the player's point on the
        // rope when held.
        var firstSegment = _ropeSegments[_yuisOnRopePosition];

        // set position of first segment equal to start of rope
        if (!_isPlayerOnRope)
            firstSegment.PosNow = StartOfRope.position;
        else
            firstSegment.PosNow = _normalisedValue;

        _ropeSegments[_yuisOnRopePosition] = firstSegment;

        // Only segments from the held index downward are corrected; those above keep their
        // straight-line placement.
        for (var i = _yuisOnRopePosition; i < NoOfSegments - 1; i++)
        {
            var rope1 = _ropeSegments[i];
            var rope2 = _ropeSegments[i + 1];

            var currentLenght = (rope1.PosNow - rope2.PosNow).magnitude;
            var difference = Mathf.Abs(currentLenght - RopeSegLenght);
            var changeDir = Vector2.zero;

            // If a pair is too long the direction points toward rope1, so moving them apart by
            // opposite halves shortens the gap; if too short the direction flips and lengthens it.
            if (currentLenght > RopeSegLenght)
            {
                changeDir = (rope1.PosNow - rope2.PosNow).normalized;
            }
            else if (currentLenght < RopeSegLenght)
            {
                changeDir = (rope2.PosNow - rope1.PosNow).normalized;
            }

            var changeAmount = changeDir * difference;

            var opportunityToCompensateCoefficient = (i + 1 - _yuisOnRopePosition) / 100;

            // At index 0 the first segment is the anchor, so only the lower segment moves, by the
            // full error.
            if (i != 0)
            {
                rope1.PosNow -= changeAmount * 0.5f * (1f - opportunityToCompensateCoefficient);
                _ropeSegments[i] = rope1;
                rope2.PosNow += changeAmount * 0.5f * (1 + opportunityToCompensateCoefficient);
                _ropeSegments[i + 1] = rope2;
            }
            else
            {
                rope2.PosNow += changeAmount;
                _ropeSegments[i + 1] = rope2;
            }
        }
    }

    public override bool SetHingeJoint(GameObject player)
    {
        _playerOnRope = player;

        _yuisPosition = new Vector3(_playerOnRope.transform.position.x,
            _playerOnRope.transform.position.y + VerticalOffset, _playerOnRope.transform.position.z);

        // Each call adds a joint component to the player, anchored at the rope start.
        _playerOnRope.AddComponent<DistanceJoint2D>();

        _distanceJoint = _playerOnRope.GetComponent<DistanceJoint2D>();

        _distanceJoint.connectedAnchor =
            new Vector2(StartOfRope.position.x, StartOfRope.position.y);

        _distanceJoint.autoConfigureDistance = false;
        // With maxDistanceOnly the joint only limits how far the player can be from the anchor,
        // like a rope, and lets them move closer.
        _distanceJoint.maxDistanceOnly = true;
        _distanceJoint.enableCollision = true;
        // The joint length starts at the player's current distance from the anchor, clamped to the
        // minimum.
        _distanceJoint.distance = (StartOfRope.position - _yuisPosition).magnitude;

        if (_distanceJoint.distance < MinimumDistanceFromRopeAnchor)
            _distanceJoint.distance = MinimumDistanceFromRopeAnchor;

        _distanceOfDistanceJointFromStart = _distanceJoint.distance;
        UpdateYuisPosition(_distanceJoint.distance);

        SetRopeLenght();

        _isPlayerOnRope = true;

        _characterRope = player.GetComponent<MoreMountains.CorgiEngine.BGCharacterRope>();

        // Switches to the gravity used while the rope carries the player, then unfreezes so the
        // simulation resumes.
        _forceGravity = forceGravityWithYui;

        UnFreezeRope();

        return true;
    }

    public void UpdateYuisPosition(float distance)
    {
        // For example, a distance of 2.3 with a segment length of 0.5 gives index 4.
        _yuisOnRopePosition = (int)(distance / RopeSegLenght);

        if (_yuisOnRopePosition >= NoOfSegments)
            _yuisOnRopePosition = NoOfSegments - 1;
    }

    public override void UpdateRopeMovement(float distance, bool reversed)
    {
        _yuisOnRopePosition = (int)(distance / RopeSegLenght);

        if (_yuisOnRopePosition >= NoOfSegments)
            _yuisOnRopePosition = NoOfSegments - 1;

        // Reversed counts from the bottom: with 10 segments, index 4 becomes 5.
        if (reversed)
            _yuisOnRopePosition = NoOfSegments - 1 - _yuisOnRopePosition;
    }

    public override void NotOnRope()
    {
        base.NotOnRope();

        ResetYuisRotation();

        // Restores the free-rope gravity and moves the constraint start back to the anchor.
        _forceGravity = forceGravityWithoutYui;
        _yuisOnRopePosition = 0;
        _isPlayerOnRope = false;
        _characterRope = null;
    }

    public void ResetYuisRotation()
    {
        if (_playerOnRope) _playerOnRope.transform.eulerAngles = new Vector3(0, 0, 0);
    }

    public void CutTheRope()
    {
        if (_playerOnRope) _playerOnRope.GetComponent<MoreMountains.CorgiEngine.BGCharacterRope>().CutHorizontalRope();
    }

    public override float GetMaximumSegmentAnchorFromStart()
    {
        // Lowest point a player can hold, measured from the start: the rope length minus the
        // bottom margin.
        return _ropeLenght - MaximumDistanceFromRopeBottom;
    }

    public override float GetMinimumSegmentAnchorFromStart()
    {
        return MinimumDistanceFromRopeAnchor;
    }

    public override float GetCurrentPlayersPositionInUnits()
    {
        // The joint length, which is also the climb position along the rope.
        return _distanceOfDistanceJointFromStart;
    }

    public override void UpdateInputRope(float verInput)
    {
        _verticalInput = verInput;
    }

    protected void OnDrawGizmos()
    {
        var upLeftCorner = StartOfRope.position;
        var shapeSize = new Vector3(RopeWidth, NoOfSegments * RopeSegLenght, 0);
        // Offsets the drawn rectangle down by half the rope's height relative to the anchor.
        upLeftCorner.y -= shapeSize.y * 0.5f;

        MoreMountains.Tools.MMDebug.DrawRectangle(upLeftCorner, Color.green, shapeSize);
    }

    protected virtual void OnDisable()
    {
        // Re-initializes and redraws the rope, clearing pending climb input between the two draws.
        Initialization();

        DrawRope();

        UpdateInputRope(0);

        DrawRope();
    }
}
