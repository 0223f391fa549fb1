// Stand-in for MoreMountains Inventory Engine's InventoryItem (the game's version, with ParentWeapon) and ItemClasses.
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
	public enum ItemClasses { Neutral, Armor, Weapon, Ammo, HealthBonus }

	/// <summary>An item definition (an asset in Unity); inventories hold copies carrying their own Quantity.</summary>
	public class InventoryItem : ScriptableObject
	{
		public string ItemID;
		public string TargetInventoryName = "MainInventory";
		public string ItemName;
		public Sprite Icon;
		public int Quantity = 1;
		public int MaximumStack = 1;
		public ItemClasses ItemClass;
		/// <summary>For ammo: the weapon item it belongs to.</summary>
		public InventoryItem ParentWeapon;
		public bool Usable;
		public bool Consumable = true;
		public int ConsumeQuantity = 1;

		public static bool IsNull(InventoryItem item)
		{
			return item == null || string.IsNullOrEmpty(item.ItemID);
		}

		/// <summary>A separate copy of this item (same name), so its Quantity can change independently.</summary>
		public virtual InventoryItem Copy()
		{
			string itemName = this.name;
			InventoryItem clone = Object.Instantiate(this) as InventoryItem;
			clone.name = itemName;
			return clone;
		}

		public virtual bool Pick() { return true; }
		public virtual bool Use() { return true; }
		public virtual bool Equip() { return true; }
	}
}
