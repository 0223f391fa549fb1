// Stand-in for MoreMountains Inventory Engine's InventoryDisplay (the inventory's UI; only keeps the inventory it shows).
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
	public class InventoryDisplay : MonoBehaviour
	{
		public string TargetInventoryName = "MainInventory";
	}
}
