using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This decision will return true if the character is colliding with a wall
	/// </summary>
	public class AIDecisionNearWall : AIDecision
	{
		public float BufferDelay=0.2f;				/// a buffer delay to wait before considering this check valid
		protected BGCorgiController _controller;
		protected BGCharacter _character;
		protected float _startTime;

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
			return EvaluateNearWall();
		}

		/// <summary>
		/// Returns true if the character is colliding with a wall in the direction it's facing
		/// </summary>
		/// <returns></returns>
		protected virtual bool EvaluateNearWall()
		{
			// Always false during BufferDelay seconds after entering the state.
			if (Time.time-_startTime<BufferDelay)
			{
				return false;
			}

			// With a character, only a wall on the facing side counts. Without one, contact on
			// either side counts.
			if (_character)
			{
				return ((_character.IsFacingRight && _controller.State.IsCollidingRight) || (!_character.IsFacingRight && _controller.State.IsCollidingLeft)); 
			}
			else
			{
				return (_controller.State.IsCollidingLeft || _controller.State.IsCollidingRight);
			}
		}

		public override void OnEnterState()
		{
			base.OnEnterState();
			// Restarts the BufferDelay countdown on every state entry.
			_startTime=Time.time;
		}
	}	
}
