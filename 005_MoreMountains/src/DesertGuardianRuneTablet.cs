/*
 * Extends the base rune check for the desert tablet. Each of nine slots shows one map rune unlock,
 * and the completed light follows the map's own completion check.
 */
using MoreMountains.Tools;

public class DesertGuardianRuneTablet : GuardianRuneTablet
{
	public override void CheckCollectedRunes()
	{
		base.CheckCollectedRunes();

		// Slot i shows the unlock state of rune Desert(i+1), so _collectedRunes needs at least
		// nine entries or these lines throw.
		_collectedRunes[0].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Desert1"));
		
		_collectedRunes[1].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Desert2"));
		
		_collectedRunes[2].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Desert3"));
		
		_collectedRunes[3].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Desert4"));
		
		_collectedRunes[4].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Desert5"));
		
		_collectedRunes[5].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Desert6"));
		
		_collectedRunes[6].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Desert7"));
		
		_collectedRunes[7].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Desert8"));
		
		_collectedRunes[8].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Desert9"));

		// The light uses CheckDesertMapCompleted rather than the nine flags above.
		_completedLight.gameObject.SetActive(Singleton<MapMenuController>.Instance.CheckDesertMapCompleted());

	}
}
