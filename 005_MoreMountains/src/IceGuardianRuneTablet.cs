/*
 * Shows six rune slots from the unlock state of maps Ice1 to Ice6 in order, and turns on the
 * completion light only when the ice map counts as completed. _collectedRunes needs at least six
 * entries.
 */
using UnityEngine;
using MoreMountains.Tools;


public class IceGuardianRuneTablet : GuardianRuneTablet
{
    public override void CheckCollectedRunes()
    {
        base.CheckCollectedRunes();

        _collectedRunes[0].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Ice1"));
        _collectedRunes[1].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Ice2"));
        _collectedRunes[2].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Ice3"));
        _collectedRunes[3].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Ice4"));
        _collectedRunes[4].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Ice5"));
        _collectedRunes[5].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Ice6"));

        _completedLight.gameObject.SetActive(Singleton<MapMenuController>.Instance.CheckIceMapCompleted());
    }
}
