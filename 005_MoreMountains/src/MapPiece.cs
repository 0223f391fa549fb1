/*
 * One piece of an island map with locked, unlocked and selected graphics. SetUnlocked shows
 * exactly one of the unlocked and locked objects. SetSelected toggles the selection overlay
 * independently of the lock state. ID and Island expose serialized values.
 */
using MoreMountains.InventoryEngine;
using UnityEngine;

public class MapPiece : MonoBehaviour
{
	[SerializeField]
	private MapIslandsEnum _island;

	[SerializeField]
	private string _ID;
	[SerializeField]
	private GameObject _unlockedPieceObject;
	[SerializeField]
	private GameObject _lockedPieceObject;
	[SerializeField]
	private GameObject _selectedPieceObject;

	public string ID => _ID;
	public MapIslandsEnum Island => _island;
	
	public void SetUnlocked(bool unlocked)
	{
		if (unlocked)
		{
			_unlockedPieceObject.SetActive(true);
			_lockedPieceObject.SetActive(false);
		}
		else
		{
			_unlockedPieceObject.SetActive(false);
			_lockedPieceObject.SetActive(true);
			
		}
	}

	public void SetNewUnlock(bool newUnlock)
	{}

	public void SetSelected(bool selected)
	{
		if (selected)
		{
			_selectedPieceObject.SetActive(true);
		}
		else
		{
			_selectedPieceObject.SetActive(false);
		}
	
	}
}
