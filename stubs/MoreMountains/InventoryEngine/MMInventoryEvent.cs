// Stand-in for MoreMountains Inventory Engine's MMInventoryEvent and MMInventoryEventType (the game's version, with PickWeapon).
using MoreMountains.Tools;

namespace MoreMountains.InventoryEngine
{
	public enum MMInventoryEventType
	{
		Pick, PickWeapon, Select, Click, Move, UseRequest, ItemUsed, EquipRequest, ItemEquipped, UnEquipRequest, ItemUnEquipped,
		Drop, Destroy, Error, Redraw, ContentChanged, InventoryOpens, InventoryCloseRequest, InventoryCloses, InventoryLoaded
	}

	/// <summary>Raised by inventories, pickers and input managers; listeners filter on the type and the target inventory name.</summary>
	public struct MMInventoryEvent
	{
		public MMInventoryEventType InventoryEventType;
		public string TargetInventoryName;
		public InventoryItem EventItem;
		public int Index;

		public MMInventoryEvent(MMInventoryEventType eventType, string targetInventoryName, InventoryItem eventItem, int quantity, int index)
		{
			InventoryEventType = eventType;
			TargetInventoryName = targetInventoryName;
			EventItem = eventItem;
			Index = index;
		}

		public static void Trigger(MMInventoryEventType eventType, string targetInventoryName, InventoryItem eventItem, int quantity, int index)
		{
			MMEventManager.TriggerEvent(new MMInventoryEvent(eventType, targetInventoryName, eventItem, quantity, index));
		}
	}
}
