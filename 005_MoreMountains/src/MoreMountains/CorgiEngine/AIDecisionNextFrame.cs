using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This decision will wait for the next frame to return a positive result
	/// </summary>
	public class AIDecisionNextFrame : AIDecision
	{
		/// <summary>
		/// Always true, so the transition is taken the first time the brain evaluates it.
		/// </summary>
		public override bool Decide()
		{
			return true;	
		}
	}
}
