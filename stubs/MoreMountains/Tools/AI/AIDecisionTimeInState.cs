// Stand-in for MoreMountains Tools' AIDecisionTimeInState: true once the brain has spent a (random, between min and max) time in the current state.
using UnityEngine;

namespace MoreMountains.Tools
{
	public class AIDecisionTimeInState : AIDecision
	{
		public float AfterTimeMin = 2f;
		public float AfterTimeMax = 2f;

		protected float _randomTime;

		public override bool Decide()
		{
			return EvaluateTime();
		}

		protected virtual bool EvaluateTime()
		{
			if (_brain == null)
			{
				return false;
			}
			Result = _brain.TimeInThisState >= _randomTime;
			return Result;
		}

		public override void Initialization()
		{
			base.Initialization();
			RandomizeTime();
		}

		public override void OnEnterState()
		{
			base.OnEnterState();
			RandomizeTime();
		}

		/// <summary>Sets new bounds and draws a new duration at once.</summary>
		public virtual void ChangeTime(float min, float max)
		{
			AfterTimeMin = min;
			AfterTimeMax = max;
			RandomizeTime();
		}

		protected virtual void RandomizeTime()
		{
			_randomTime = Random.Range(AfterTimeMin, AfterTimeMax);
		}
	}
}
