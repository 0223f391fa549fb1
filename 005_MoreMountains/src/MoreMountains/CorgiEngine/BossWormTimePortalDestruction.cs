/*
 * Turns on the portal destruction effect and deactivates every AltarTimetravel named
 * AltarTimetravel_WormBoss, including inactive ones, since Resources.FindObjectsOfTypeAll also
 * returns inactive objects.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class BossWormTimePortalDestruction : MonoBehaviour
	{
		public GameObject DestructionPortalEffect;

		public void PlayDestructionPortalEffect()
		{
			DestructionPortalEffect.SetActive(true);

			AltarTimetravel[] timeTravelAltars = Resources.FindObjectsOfTypeAll<AltarTimetravel>() as AltarTimetravel[];
			for (int i = 0; i < timeTravelAltars.Length; i++)
			{
				if (timeTravelAltars[i].name == "AltarTimetravel_WormBoss")
				{
					timeTravelAltars[i].gameObject.SetActive(false);
				}
			}

		}
	}
}
