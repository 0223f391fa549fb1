/*
 * Extends the base rune check by marking three rune slots from the map menu's Clockwork1 to
 * Clockwork3 unlock flags, and lights the completed light when the clocktower map reports
 * completion.
 */
using MoreMountains.Tools;

public class ClocktowerGuardianRuneTablet : GuardianRuneTablet
{
	public override void CheckCollectedRunes()
	{
		base.CheckCollectedRunes();

		_collectedRunes[0].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Clockwork1"));
		
		_collectedRunes[1].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Clockwork2"));
		
		_collectedRunes[2].SetCollected(Singleton<MapMenuController>.Instance.IsMapRuneUnlocked("Clockwork3"));

		_completedLight.gameObject.SetActive(Singleton<MapMenuController>.Instance.CheckClocktowerMapCompleted());

	}
}
