/*
 * Each time it is enabled, the object hides itself if the beastiary reports the DesertDragon
 * collectible unlocked; otherwise it stays active.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;

public class CheckIfDragonIsDefeated : MonoBehaviour
{
	public void OnEnable()
	{
		if (Singleton<BeastiaryController>.Instance.IsCollectibleUnlocked("DesertDragon"))
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}
}
