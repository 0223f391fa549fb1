// Stand-in for MoreMountains Inventory Engine's InventoryDisplay (the inventory's UI; nothing is shown here).
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
	public class InventoryDisplay : MonoBehaviour
	{
	}
}
