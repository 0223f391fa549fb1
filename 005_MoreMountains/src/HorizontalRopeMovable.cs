/*
 * Simulates a rope between StartOfRope and EndOfRope as a chain of segments moved by Verlet steps,
 * gravity and repeated length constraints, on top of the Rope base class. When a player grabs it,
 * SetHingeJoint ties the player to both ends with two max-distance joints and pins the segment
 * nearest the player. Horizontal input then lengthens one joint and shortens the other, which
 * moves the player and the pinned segment along the rope. Simulate runs only while the rope isn't
 * frozen, and the rope freezes again once it settles without a player.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class HorizontalRopeMovable : Rope
{
	[Header("Horizontal Rope")]
	public Transform EndOfRope;
	public int FrequencyOfIdle = 20;
	public bool IdleMovingOnRope = false;
	private float AmplitudeOfIdle = -0.05f;

	readonly float FREEZING_VELOCITY = 0.00005f;
	readonly int MULTIPLIER = 10;

	GameObject _playerOnRope;
	DistanceJoint2D _distanceJoint;
	DistanceJoint2D _distanceJoint2;

	Vector2 _segmentVelocity;
	Vector3 _normalisedValue;
	Vector3 _yuisPosition;
	int _yuisOnRopePosition;
	float _pingpongCounter = 0;
	float _horizontalInput;
	float _distanceOfDistanceJointFromStart;

	public override void Start()
	{
		RopeType = RopeTypes.Horizontal;
		base.Start();
	}

	public override void FixedUpdate()
	{
		if (_ropeIsFrozen == false)
		{
			if (_isPlayerOnRope)
			{
				if (_horizontalInput != 0)
				{
					// Both joint lengths shift by the same amount in opposite directions, so the
					// player slides along the rope. For example, input 1, climb speed 2 and a 0.02
					// s step add 0.04 to the first joint and take 0.04 from the second.
					_distanceOfDistanceJointFromStart = _distanceJoint.distance + _horizontalInput * _characterRope.RopeHorizontalClimbSpeed * Time.fixedDeltaTime;
					float _distanceOfDistanceJoint2FromStart = _distanceJoint2.distance - _horizontalInput * _characterRope.RopeHorizontalClimbSpeed * Time.fixedDeltaTime;
					// Cleared so each step moves only on input sent again through UpdateInputRope.
					_horizontalInput = 0;
					// When either side would drop below MinimumDistanceFromRopeAnchor, only that
					// joint is set to the minimum and the other keeps its length.
					if (_distanceOfDistanceJointFromStart < MinimumDistanceFromRopeAnchor)
					{
						_distanceJoint.distance = MinimumDistanceFromRopeAnchor;
					}
					else if (_distanceOfDistanceJoint2FromStart < MinimumDistanceFromRopeAnchor)
					{
						_distanceJoint2.distance = MinimumDistanceFromRopeAnchor;

                    }
					else
					{
						_distanceJoint.distance = _distanceOfDistanceJointFromStart;
						_distanceJoint2.distance = _distanceOfDistanceJoint2FromStart;
					}
					UpdateRopeMovement(_distanceJoint.distance, false);
				}
				else if (IdleMovingOnRope)
				{
					// Counts fixed steps, and the sway reverses every FrequencyOfIdle+1 steps.
					// Each step shifts the joints by 2*0.05*fixedDeltaTime, which is 0.002 with a
					// 0.02 s step. The pinned segment index is not updated here.
					_pingpongCounter++;
					if (_pingpongCounter > FrequencyOfIdle)
					{
						_pingpongCounter = 0;
						AmplitudeOfIdle = -AmplitudeOfIdle;
                    }
                    _distanceOfDistanceJointFromStart = _distanceJoint.distance + AmplitudeOfIdle * 2 * Time.fixedDeltaTime;
                    float _distanceOfDistanceJoint2FromStart = _distanceJoint2.distance - AmplitudeOfIdle * 2 * Time.fixedDeltaTime;
                    _distanceJoint.distance = _distanceOfDistanceJointFromStart;
                    _distanceJoint2.distance = _distanceOfDistanceJoint2FromStart;
                }
			}
			else
			{
				_yuisOnRopePosition = 0;
            }

			Simulate();
		}
		base.FixedUpdate();
	}

	private void Simulate()
	{
		float maxVelocity = 0;

		if (_isPlayerOnRope)
		{
			// Target for the player's segment: the point at index times RopeSegLenght from the
			// rope start, on the straight line towards the player's position raised by
			// VerticalOffset. Index 4 and length 0.2 give a point 0.8 units from the start.
			_normalisedValue =
					(new Vector3(_playerOnRope.transform.position.x, _playerOnRope.transform.position.y + VerticalOffset, _playerOnRope.transform.position.z) - StartOfRope.position).normalized * _yuisOnRopePosition *
					RopeSegLenght + StartOfRope.position;
        }
		
		for (int ii = 0; ii < NoOfSegments; ii++)
		{
			RopeSegment firstSegment = _ropeSegments[ii];
			// Velocity is the last step's displacement, applied again before gravity is added, so
			// maxVelocity leaves out this step's gravity.
			_segmentVelocity = firstSegment.PosNow - firstSegment.PosOld;
			firstSegment.PosOld = firstSegment.PosNow;
			firstSegment.PosNow += _segmentVelocity;

			// A pending shake hits only _shakeSegment, once, pushing it left by MULTIPLIER times
			// ShakeForce, and then the flag is cleared.
			if (_shakeRope == true)
			{
				if (ii == _shakeSegment)
				{
					_shakeRope = false;
					firstSegment.PosNow += _segmentVelocity + Vector2.left * MULTIPLIER * ShakeForce;
					_segmentVelocity = firstSegment.PosNow - firstSegment.PosOld;
				}
			}

			firstSegment.PosNow += _forceGravity * Time.fixedDeltaTime;

			_ropeSegments[ii] = firstSegment;

			if (maxVelocity < _segmentVelocity.magnitude)
			{
				maxVelocity = _segmentVelocity.magnitude;
			}
		}

		if(!_isPlayerOnRope)
		{
			// Freezes only without a player, and only when every segment moved less than
			// FREEZING_VELOCITY but not exactly zero.
			if (maxVelocity < FREEZING_VELOCITY && maxVelocity != 0)
			{
				FreezeRope();
			}
        }

		for (int ii = 0; ii < ConstraintsCount; ii++)
		{
			ApplyConstraint();
		}
	}

	private void ApplyConstraint()
	{
		// Each pass re-pins the first segment to StartOfRope, the player's segment to its target
		// and the last segment to EndOfRope before it corrects lengths.
		RopeSegment firstSegment = _ropeSegments[0];
		firstSegment.PosNow = StartOfRope.position;
		_ropeSegments[0] = firstSegment;

		if (_isPlayerOnRope)
		{
			RopeSegment yuisSegment = _ropeSegments[_yuisOnRopePosition];
			yuisSegment.PosNow = _normalisedValue;
			_ropeSegments[_yuisOnRopePosition] = yuisSegment;
        }


		RopeSegment endSegment = _ropeSegments[_ropeSegments.Count - 1];
		endSegment.PosNow = EndOfRope.position;
		_ropeSegments[_ropeSegments.Count - 1] = endSegment;

		for (int i = 0; i < NoOfSegments - 1; i++)
		{
			RopeSegment firstSeg = _ropeSegments[i];
			RopeSegment secondSeg = _ropeSegments[i + 1];

			var dist = (firstSeg.PosNow - secondSeg.PosNow).magnitude;
			// The error is measured against the length shortened by TensionWhenOnRope, while the
			// direction compares against the full length. With length 0.2, tension 0.1 and a gap
			// of 0.25, the error is 0.07 and each segment moves 0.035 towards the other.
			float error = Mathf.Abs(dist - RopeSegLenght * (1 - TensionWhenOnRope));
			Vector2 changeDir = Vector2.zero;

			if (dist > RopeSegLenght)
			{
				changeDir = (firstSeg.PosNow - secondSeg.PosNow).normalized;
			}
			else if (dist < RopeSegLenght)
			{
				changeDir = (secondSeg.PosNow - firstSeg.PosNow).normalized;
			}
			Vector2 changeAmount = changeDir * error * (1 + i / 100);
			// The first pair moves only the second segment, so the pinned start stays put.
			if (i != 0)
			{
				firstSeg.PosNow -= changeAmount * 0.5f;
				_ropeSegments[i] = firstSeg;
				secondSeg.PosNow += changeAmount * 0.5f;
				_ropeSegments[i + 1] = secondSeg;
			}
			else
			{
				secondSeg.PosNow += changeAmount;
				_ropeSegments[i + 1] = secondSeg;
			}
		}
	}

	public override bool SetHingeJoint(GameObject player)
	{
		_playerOnRope = player;
		_yuisPosition = new Vector3(_playerOnRope.transform.position.x, _playerOnRope.transform.position.y + VerticalOffset, _playerOnRope.transform.position.z);
		// Both joints use maxDistanceOnly, so each caps the player's distance to one end like a
		// rope. Taking index 1 as the second joint relies on the player having no DistanceJoint2D
		// before this call.
		_playerOnRope.AddComponent<DistanceJoint2D>();

		_distanceJoint = _playerOnRope.GetComponent<DistanceJoint2D>();
		_distanceJoint.connectedAnchor = new Vector2(StartOfRope.position.x, StartOfRope.position.y);
		_distanceJoint.autoConfigureDistance = false;
		_distanceJoint.maxDistanceOnly = true;

		_playerOnRope.AddComponent<DistanceJoint2D>();
		_distanceJoint2 = _playerOnRope.GetComponents<DistanceJoint2D>()[1];
		_distanceJoint2.connectedAnchor = new Vector2(EndOfRope.position.x , EndOfRope.position.y);
		_distanceJoint2.autoConfigureDistance = false;
		_distanceJoint2.maxDistanceOnly = true;

		float distance = 100f;
		int closestSegment = 0;
		float originalDistance = 0;

		// Sums the current gap lengths and finds the segment closest to the player, searching
		// within 100 units.
		for (int ii = 0; ii < NoOfSegments; ii++)
		{
			if (ii < NoOfSegments - 1)
				originalDistance += Vector2.Distance(_ropeSegments[ii].PosNow, _ropeSegments[ii + 1].PosNow);

			float d = Vector2.Distance(_ropeSegments[ii].PosNow, _yuisPosition);
			if (d < distance)
			{
				distance = d;
				closestSegment = ii;
			}
		}
		// For example, 10 segments over a total of 2 give length 0.2; with closest segment 3 the
		// joints become 0.8 and 1.4, and UpdateYuisPosition then pins segment 4.
		RopeSegLenght = originalDistance / NoOfSegments;
		_distanceJoint.distance = (closestSegment + 1) * originalDistance/NoOfSegments;
		_distanceJoint2.distance = (NoOfSegments - closestSegment) * originalDistance / NoOfSegments;

		UpdateYuisPosition(_distanceJoint.distance);

		SetRopeLenght(); //Calculate and save rope lenght

		_isPlayerOnRope = true;
        _characterRope = player.GetComponent<BGCharacterRope>();

		// Switches to forceGravityWithYui and unfreezes the rope so Simulate runs again.
		_forceGravity = forceGravityWithYui;

		UnFreezeRope();

        return true;
    }

	public override void UpdateInputRope(float _horInput)
	{
		_horizontalInput = _horInput;
	}

	public void UpdateYuisPosition(float distance)
	{
		// The segment index is the joint distance over the segment length, truncated and clamped
		// to the last segment, so 0.8 over 0.2 gives 4.
		_yuisOnRopePosition = (int)(distance / RopeSegLenght);
		if (_yuisOnRopePosition >= NoOfSegments)
		{
			_yuisOnRopePosition = NoOfSegments - 1;
        }
	}

	public override void UpdateRopeMovement(float distance, bool reversed)
	{
		_yuisOnRopePosition = (int)(distance / RopeSegLenght);
		if (_yuisOnRopePosition >= NoOfSegments)
		{
			_yuisOnRopePosition = NoOfSegments - 1;
		}
        if(reversed)
        {
            // Reversed mirrors the index from the far end, so 4 out of 10 segments becomes 5.
            _yuisOnRopePosition = NoOfSegments - 1 - _yuisOnRopePosition;
        }

    }

    public override void NotOnRope()
	{
		base.NotOnRope();
		// Restores forceGravityWithoutYui and clears the player state, so Simulate may freeze the
		// rope once it settles.
		_forceGravity = forceGravityWithoutYui;
		_yuisOnRopePosition = 0;
		_isPlayerOnRope = false;
        _characterRope = null;
    }

    protected void OnDrawGizmos()
    {
		Debug.DrawLine(StartOfRope.transform.position, EndOfRope.position, Color.green);
    }

    public void CutTheRope()
	{
        // Needs SetHingeJoint to have run, since _playerOnRope is set only there.
        _playerOnRope.GetComponent<BGCharacterRope>().CutHorizontalRope();
    }

    public override float GetMaximumSegmentAnchorFromStart()
    {
        // Farthest allowed anchor distance: the rope length less MaximumDistanceFromRopeBottom.
        return _ropeLenght - MaximumDistanceFromRopeBottom;
    }

    public override float GetMinimumSegmentAnchorFromStart()
    {
        return MinimumDistanceFromRopeAnchor;
    }
}
