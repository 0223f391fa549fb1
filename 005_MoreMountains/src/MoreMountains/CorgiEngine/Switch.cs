using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// An instance of this class is supposed to control our Switch instances.
	/// </summary>
	public class Switch : Lever
	{
		public float TimeDuration = 1f;
		public bool IsTimeDuration = false;

		private float _timer = 0;

		/// <summary>
		/// On Update, we handle the time, if we are a timed switch. 
		/// </summary>
		public virtual void Update()
		{

			//! Switch Delay
			if (IsTimeDuration)
			{
				// Counts down from TimeDuration, which Unlock sets on every trigger enter.
				_timer -= Time.deltaTime;

				// A timed switch ignores exit, so it only turns off here; with TimeDuration 1 it
				// stays on about a second after the last enter.
				if (_timer < 0 && State == States.TurnedOn)
				{
					Lock();

					if (AutoActivation)
					{
						TriggerButtonAction();
					}
				}
			}


		}

		//! Draw with the Sprite in this case will cause the blocks at the end of fire trap to not disappear
		public override void TriggerButtonAction()
		{
			SetSprite (true);
			//we call our various events
			CallEventOnTriggerButtonAction ();
		}


		/// <summary>
		/// What happens when something collides with the lever
		/// </summary>
		/// <param name="collider">The object that collides with the lever.</param>
		protected override void OnTriggerEnter2D(Collider2D collider)
		{
			// Unlock runs before the base handler so the timer is reset before the lever reacts.
			Unlock ();
			base.OnTriggerEnter2D(collider);

		}

		/// <summary>
		/// When a body exits the lever's collider
		/// </summary>
		/// <param name="collider">Collider.</param>
		protected override void OnTriggerExit2D(Collider2D collider)
		{
			if (IsTimeDuration)
			{
				return;
			}

			Lock ();

			if (AutoActivation)
			{
				TriggerButtonAction ();
			}

			base.OnTriggerExit2D(collider);
		}

		public override void Unlock()
		{
			_timer = TimeDuration;

			base.Unlock();

		}
	}
}
