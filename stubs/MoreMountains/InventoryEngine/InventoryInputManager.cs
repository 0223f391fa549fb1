// Stand-in for MoreMountains Inventory Engine's InventoryInputManager: opens and closes the inventory (events); no device input here.
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
	public class InventoryInputManager : MonoBehaviour
	{
		public string TargetInventoryName = "MainInventory";

		public virtual void OpenInventory()
		{
			MMInventoryEvent.Trigger(MMInventoryEventType.InventoryOpens, TargetInventoryName, null, 0, 0);
		}

		public virtual void CloseInventory()
		{
			MMInventoryEvent.Trigger(MMInventoryEventType.InventoryCloses, TargetInventoryName, null, 0, 0);
		}
	}
}
