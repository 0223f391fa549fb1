using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This decision returns true if the brain's current behaviour type is aggressive
	/// </summary>
	public class AIDecisionIsAggressive : AIDecision
	{
		public override bool Decide()
		{
			Result=false;
			
			// With no brain, this returns false instead of throwing.
			if (_brain == null)
			{
				Result=false;
				return false;
			}

			// Only Aggressive counts; every other behaviour type gives false.
			if (_brain.CurrentBehaviourType == AIBrain.BehaviourTypes.Aggressive)
			{
                Result = true;
				return Result;
			}
			
			return false;
		}

	}
}
