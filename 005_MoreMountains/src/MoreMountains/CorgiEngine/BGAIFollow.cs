using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// An AI behaviour that will make the enemy bot (usually) follow a target.
	/// You'll need a CharacterHorizontalMovement ability on this agent
	/// </summary>
	[RequireComponent(typeof(CharacterHorizontalMovement))]
	[AddComponentMenu("Corgi Engine/Character/AI/BGAI Follow")]
	public class BGAIFollow : AIFollow
	{
		/// how far below the agent the target has to be to count as under it
		public float UnderDistance = 0.2f;

		/// <summary>
		/// Moves toward a target below the agent, otherwise follows as usual
		/// </summary>
		protected override void Update()
		{
			// Horizontal gap only, compared with RunDistance below.
			float horizontalDistanceToTarget = Mathf.Abs (_target.position.x - this.transform.position.x);

			// If the target is under the grounded enemy, it keeps moving toward it at a fixed speed
			if (_target.position.y < this.transform.position.y - UnderDistance && _controller.State.IsGrounded)
			{
				// A fixed slow speed replaces whatever speed the base logic would use.
				_speed = 0.15f;

				// Within RunDistance the previous direction is kept, so the agent keeps walking
				// instead of stopping.
				if (horizontalDistanceToTarget > RunDistance)
				{
					_direction = (_target.position.x >= this.transform.position.x) ? 1f : -1f;
				}

				_characterHorizontalMovement.SetHorizontalMove (_speed * _direction);

			} else {
				base.Update ();
			}

		}
	}
}
