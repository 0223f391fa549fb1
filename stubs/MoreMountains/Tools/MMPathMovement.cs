// Stand-in for MoreMountains Tools' path movement (MMPathMovement, MMPathMovementElement, MMPath; the game's versions): an object steps along offsets from its start position on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.Tools
{
	/// <summary>One point of a path: an offset from the object's original position, the wait once reached, and the game's extras.</summary>
	[Serializable]
	public class MMPathMovementElement
	{
		public Vector3 PathElementPosition;
		public float Delay;
		/// <summary>When true, Speed becomes the movement speed once this point is reached.</summary>
		public bool ApplyNewSpeed;
		public float Speed;
		/// <summary>Invoked when this point is reached.</summary>
		public UnityEvent[] Event = new UnityEvent[0];
		/// <summary>Invoked when the wait at this point ends.</summary>
		public UnityEvent EventAfterWaiting = new UnityEvent();
	}

	/// <summary>Moves its object along PathElements (offsets from where it starts) at MovementSpeed, waiting Delay at each point.</summary>
	public class MMPathMovement : MonoBehaviour
	{
		public enum CycleOptions { BackAndForth, Loop, OnlyOnce }

		public CycleOptions CycleOption;
		public List<MMPathMovementElement> PathElements = new List<MMPathMovementElement>();
		public float MovementSpeed = 1f;
		/// <summary>Steps use Time.fixedDeltaTime instead of Time.deltaTime.</summary>
		public bool UseFixedTime;
		public float MinDistanceToGoal = 0.1f;

		/// <summary>Speed of the last step, in units per second.</summary>
		public Vector3 CurrentSpeed { get; protected set; }
		/// <summary>Displacement of the last step.</summary>
		public Vector3 CurrentFrameSpeed { get; protected set; }

		public virtual bool CanMove { get { return true; } }

		protected IEnumerator<Vector3> _currentPoint;
		protected int _currentIndex;
		protected int _direction = 1;
		protected float _waiting;
		protected float _movementSpeed;
		protected float _distanceToNextPoint;
		protected bool _endReached;
		protected bool _wasStarted;
		protected Vector3 _initialPosition;
		protected Vector3 _finalPosition;
		protected Vector3 _previousPoint = Vector3.zero;
		protected Vector3 _originalTransformPosition;
		protected bool _originalTransformPositionStatus;

		protected virtual void Start()
		{
			Initialization();
			_wasStarted = true;
		}

		/// <summary>Records the original position (once), puts the object on the first point and restarts the path.</summary>
		protected virtual void Initialization()
		{
			_endReached = false;
			_waiting = 0f;
			_movementSpeed = MovementSpeed;
			CurrentSpeed = Vector3.zero;
			CurrentFrameSpeed = Vector3.zero;
			if (PathElements == null || PathElements.Count < 1)
			{
				return;
			}
			_direction = 1;
			_currentPoint = GetPathEnumerator();
			_currentPoint.MoveNext();
			_previousPoint = _currentPoint.Current;
			if (!_originalTransformPositionStatus)
			{
				_originalTransformPositionStatus = true;
				_originalTransformPosition = transform.position;
			}
			transform.position = _originalTransformPosition + _currentPoint.Current;
		}

		protected virtual void Update()
		{
			if (PathElements == null || PathElements.Count < 1 || _endReached || !CanMove)
			{
				return;
			}
			Move();
		}

		protected float DeltaTime { get { return UseFixedTime ? Time.fixedDeltaTime : Time.deltaTime; } }

		/// <summary>One step: waits, moves toward the current point, and goes to the next point once close enough.</summary>
		protected virtual void Move()
		{
			_waiting -= DeltaTime;
			if (_waiting > 0)
			{
				CurrentSpeed = Vector3.zero;
				CurrentFrameSpeed = Vector3.zero;
				return;
			}

			_initialPosition = transform.position;
			MoveAlongThePath();

			_distanceToNextPoint = (transform.position - (_originalTransformPosition + _currentPoint.Current)).magnitude;
			if (_distanceToNextPoint < MinDistanceToGoal)
			{
				if (PathElements.Count > _currentIndex)
				{
					MMPathMovementElement element = PathElements[_currentIndex];
					_waiting = element.Delay;
					if (element.Event != null)
					{
						foreach (UnityEvent unityEvent in element.Event)
						{
							if (unityEvent != null) unityEvent.Invoke();
						}
					}
					if (element.ApplyNewSpeed)
					{
						_movementSpeed = element.Speed;
					}
				}
				_previousPoint = _currentPoint.Current;
				_currentPoint.MoveNext();
			}

			_finalPosition = transform.position;
			CurrentFrameSpeed = _finalPosition - _initialPosition;
			float delta = DeltaTime;
			CurrentSpeed = (delta > 0f) ? CurrentFrameSpeed / delta : Vector3.zero;
			if (_endReached)
			{
				CurrentSpeed = Vector3.zero;
				CurrentFrameSpeed = Vector3.zero;
			}
		}

		public virtual void MoveAlongThePath()
		{
			transform.position = Vector3.MoveTowards(transform.position, _originalTransformPosition + _currentPoint.Current, DeltaTime * _movementSpeed);
		}

		/// <summary>Yields the path points in the order the cycle option gives; _currentIndex follows the point yielded.</summary>
		protected virtual IEnumerator<Vector3> GetPathEnumerator()
		{
			if (PathElements == null || PathElements.Count < 1)
			{
				yield break;
			}
			int index = 0;
			while (true)
			{
				_currentIndex = index;
				yield return PathElements[index].PathElementPosition;

				if (PathElements.Count <= 1)
				{
					continue;
				}
				switch (CycleOption)
				{
					case CycleOptions.BackAndForth:
						if (index <= 0) _direction = 1;
						else if (index >= PathElements.Count - 1) _direction = -1;
						index += _direction;
						break;
					case CycleOptions.Loop:
						index += _direction;
						if (index < 0) index = PathElements.Count - 1;
						else if (index > PathElements.Count - 1) index = 0;
						break;
					case CycleOptions.OnlyOnce:
						if (index >= PathElements.Count - 1)
						{
							FinishBackForthMovement();
						}
						index = Mathf.Clamp(index + _direction, 0, PathElements.Count - 1);
						break;
				}
			}
		}

		/// <summary>Reached the last point of a one-way path: the movement ends.</summary>
		protected virtual void FinishBackForthMovement()
		{
			_direction = 0;
			_endReached = true;
			CurrentSpeed = Vector3.zero;
			CurrentFrameSpeed = Vector3.zero;
			EndReached();
		}

		public virtual void EndReached() { }

		public virtual Vector3 GetOriginalTransformPosition()
		{
			return _originalTransformPosition;
		}

		public virtual void SetOriginalTransformPositionStatus(bool status)
		{
			_originalTransformPositionStatus = status;
		}

		protected virtual void OnDrawGizmos() { }
	}

	/// <summary>The game's path component read by its AI: movement can be forbidden/authorized, and the path's progress queried.</summary>
	public class MMPath : MMPathMovement
	{
		protected bool _movementAuthorized = true;
		protected bool _nextPointReached;
		protected int _lastReachedIndex = -1;

		public override bool CanMove { get { return _movementAuthorized; } }

		protected override void Initialization()
		{
			base.Initialization();
			_nextPointReached = false;
			_lastReachedIndex = -1;
		}

		public virtual void AuthorizeMovement()
		{
			_movementAuthorized = true;
		}

		public virtual void ForbidMovement()
		{
			_movementAuthorized = false;
			CurrentSpeed = Vector3.zero;
			CurrentFrameSpeed = Vector3.zero;
		}

		protected override void Move()
		{
			int indexBefore = _currentIndex;
			bool endBefore = _endReached;
			base.Move();
			_nextPointReached = (_currentIndex != indexBefore) || (_endReached && !endBefore);
			if (_nextPointReached)
			{
				_lastReachedIndex = indexBefore;
			}
		}

		/// <summary>True once the last point has been reached (until another point is reached).</summary>
		public virtual bool IsEndReached()
		{
			return _endReached || (PathElements != null && _lastReachedIndex == PathElements.Count - 1);
		}

		/// <summary>True in the step where a point was reached.</summary>
		public virtual bool IsNextPointReached()
		{
			return _nextPointReached;
		}

		/// <summary>True once the first point has been reached (until another point is reached).</summary>
		public virtual bool IsStartPointReached()
		{
			return _lastReachedIndex == 0;
		}
	}
}
