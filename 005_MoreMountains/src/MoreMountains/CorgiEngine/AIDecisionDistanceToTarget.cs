/*
 * Decides whether the brain's target lies within or beyond a threshold, measured from the brain's
 * position shifted by an Offset that is mirrored to the character's facing. EvaluateDistance
 * returns false during the BufferDelay after OnEnterState or when there is no target, and can
 * reject targets above, below, ahead or behind. It then runs either a box test against
 * MinHorizontalDistance and MinVerticalDistance or a single-distance test against Distance under
 * ComparisonMode. Result is set to match every value returned. OnDrawGizmos sketches the tested
 * area as a rectangle or a sphere.
 */
using System;
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This decision evaluates the distance between the brain and its target
	/// </summary>
	public class AIDecisionDistanceToTarget : AIDecision
	{
		/// the supported comparison modes
		public ComparisonModes ComparisonMode = ComparisonModes.GreatherThan;
        
		/// <summary>
		/// Threshold compared with the measured distance under ComparisonMode; ignored when
		/// UseMinimumDistance is set.
		/// </summary>
		public float Distance;
		
		public float MinHorizontalDistance;
		public float MinVerticalDistance;
		
		public float BufferDelay;
        
		public bool OnlyHorizontalDistance;
		public bool OnlyVerticalDistance;
		/// <summary>
		/// When set, the target must be strictly inside both MinHorizontalDistance and
		/// MinVerticalDistance, and ComparisonMode, Distance and the Only flags are ignored.
		/// </summary>
		public bool UseMinimumDistance;
		
		public bool CheckVerticalDistanceOnlyAbove;
		public bool CheckVerticalDistanceOnlyBelow;

		public bool CheckHorizontalDistanceOnlyForward;
		public bool CheckHorizontalDistanceOnlyBackward;

		public Color GizmoColor = Colors.Green;

		public Vector3 Offset = Vector3.zero;
        
		protected float _startTime;
		protected BGCharacter _character;

		/// <summary>
		/// On Init we reset our Result
		/// </summary>
		public override void Initialization()
		{
			base.Initialization();
			Result = false;
			_character = GetComponent<BGCharacter>();
		}

		public override bool Decide()
		{
			return EvaluateDistance();
		}

		/// <summary>
		/// Evaluates the distance between the brain and its target and returns that result
		/// </summary>
		/// <returns><c>true</c>, if distance was evaluated, <c>false</c> otherwise.</returns>
		protected virtual bool EvaluateDistance() 
		{
			// _startTime is set in OnEnterState, so the check stays false for BufferDelay seconds
			// after the state is entered.
			if (Time.time - _startTime < BufferDelay) 
			{
				Result=false;
				return false;
			}
			
			if (_brain.Target == null)
			{
				Result=false;
				return false;
			}
            
			Vector3 brainPosition=this.transform.position;

			// Offset.x points forward: with Offset.x 1 and brain x 5, the probe sits at 6 facing
			// right and at 4 facing left.
			if (_character.IsFacingRight)
			{
				brainPosition.x += Offset.x;
			}
			else
			{
				brainPosition.x -= Offset.x;
			}
			brainPosition.y += Offset.y;

			float distance = Vector3.Distance(brainPosition, _brain.Target.position);

			// Signed, not yet absolute: a positive value means the target is left of the probe
			// point, and the forward/backward filters below rely on that sign.
			float horizontalDistance = brainPosition.x - _brain.Target.position.x;
			float verticalDistance = Mathf.Abs(brainPosition.y - _brain.Target.position.y);
			
			float rawDistance = brainPosition.y - _brain.Target.position.y;
			if ((CheckVerticalDistanceOnlyBelow && (rawDistance < 0)) || (CheckVerticalDistanceOnlyAbove && (rawDistance > 0)))
			{
				// For a non-negative MinVerticalDistance, this pushes the vertical distance out of
				// range so the box test fails for targets on the excluded side.
				verticalDistance = MinVerticalDistance * 2;
			}

            if (CheckHorizontalDistanceOnlyForward)
			{
				// Example: facing right, probe x 5, target x 3 gives +2, which is a target behind,
				// so the decision is false.
				if (((!_character.IsFacingRight) && (horizontalDistance < 0)) || ((_character.IsFacingRight) && (horizontalDistance > 0))) 
				{
					Result=false;
					return Result;
				}
			}
			else if (CheckHorizontalDistanceOnlyBackward)
			{
				if (((!_character.IsFacingRight) && (horizontalDistance > 0)) || ((_character.IsFacingRight) && (horizontalDistance < 0))) 
				{
					Result=false;
					return Result;
				}
			}
			
			horizontalDistance = Mathf.Abs(horizontalDistance);

			if (!UseMinimumDistance && OnlyHorizontalDistance)
			{
				distance = horizontalDistance;
			}
			// Checked after the horizontal case, so if both Only flags are set the vertical
			// distance wins.
			if (!UseMinimumDistance &&OnlyVerticalDistance)
			{
				distance = verticalDistance;
			}
			
			Result=false;

			if (UseMinimumDistance)
			{
				if ((horizontalDistance<MinHorizontalDistance) && (verticalDistance<MinVerticalDistance))
				{
					Result=true;
				}
			}
			else
			{
				// we compare the actual distance with the one we're comparing it to, based on the comparison mode
				if (ComparisonMode == ComparisonModes.StrictlyLowerThan) 
				{
					Result = distance < Distance;
				}
				if (ComparisonMode == ComparisonModes.LowerThan) 
				{
					Result = distance <= Distance;
				}
				if (ComparisonMode == ComparisonModes.Equals) 
				{
					// Exact float equality; no tolerance is applied.
					Result = distance == Distance;
				}
				if (ComparisonMode == ComparisonModes.GreatherThan) 
				{
					// Despite its name, this mode is inclusive (>=); StrictlyGreaterThan below is
					// the exclusive one.
					Result = distance >= Distance;
				}
				if (ComparisonMode == ComparisonModes.StrictlyGreaterThan) 
				{
					Result = distance > Distance;
				}
			}
			
			return Result;
		}

		protected void OnDrawGizmos()
		{
			if (UseMinimumDistance || OnlyVerticalDistance || OnlyHorizontalDistance)
			{
				// let's determine our boxcast position
				Vector3 boxcastPosition = this.transform.position;
				Vector3 size = new Vector3 (MinHorizontalDistance*2, MinVerticalDistance, 0);
				float height = MinVerticalDistance;
				float width = MinHorizontalDistance;

				if (UseMinimumDistance)
				{
					size = new Vector3 (MinHorizontalDistance*2, MinVerticalDistance*2, 0);
				}
				else
				{
					if (OnlyVerticalDistance)
					{
						height = Distance;
						size = new Vector3 (0.05f, height*2, 0);
					}
					else if (OnlyHorizontalDistance)
					{
						width = Distance;
						size = new Vector3 (width*2, 0.05f, 0);
					}
				}

				if (CheckVerticalDistanceOnlyBelow)
				{
					size.y = size.y * 0.5f;
					boxcastPosition.y -= height * 0.5f;
				}
				else if (CheckVerticalDistanceOnlyAbove)
				{
					size.y = size.y * 0.5f;
					boxcastPosition.y += height * 0.5f;
				}

				if (CheckHorizontalDistanceOnlyForward)
				{
					size.x = size.x * 0.5f;
					boxcastPosition.x += width * 0.5f;
				}
				else if (CheckHorizontalDistanceOnlyBackward)
				{
					size.x = size.x * 0.5f;
					boxcastPosition.x -= width * 0.5f;
				}
								
				// let's apply our offset
				Vector3 offsetPosition = boxcastPosition;
				offsetPosition.y += Offset.y;
				// When facing left with a forward or backward filter, the box is shifted by its
				// halved width to mirror it. With width 2 and the forward filter, the center lands
				// at +1 facing right but at -1 facing left.
				if (_character)
				{
					if (_character.IsFacingRight)
					{
						offsetPosition.x += Offset.x;
					}
					else
					{
						if (CheckHorizontalDistanceOnlyForward)
						{
							offsetPosition.x = boxcastPosition.x - size.x;
						}
						else if (CheckHorizontalDistanceOnlyBackward)
						{
							offsetPosition.x = boxcastPosition.x + size.x;
						}
						offsetPosition.x -= Offset.x;
					}
				}
				else
				{
					offsetPosition.x += Offset.x;
				}

                
				MMDebug.DrawRectangle(offsetPosition,GizmoColor,size);				
			}
			else
			{
				Gizmos.color = GizmoColor;
				// Sphere of radius Distance at the unshifted transform position; Offset is not
				// applied here.
				Gizmos.DrawWireSphere (transform.position,Distance);
			}
		}

		public override void OnEnterState()
		{
			base.OnEnterState();
			// Restarts the BufferDelay window each time the state holding this decision is
			// entered.
			_startTime=Time.time;
		}
		
		/// <summary>
		/// The supported comparison modes for the test
		/// </summary>
		public enum ComparisonModes { StrictlyLowerThan, LowerThan, Equals, GreatherThan, StrictlyGreaterThan }
	}
}
