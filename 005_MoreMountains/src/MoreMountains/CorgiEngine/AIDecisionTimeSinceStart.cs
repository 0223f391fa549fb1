using System;
using Pixelplacement;
using MoreMountains.Tools;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This decision returns true after a certain time has passed since its instantiation
	/// </summary>
	public class AIDecisionTimeSinceStart : AIDecision
	{
		public float AfterTime;
		protected float _startTime;

		/// <summary>
		/// On init we store our start time
		/// </summary>
		public override void Initialization()
		{
			// Recorded at Initialization, not on state entry, so re-entering a state does not
			// restart the count.
			_startTime=Time.time;
		}

		public override bool Decide()
		{
			return EvaluateTime();
		}

		/// <summary>
		/// Returns true if the given time has passed.
		/// </summary>
		/// <returns><c>true</c>, if time was evaluated, <c>false</c> otherwise.</returns>
		protected virtual bool EvaluateTime()
		{
			// Inclusive: with AfterTime 0, this is true on the first evaluation.
			if (Time.time-_startTime>=AfterTime)
			{
				return true;
			}
			return false;
		}
	}
}
