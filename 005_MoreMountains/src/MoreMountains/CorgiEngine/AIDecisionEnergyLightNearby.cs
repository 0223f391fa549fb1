/*
 * The base implementation returns true on every evaluation; subclasses may override
 * IsEnergyLightNearby.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	public class AIDecisionEnergyLightNearby : AIDecision
	{
		public override bool Decide()
		{
			return IsEnergyLightNearby();
		}

		protected virtual bool IsEnergyLightNearby() 
		{
			return true;
		}		
	}
}
