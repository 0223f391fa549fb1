using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This decision returns true if the energy light detector reports an energy bomb nearby
	/// </summary>
	public class AIDecisionEnergyBombNearby : AIDecision
	{
		public AIShadowEnergyLightDetector EnergyLightDetector;

		protected BGCharacterBomb _playerBomb;

		public override bool Decide()
		{
			return IsEnergyBombNearby();
		}

		protected virtual bool IsEnergyBombNearby() 
		{
            // With SimpleBombCheck, the detector's own test decides and the list is never read.
            if (EnergyLightDetector != null && EnergyLightDetector.SimpleBombCheck)
                return EnergyLightDetector.IsEnergyBombNearby();

            // Otherwise any entry counts. A missing detector or a null or empty list gives false.
            if (EnergyLightDetector == null || EnergyLightDetector.EnergyBombsNearby == null || EnergyLightDetector.EnergyBombsNearby.Count == 0)
			{
				return false;
			}

			return true;
		}		
	}
}
