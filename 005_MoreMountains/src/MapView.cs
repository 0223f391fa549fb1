/*
 * Switches the map display between four island maps, leaving exactly one map active after each
 * ShowMap call. For the chosen island it shows the artifact tracker only when MapMenuController
 * reports all of that island's map pieces unlocked. Trackers of other islands are left as they
 * were. Initialize shows the forest map. ShowMap reads MapMenuController.Instance, so that
 * singleton and its entries must be set up before it is called.
 */
using UnityEngine;

public class MapView : MonoBehaviour
{
	public enum IslandMaps
	{
		Forest,
		Desert,
		Ice,
		ClockTower
	}
 
	[SerializeField]
	private GameObject _forestIslandMap;
	[SerializeField]
	private GameObject _desertIslandMap;
	[SerializeField]
	private GameObject _IceIslandMap;
	[SerializeField]
	private GameObject _ClowtowerIslandMap;
	[SerializeField]
	private GameObject _forestArtifactTracker;
	[SerializeField]
	private GameObject _desertArtifactTracker;
	[SerializeField]
	private GameObject _iceArtifactTracker;
	[SerializeField]
	private GameObject _clowtowerArtifactTracker;
	
	
	public void Initialize()
	{
		ShowMap(IslandMaps.Forest);
			 
	}
	 
	
	public void ShowMap(IslandMaps island)
	{
		switch (island)
		{
			 
			 
			case IslandMaps.Forest:
				_forestIslandMap.SetActive(true);
				_desertIslandMap.SetActive(false);
				_IceIslandMap.SetActive(false);
				_ClowtowerIslandMap.SetActive(false);
				
				// For example, with eight of nine forest pieces unlocked the check returns false
				// and the tracker is hidden.
				_forestArtifactTracker.SetActive(MapMenuController.Instance.CheckForestMapCompleted());
				break;
			case IslandMaps.Desert:
				_forestIslandMap.SetActive(false);
				_desertIslandMap.SetActive(true);
				_IceIslandMap.SetActive(false);
				_ClowtowerIslandMap.SetActive(false);
				
				_desertArtifactTracker.SetActive(MapMenuController.Instance.CheckDesertMapCompleted());
				break;
			case IslandMaps.Ice:
				_forestIslandMap.SetActive(false);
				_desertIslandMap.SetActive(false);
				_IceIslandMap.SetActive(true);
				_ClowtowerIslandMap.SetActive(false);
				
				_iceArtifactTracker.SetActive(MapMenuController.Instance.CheckIceMapCompleted());
				break;
			case IslandMaps.ClockTower:
				_forestIslandMap.SetActive(false);
				_desertIslandMap.SetActive(false);
				_IceIslandMap.SetActive(false);
				_ClowtowerIslandMap.SetActive(true);
				
				_clowtowerArtifactTracker.SetActive(MapMenuController.Instance.CheckClocktowerMapCompleted());
				break;
		 
		}
		 
	}
 
}
