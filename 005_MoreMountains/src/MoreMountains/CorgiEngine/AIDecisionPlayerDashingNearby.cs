using UnityEngine;
using MoreMountains.Tools;
using Rewired.Data.Mapping;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This decision returns true if the energy light detector reports the player dashing into the enemy nearby
	/// </summary>
	public class AIDecisionPlayerDashingNearby : AIDecision
	{
		public AIShadowEnergyLightDetector EnergyLightDetector;

        public override bool Decide()
		{
			return IsDashingNearby();
		}

		protected bool IsDashingNearby() 
		{
			// False when no detector is assigned or when it does not report a dash into this
			// enemy.
			if (EnergyLightDetector == null || !EnergyLightDetector.IsPlayerDashingIntoEnemyNearby) 
			{
				return false;
			}

			return true;
		}		
	}
}
