using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this action to an AI behavior (and to a Character object) to have it move on spline
	/// </summary>
	public class AIActionMoveOnSpline : AIAction
	{
		public Pixelplacement.Spline SplinePath;
		
		public bool SplineFaceDirection = true;

		protected BGCorgiController _controller;

		protected float _directionMovement = 1f;
		
		public float _speed = 1f;

		protected override void Initialization()
		{
			_controller=gameObject.GetComponent<BGCorgiController>();
			base.Initialization ();
		}

		/// <summary>
		/// On PerformAction we move on the spline path
		/// </summary>
		public override void PerformAction()
		{
			MoveOnSpline();
			base.PerformAction();
		}

		/// <summary>
		/// Move the character on the spline path from point A to point B
		/// </summary>
		protected virtual void MoveOnSpline()
		{
			// Every follower of the spline is advanced by this one action. Each call adds
			// _directionMovement * _speed * 0.001 to the progress, clamped to [0,1]. With a speed
			// of 1, reaching the end takes 1000 calls.
			for(int i = 0; i < SplinePath.followers.Length; i++)
			{

				// update follower progress
				SplinePath.followers[i].MovementProgress = Mathf.Clamp01( SplinePath.followers[i].MovementProgress + (_directionMovement * _speed * .001f));

				// update follower percentage
				SplinePath.followers[i].percentage =
					Mathf.Clamp01(
						MMEasing.GetEaseValue(
						SplinePath.followers[i].EasingType, SplinePath.followers[i].MovementProgress, SplinePath.followers[i].EasingMultiplicator ));

				
			
				// if the end of the path has been reached

				if(SplinePath.followers[i].MovementProgress > SplinePath.EndReachedPercentage && SplinePath.loop == true)
				{
					// With looping, passing the end threshold restarts the follower. Without
					// looping, progress stays clamped at 1.
					SplinePath.ResetFollower(i,false,false);

				}
				
				// Once the end is reached, the previous and new positions both hold the target's
				// current position, so UpdateSpeed sees no displacement.
				if(SplinePath.followers[i].MovementProgress >= SplinePath.EndReachedPercentage)
				{
					SplinePath.followers[i].PrevPosition = SplinePath.followers[i].target.transform.position;
					SplinePath.followers[i].NewPosition = SplinePath.followers[i].target.transform.position;
					SplinePath.followers[i].UpdateSpeed();
				}
				
			}
		}
	}
}
