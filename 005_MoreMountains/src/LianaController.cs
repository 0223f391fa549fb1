/*
 * Simulates a hanging vine as a Verlet rope of SegmentLength points pinned at StartPoint and
 * EndPoint. FixedUpdate moves each free point by its last displacement plus gravity, then runs 50
 * distance-constraint passes. Update copies the points into the LineRenderer and, relative to this
 * transform, into the EdgeCollider2D. When the fastest point moves less than FREEZING_VELOCITY in
 * a step, both updates stop until an object tagged "Player" enters the trigger. That entry
 * unfreezes the rope and queues one sideways kick at the middle point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class LianaController : MonoBehaviour
{
	public Transform StartPoint;
	public Transform EndPoint;

	/// <summary>
	/// This is the number of points, not a length. _halfRope is derived from it once in Start.
	/// </summary>
	public int SegmentLength = 35;
	/// <summary>
	/// The rest distance the constraints try to keep between neighbouring points.
	/// </summary>
	public float RopeSegLenght = 0.1f;
	public float LineWidth = 0.05f;
	[Range(0.1f, 10)]
	public float Gravitation = 1f;
	[Range(0.01f, 1)]
	public float ShakeForce = 0.1f;
	
	public bool Editing = false;
	public Material[] RopeMaterials;

	private LineRenderer _lineRenderer;
	private List<RopeSegment> _ropeSegments = new List<RopeSegment>();
	private EdgeCollider2D _edgeCollider;

	/// <summary>
	/// Multiplied by ShakeForce to size the kick. The default 0.1 moves the middle point 1 unit
	/// left.
	/// </summary>
	private readonly int MULTIPLIER = 10;
	/// <summary>
	/// Measured in units moved per fixed step.
	/// </summary>
	private readonly float FREEZING_VELOCITY = 0.0001f;
	
	private int _halfRope;
	private bool _shakeRope = false;
	
	private bool _ropeIsFrozen;

	private void Start()
	{
		_halfRope = SegmentLength / 2;

		this._lineRenderer = GetComponent<LineRenderer>();
		this._edgeCollider = GetComponent<EdgeCollider2D>();
		Vector3 ropeStartPoint = StartPoint.position;

		// Points start in a vertical column below StartPoint. With 35 points 0.1 apart, the last
		// point begins 3.4 units down, and the first constraint pass then pins it to EndPoint.
		for (int i = 0; i < SegmentLength; ++i)
		{
			this._ropeSegments.Add(new RopeSegment(ropeStartPoint));
			ropeStartPoint.y -= RopeSegLenght;
		}

		// RopeMaterials must not be empty. The integer Random.Range excludes its upper bound, so
		// any index is valid.
		var index = Random.Range(0, RopeMaterials.Length);
		var material = RopeMaterials[index];
		_lineRenderer.material = material;
	}

	private void Update()
	{
		if(_ropeIsFrozen) return;
		this.DrawRope();
	}


	private void FixedUpdate()
	{
		if(_ropeIsFrozen) return;
		this.Simulate();
	}
	
	
	public void FreezeRope()
	{
		_ropeIsFrozen = true;
	}

	private void Simulate()
	{
		// Added to position every step. Because velocity is read as position minus old position,
		// the push builds up over steps like an acceleration.
		Vector2 forceGravity = new Vector2(0f, -Gravitation); //gravity force

		float vel = 0f;

		// Starts at 1 because point 0 is pinned and is reset by every constraint pass.
		for (int i = 1; i < SegmentLength; i++)
		{
			RopeSegment firstSegment = this._ropeSegments[i];
			Vector2 velocity = firstSegment.PosNow - firstSegment.PosOld;
			firstSegment.PosOld = firstSegment.PosNow;
			firstSegment.PosNow += velocity;
			// Runs once per trigger entry. The middle point gets its velocity twice plus the left
			// kick.
			if(i == _halfRope && _shakeRope)
			{
				_shakeRope = false;
				firstSegment.PosNow += velocity + Vector2.left * MULTIPLIER * ShakeForce;
			}

			firstSegment.PosNow += forceGravity * Time.fixedDeltaTime;
			this._ropeSegments[i] = firstSegment;

			// vel ends as the largest single-step movement of any free point.
			if (vel < velocity.magnitude)
			{
				vel = velocity.magnitude;
			}
		}
		
		// The non-zero test keeps the rope from freezing on its first step, when each PosOld
		// equals PosNow. Editing keeps it live.
		if (vel < FREEZING_VELOCITY && vel != 0 && !Editing)
		{
			FreezeRope();
		}

		// Fifty relaxation passes per step pull the spacing close to RopeSegLenght.
		for (int i = 0; i < 50; i++)
			{
				this.ApplyConstraint();
			}
	}

	private void ApplyConstraint()
	{
		// Both ends are re-pinned at the start of every pass, so moving StartPoint or EndPoint
		// drags the rope along.
		RopeSegment firstSegment = this._ropeSegments[0];
		firstSegment.PosNow = StartPoint.position;
		this._ropeSegments[0] = firstSegment;

		RopeSegment endSegment = this._ropeSegments[this._ropeSegments.Count - 1];
		endSegment.PosNow = EndPoint.position;
		this._ropeSegments[this._ropeSegments.Count - 1] = endSegment;

		for (int i = 0; i < SegmentLength - 1; i++)
		{
			RopeSegment firstSeg = this._ropeSegments[i];
			RopeSegment secondSeg = this._ropeSegments[i + 1];

			float dist = (firstSeg.PosNow - secondSeg.PosNow).magnitude;
			// For example, a distance of 0.12 against a rest length of 0.1 gives an error of 0.02.
			// A middle pair then moves 0.01 toward each other.
			float error = Mathf.Abs(dist - RopeSegLenght);
			Vector2 changeDir = Vector2.zero;
			if (dist > RopeSegLenght)
			{
				changeDir = (firstSeg.PosNow - secondSeg.PosNow).normalized;
			}
			else if (dist < RopeSegLenght)
			{
				changeDir = (secondSeg.PosNow - firstSeg.PosNow).normalized;
			}

			Vector2 changeAmount = changeDir * error;
			// The first point is pinned, so for that pair the second point absorbs the whole
			// correction.
			if (i != 0)
			{
				firstSeg.PosNow -= changeAmount * 0.5f;
				this._ropeSegments[i] = firstSeg;
				secondSeg.PosNow += changeAmount * 0.5f;
				this._ropeSegments[i + 1] = secondSeg;
			}
			else
			{
				secondSeg.PosNow += changeAmount;
				this._ropeSegments[i + 1] = secondSeg;
			}
		}
	}

	private void DrawRope()
	{
		_lineRenderer.startWidth = LineWidth;
		_lineRenderer.endWidth = LineWidth;

		Vector3[] ropePositions = new Vector3[SegmentLength];
		Vector2[] colliderPosition = new Vector2[SegmentLength];
		for (int i = 0; i < SegmentLength; i++)
		{
			ropePositions[i] = _ropeSegments[i].PosNow;
			// Collider points are the world position minus this transform's position; rotation and
			// scale are not applied.
			colliderPosition[i] = new Vector2(_ropeSegments[i].PosNow.x - transform.position.x,  _ropeSegments[i].PosNow.y - transform.position.y);
		}

		_lineRenderer.positionCount = ropePositions.Length;
		_lineRenderer.SetPositions(ropePositions);
		_edgeCollider.points = colliderPosition;
	}
	
	/// <summary>
	/// A value type, so each edited copy has to be written back into the list.
	/// </summary>
	public struct RopeSegment
	{
		public Vector2 PosNow;
		public Vector2 PosOld;

		public RopeSegment(Vector2 pos)
		{
			this.PosNow = pos;
			this.PosOld = pos;
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		// Clearing the freeze flag here also restarts Update and FixedUpdate.
		if (collision.tag == "Player")
		{
			_shakeRope = true;
			_ropeIsFrozen = false;
		}
	}
}
