using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This decision will return true if there's a hole in front of the character
	/// </summary>
	public class AIDecisionNearHole : AIDecision
    {
		public float BufferDelay=0.2f;				/// a buffer delay to wait before considering this check valid
		public Vector3 HoleDetectionOffset = new Vector3(0f,0f,0f);	/// the offset at which we'll send the help raycast
		public float HoleDetectionRaycastLength = 1f;	/// The length of the raycast to use for hole detection
		public Color GizmoColor = Colors.Green;

		protected BGCorgiController _controller;
		protected float _startTime;
		protected BGCharacter _character;

		/// <summary>
		/// On init we grab our controller
		/// </summary>
		public override void Initialization()
		{
			_controller=gameObject.GetComponent<BGCorgiController>();
			_character = gameObject.GetComponent<BGCharacter>();
		}

		public override bool Decide()
		{
			return EvaluateNearHole();
		}

		/// <summary>
		/// Returns true if there's no ground in front of the character
		/// </summary>
		/// <returns></returns>
		protected virtual bool EvaluateNearHole()
		{
			// Always false during BufferDelay seconds after entering the state.
			if (Time.time-_startTime<BufferDelay)
			{
				Result = false;
				return false;
			}

			// Airborne characters never report a hole, so a jump or fall is not read as a ledge.
			if (!_controller.State.IsGrounded)
			{
				Result = false;
				return false;
			}

			Vector2 raycastDirectionPositive = _character.IsFacingRight ? Vector2.right : Vector2.left;
			// The origin is half the collider width plus HoleDetectionOffset.x ahead in the facing
			// direction. Example: x=5, width 1, offset 0.2, facing left gives 4.3. Vertically it
			// drops by half localScale.y, not by the collider height.
			Vector2 raycastOrigin = new Vector2(transform.position.x + raycastDirectionPositive.x * (HoleDetectionOffset.x + Mathf.Abs(GetComponent<BoxCollider2D>().bounds.size.x) / 2), transform.position.y + HoleDetectionOffset.y - transform.localScale.y / 2);
			Vector2 raycastDirectionDown = -transform.up;

			// Casts against every platform mask, one-way included, so standing on a one-way
			// platform is not taken for a hole.
			RaycastHit2D holeCastLeft = MMDebug.RayCast(raycastOrigin, raycastDirectionDown, HoleDetectionRaycastLength, _controller.PlatformMask | _controller.MovingPlatformMask | _controller.OneWayPlatformMask | _controller.MovingOneWayPlatformMask, GizmoColor);

			// No ground within HoleDetectionRaycastLength means a hole.
			if (!holeCastLeft)
			{
				Result = true;
				return true;
			}
			else
			{
				Result = false;
				return false;
			}
		}

		public override void OnEnterState()
		{
			base.OnEnterState();
			_startTime=Time.time;
		}

		/// <summary>
		/// On gizmos selected, we draw a line representing our hole detection raycast
		/// </summary>
		protected void OnDrawGizmosSelected()
		{
			// Skipped outside play mode because _character is only set during Initialization.
			if (!Application.isPlaying)
			{
				return;
			}
			Vector2 raycastDirectionPositive = _character.IsFacingRight ? Vector2.right : Vector2.left;
			Vector2 raycastOrigin = new Vector2(transform.position.x + raycastDirectionPositive.x * (HoleDetectionOffset.x + Mathf.Abs(GetComponent<BoxCollider2D>().bounds.size.x) / 2), transform.position.y + HoleDetectionOffset.y - transform.localScale.y / 2);
			// The gizmo points along world down, while the cast uses -transform.up. They only
			// match when the object is unrotated.
			Vector2 raycastEnd = raycastOrigin + -Vector2.up * HoleDetectionRaycastLength;

			Gizmos.color = GizmoColor;
			Gizmos.DrawLine (raycastOrigin, raycastEnd);
		}
	}	
}
