using UnityEngine;
using System.Linq;

namespace MoreMountains.InventoryEngine
{	
	/// <summary>
	/// Inherit from InventoryItem to create a base object for your game to use. An item needs to be saved in an asset before you can use it in your Shops and Inventories. 
	/// You can create child classes inheriting from this one that can be used the same way, but store custom properties and/or override the UseccessMethod method (see ConsumableItem for an example of that).
	/// Based on those newly created child objects, you can also make child classes of ItemPicker (see HealthPickerExample for an example)
	/// </summary>
	[System.Serializable]
	[CreateAssetMenu(fileName = "BaseItem", menuName = "MoreMountains/InventoryEngine/BaseItem", order = 0)]
	public class BaseItem : InventoryItem
	{

	}
}
