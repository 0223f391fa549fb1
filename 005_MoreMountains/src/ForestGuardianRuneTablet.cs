/*
 * Shows the nine rune slots of this tablet from the map controller's unlock state for maps
 * ForestIslandMap1 to ForestIslandMap9, and turns on the completion light only when the forest map
 * counts as completed.
 */
using UnityEngine;
using MoreMountains.Tools;

public class ForestGuardianRuneTablet : GuardianRuneTablet
{
    public override void CheckCollectedRunes()
    {
        base.CheckCollectedRunes();

        // Slot k reflects map k+1, so _collectedRunes needs at least nine entries or this throws.
        _collectedRunes[0].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("ForestIslandMap1"));
        _collectedRunes[1].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("ForestIslandMap2"));
        _collectedRunes[2].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("ForestIslandMap3"));
        _collectedRunes[3].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("ForestIslandMap4"));
        _collectedRunes[4].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("ForestIslandMap5"));
        _collectedRunes[5].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("ForestIslandMap6"));
        _collectedRunes[6].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("ForestIslandMap7"));
        _collectedRunes[7].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("ForestIslandMap8"));
        _collectedRunes[8].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("ForestIslandMap9"));

        _completedLight.gameObject.SetActive(Singleton<MapMenuController>.Instance.CheckForestMapCompleted());
    }
}
