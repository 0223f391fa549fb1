using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Tell an AI character to flip towards its target
	/// </summary>
	public class AIActionFlipTowardsTarget : AIAction
	{
        protected BGCharacter _character;

		[SerializeField]
		private bool _limitFlipsFrequency;
		[SerializeField]
		private float _flipFrequencyCooldown;
		private float _coolDownTimer;


		/// <summary>
		/// On init we grab our character
		/// </summary>
		protected override void Initialization()
		{
			_character = this.GetComponent<BGCharacter>();
		}


		/// <summary>
		/// On PerformAction we flip
		/// </summary>
		public override void PerformAction()
		{
			FlipTowardsTarget();
			base.PerformAction();
		}

		protected void FlipTowardsTarget()
		{
			// The timer keeps counting down even when no flip is needed. It starts at 0, so the
			// first flip is never delayed.
			_coolDownTimer -= Time.deltaTime;
			// Flips when right of the target while facing right, or left of it while facing left.
			// At equal x nothing happens.
			if ((this.transform.position.x > _brain.Target.position.x) && (_character.IsFacingRight) 
				|| (this.transform.position.x < _brain.Target.position.x) && (!_character.IsFacingRight))
			{
				if (_limitFlipsFrequency)
				{
					if (_coolDownTimer <= 0)
					{
						_character.Flip();
						_coolDownTimer = _flipFrequencyCooldown;
					}
				}
				else
				{
					_character.Flip();
				}
			}
		}
	}
}
