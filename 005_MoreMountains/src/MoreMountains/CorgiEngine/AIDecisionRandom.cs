using Pixelplacement;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This decision returns true when a random value exceeds the set probability
	/// </summary>
	public class AIDecisionRandom : AIDecision
	{
		public float Probability=0.5f;
        
		public override bool Decide()
		{
			// True with chance 1 - Probability: a Probability of 0.3 gives true on about 70% of
			// calls.
			if (Random.Range(0f, 1f) > Probability)
			{
				return true; 
			}
			else
			{
				return false;
			}
		}
	}
}
