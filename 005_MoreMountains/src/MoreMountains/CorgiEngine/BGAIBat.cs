/*
 * Moves a bat enemy between idle, take-off, flying attack and landing by setting movement states,
 * animator bools, a CharacterFly component and a Pixelplacement Spline that the bat follows. Each
 * take-off calls SetNextEndPoint. It rebuilds the spline's four anchors from the bat's position,
 * the first player's position and the start point nearest that player, then resets the follower.
 * Update reads the follower's current anchor each frame and eases FlySpeed from that anchor's
 * entry in FlySpeedByAnchor toward the next one. The animation-finished methods hand control back
 * to the brain by state name, and the public setters return early while the brain reports
 * IsWaitingAfterEverlightCollision.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Pixelplacement;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Pairs a start point's index in _startPoints with its horizontal distance to the player, so
	/// SetNextEndPoint can sort the candidates.
	/// </summary>
	public class BatPointsList
	{
		public float distance { get; set; }
		public int index { get; set; }
	}

	public class BGAIBat : MonoBehaviour
	{
		/// <summary>
		/// Indexed by spline anchor. Update also reads the entry after the current anchor, so the
		/// array needs one element past the highest anchor index reached, and landing uses index 2.
		/// </summary>
		public float[] FlySpeedByAnchor;
		public GameObject Colliders;
		public float ColliderOffsetY = 0.4f;

		[Header("Sounds")]
		public string MovingSfxName = "";
		public string MovingStopSfxName = "";

		[Header("Points")]
		public GameObject StartPoints;
		public Spline SplinePath;

		protected BGCharacter _character;
		private Animator _animator;
		protected CharacterFly _fly;
		protected bool _wasStarted = false;
		protected AIBrain _brain;
		protected int _currentStartPoint;
		protected List<BatPointsList> _pointsList = new List<BatPointsList>();
		/// <summary>
		/// Height added to the player's position when aiming the spline; _pointOffset lifts the
		/// landing anchor above its start point.
		/// </summary>
		protected float _yOffset = 0.82f;
		protected float _pointOffset = 0.36f;
		/// <summary>
		/// Grows geometrically from 1 toward steps, giving the lerp factor flySpeedCounter / steps
		/// in Update.
		/// </summary>
		protected float flySpeedCounter;
		protected List<GameObject> _startPoints = new List<GameObject>();
		protected float steps = 30f;
		/// <summary>
		/// -999 never equals a follower's anchor index, so the first Update after Reset always
		/// loads a fresh speed.
		/// </summary>
		protected int prevAnchor = -999;

		protected void Start()
		{
			_animator = GetComponent<Animator>();
			_character = GetComponent<BGCharacter>();
			_fly = GetComponent<CharacterFly>();
			_brain = GetComponent<AIBrain>();
			_wasStarted = true;
			// Every direct child of StartPoints becomes a landing candidate, and index 0 counts as
			// the current perch after Reset.
			for (int i = 0; i < StartPoints.transform.childCount; i++)
			{
				_startPoints.Add(StartPoints.transform.GetChild(i).gameObject);
			}
			Reset();
		}

		public void Reset()
		{
			if (_wasStarted)
			{
				if (_character)
				{
					// Restores the initial facing and idles before clearing the path bookkeeping
					// below.
					_character.Face(_character.InitialFacingDirection);
				}
				SetIdle();
				if (PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
				}

				prevAnchor = -999;
				flySpeedCounter = 1f;
				_currentStartPoint = 0;
			}
		}

		public void SetIdle()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			if (_fly != null)
			{
				_fly.StopFlight();
				_fly.AlwaysFlying = false;
				_fly.SetVerticalMove(0);
				_fly.SetHorizontalMove(0);
			}
			_character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);
			InitializeAnimatorParameters();
			MMAnimator.UpdateAnimatorBool(_animator, "Idle", true);
			if (MovingStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(MovingStopSfxName, gameObject);
			}
			// Hides the spline while perched; SetAttack shows it again and SetFlightToIdle hides
			// it.
			SplinePath.SetActive(false);
		}

		public void SetIdleToFlight()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			_character.MovementState.ChangeState(CharacterStates.MovementStates.Null);
			InitializeAnimatorParameters();
			// The integer is set to 0 here and to 1 by IdleToFlyFinished, so the animator can tell
			// when take-off has played out.
			_animator.SetInteger("IdleToFlyFinished", 0);
			MMAnimator.UpdateAnimatorBool(_animator, "IdleToFly", true);
			// The path is chosen before flight begins, and the speed starts at the first anchor's
			// value with the easing counter reset.
			SetNextEndPoint();
			_fly.FlySpeed = FlySpeedByAnchor[0];
			flySpeedCounter = 1f;
		}

		public void IdleToFlyFinished()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			_animator.SetInteger("IdleToFlyFinished", 1);
			_brain.TransitionToState("Attack");
		}

		public void SetAttack()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			_character.MovementState.ChangeState(CharacterStates.MovementStates.Flying);
			InitializeAnimatorParameters();
			MMAnimator.UpdateAnimatorBool(_animator, "Flying", true);
			_fly.AlwaysFlying = true;
			if (MovingSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(MovingSfxName, gameObject);
			}
			SplinePath.SetActive(true);
		}

		public void SetFlightToIdle()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			if (_fly != null)
			{
				_fly.StopFlight();
				_fly.AlwaysFlying = false;
				_fly.SetVerticalMove(0);
				_fly.SetHorizontalMove(0);
			}
			_character.MovementState.ChangeState(CharacterStates.MovementStates.Null);
			InitializeAnimatorParameters();
			_animator.SetInteger("FlyToIdleFinished", 0);
			MMAnimator.UpdateAnimatorBool(_animator, "FlyToIdle", true);
			// Landing starts at the third anchor's speed, with the easing counter reset.
			_fly.FlySpeed = FlySpeedByAnchor[2];
			flySpeedCounter = 1f;
			SplinePath.SetActive(false);
		}

		public void FlyToIdleFinished()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

            if (_fly != null)
            {
                _fly.StopFlight();
                _fly.AlwaysFlying = false;
                _fly.SetVerticalMove(0);
                _fly.SetHorizontalMove(0);
            }
            _character.MovementState.ChangeState(CharacterStates.MovementStates.Null);
			// Ends in "IdleSleep", the same brain state that OnDisable forces.
			_brain.TransitionToState("IdleSleep");
			if (MovingStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(MovingStopSfxName, gameObject);
			}
		}

		public void SetAfterEverlightCollision()
		{
			Helpers.ResetParameters(_animator);
			_animator.SetBool("Idle", true);
			if (_fly != null)
			{
				_fly.StopFlight();
				_fly.AlwaysFlying = false;
				_fly.SetVerticalMove(0);
				_fly.SetHorizontalMove(0);
			}
			SplinePath.SetActive(false);
			_brain.TimeInThisState = 0f;
			if (MovingStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(MovingStopSfxName, gameObject);
			}
		}

		protected void InitializeAnimatorParameters()
		{
			MMAnimator.UpdateAnimatorBool(_animator, "Idle", false);
			MMAnimator.UpdateAnimatorBool(_animator, "Flying", false);
			MMAnimator.UpdateAnimatorBool(_animator, "IdleToFly", false);
			MMAnimator.UpdateAnimatorBool(_animator, "FlyToIdle", false);
		}

		public void SetNextEndPoint()
		{
			if (_brain && _brain.IsWaitingAfterEverlightCollision())
			{
				return;
			}

			// Always targets the first player in LevelManager, raised by _yOffset.
			Vector3 playerPos = LevelManager.Instance.Players[0].gameObject.transform.position;
			playerPos.y += _yOffset;
			// Turns the bat toward the player; when their x values are equal, it keeps its current
			// facing.
			if ((playerPos.x < transform.position.x && _character.IsFacingRight) || (playerPos.x > transform.position.x && !_character.IsFacingRight))
			{
				_character.Flip();
			}
			// The sign follows the player's side: +0.15 when the player is left of or level with
			// the bat, -0.15 when the player is to its right.
			float bezier1xOffset = 0.15f;
			if (playerPos.x > transform.position.x)
			{
				bezier1xOffset = -0.15f;
			}
			_pointsList.Clear();
			for (int i = 0; i < _startPoints.Count; i++)
			{
				if (i != _currentStartPoint)
				{
					float distance = Mathf.Abs(playerPos.x - _startPoints[i].transform.position.x);
					BatPointsList points = new BatPointsList
					{
						distance = distance,
						index = i
					};
					_pointsList.Add(points);
				}
			}
			// Sorting by ascending distance makes _pointsList[0] the start point nearest the
			// player, other than the current perch. At least two start points are needed, or the
			// [0] reads below fail. Example: with the perch at index 0, points at x -2, 0 and 3,
			// and the player at 2.5, the distances are 2.5 for index 1 and 0.5 for index 2, so
			// index 2 wins.
			_pointsList.Sort(delegate (BatPointsList c1, BatPointsList c2)
			{
				return c1.distance.CompareTo(c2.distance);
			});

			//Position:0
			SplinePath.transform.GetChild(0).gameObject.transform.position = transform.position;

			//Position:1
			Vector3 pos = SplinePath.transform.GetChild(1).gameObject.transform.position;
			// The second anchor sits at the bat's x and the player's raised y and is then shifted
			// locally by -bezier1xOffset, while its first child gets local x +bezier1xOffset.
			pos.x = transform.position.x;
			pos.y = playerPos.y;
			SplinePath.transform.GetChild(1).gameObject.transform.position = pos;
			pos = SplinePath.transform.GetChild(1).gameObject.transform.localPosition;
			pos.x = pos.x - bezier1xOffset;
			SplinePath.transform.GetChild(1).gameObject.transform.localPosition = pos;

			pos = SplinePath.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.localPosition;
			pos.x = bezier1xOffset;
			SplinePath.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.transform.localPosition = pos;

			//Position:2
			SplinePath.transform.GetChild(2).gameObject.transform.position = playerPos;
			// The third anchor sits exactly at the raised player position, and its first child
			// gets the same local x offset.
			pos = SplinePath.transform.GetChild(2).gameObject.transform.GetChild(0).gameObject.transform.localPosition;
			pos.x = bezier1xOffset;
			SplinePath.transform.GetChild(2).gameObject.transform.GetChild(0).gameObject.transform.localPosition = pos;

			//Position:3
			pos = _startPoints[_pointsList[0].index].transform.position;
			// The last anchor is the chosen start point lifted by _pointOffset.
			pos.y = pos.y + _pointOffset;
			SplinePath.transform.GetChild(3).gameObject.transform.position = pos;

			// The chosen point becomes the new perch, so the next take-off excludes it.
			_currentStartPoint = _pointsList[0].index;

			// Resets follower 0 only after all four anchors have moved, so it follows the rebuilt
			// path.
			SplinePath.ResetFollower(0, true, true);
		}

		protected void Update()
		{
			if (_fly && SplinePath && SplinePath.followers[0] != null)
			{
                // On reaching a new anchor, the speed snaps to that anchor's table value and the
                // easing counter restarts.
                if (prevAnchor != SplinePath.followers[0].CurrentAnchor)
                {
                    flySpeedCounter = 1f;
                    prevAnchor = SplinePath.followers[0].CurrentAnchor;
                    _fly.FlySpeed = FlySpeedByAnchor[SplinePath.followers[0].CurrentAnchor];
                }

                // The counter runs 1, 1.3, 1.69 and so on up to about 23.3, then 30.3, so the lerp
                // runs 13 frames with factors from about 0.03 to about 0.78. Each frame lerps from
                // the current FlySpeed, so the speed approaches the next anchor's value without
                // necessarily reaching it.
                if (flySpeedCounter < steps)
                {
                    _fly.FlySpeed = Mathf.Lerp(_fly.FlySpeed, FlySpeedByAnchor[SplinePath.followers[0].CurrentAnchor + 1], (flySpeedCounter / steps));
                    flySpeedCounter *= 1.3f;
                }
            }
		}

		public void SetCollidersOffsetX(float x)
		{
			// Replaces only the x of Colliders' local position; y and z keep their values.
			Vector3 offset = Colliders.transform.localPosition;
			offset.x = x;
			Colliders.transform.localPosition = offset;
		}

		public void SetCollidersOffsetY(float y)
		{
			Vector3 offset = Colliders.transform.localPosition;
			offset.y = y;
			Colliders.transform.localPosition = offset;
		}

		protected void OnDisable()
		{
			if (_wasStarted)
			{
				// Stops flight, resets, and then forces "IdleSleep", so the brain is in that state
				// whenever the bat is disabled after Start.
				if (_fly != null)
				{
					_fly.StopFlight();
				}
				Reset();
				_brain.TransitionToState("IdleSleep");
			}
		}
	}
}
