// Stand-in for MoreMountains Inventory Engine's InventoryInputManager: opens and closes the inventory (state and events); no device input here.
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
	public class InventoryInputManager : MonoBehaviour
	{
		public string TargetInventoryName = "MainInventory";

		public bool InventoryIsOpen { get; protected set; }

		public virtual void OpenInventory()
		{
			InventoryIsOpen = true;
			MMInventoryEvent.Trigger(MMInventoryEventType.InventoryOpens, TargetInventoryName, null, 0, 0);
		}

		public virtual void CloseInventory()
		{
			InventoryIsOpen = false;
			MMInventoryEvent.Trigger(MMInventoryEventType.InventoryCloses, TargetInventoryName, null, 0, 0);
		}
	}
}
