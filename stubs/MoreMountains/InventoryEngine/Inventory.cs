// Stand-in for MoreMountains Inventory Engine's Inventory: a fixed number of slots holding item copies, with stacking, use and removal; raises MMInventoryEvents. Nothing is saved to disk.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
	public class Inventory : MonoBehaviour
	{
		/// <summary>The slots; null means empty. Its length is the inventory's size.</summary>
		public InventoryItem[] Content = new InventoryItem[0];

		public int NumberOfFreeSlots
		{
			get
			{
				int free = 0;
				foreach (InventoryItem item in Content)
				{
					if (InventoryItem.IsNull(item)) free++;
				}
				return free;
			}
		}

		public int NumberOfFilledSlots
		{
			get { return Content.Length - NumberOfFreeSlots; }
		}

		/// <summary>Announces the (here never saved) content as loaded, as Unity's version does once it has read its save.</summary>
		protected virtual void Start()
		{
			MMInventoryEvent.Trigger(MMInventoryEventType.InventoryLoaded, this.name, null, 0, 0);
		}

		/// <summary>Adds quantity of the item: first onto stacks of the same ItemID (up to MaximumStack), then into free slots. False (and nothing added) if it doesn't all fit.</summary>
		public virtual bool AddItem(InventoryItem itemToAdd, int quantity)
		{
			if (InventoryItem.IsNull(itemToAdd) || quantity <= 0)
			{
				return false;
			}
			int maxStack = Mathf.Max(1, itemToAdd.MaximumStack);
			int room = NumberOfFreeSlots * maxStack;
			List<int> stacks = InventoryContains(itemToAdd.ItemID);
			foreach (int i in stacks)
			{
				room += Mathf.Max(0, maxStack - Content[i].Quantity);
			}
			if (room < quantity)
			{
				return false;
			}

			int remaining = quantity;
			foreach (int i in stacks)
			{
				int added = Mathf.Min(remaining, Mathf.Max(0, maxStack - Content[i].Quantity));
				Content[i].Quantity += added;
				remaining -= added;
			}
			for (int i = 0; i < Content.Length && remaining > 0; i++)
			{
				if (!InventoryItem.IsNull(Content[i]))
				{
					continue;
				}
				InventoryItem copy = itemToAdd.Copy();
				copy.Quantity = Mathf.Min(remaining, maxStack);
				Content[i] = copy;
				remaining -= copy.Quantity;
			}
			MMInventoryEvent.Trigger(MMInventoryEventType.ContentChanged, this.name, null, 0, 0);
			return true;
		}

		/// <summary>Takes quantity off slot i, emptying the slot when nothing is left.</summary>
		public virtual bool RemoveItem(int i, int quantity)
		{
			if (i < 0 || i >= Content.Length || InventoryItem.IsNull(Content[i]))
			{
				return false;
			}
			quantity = Mathf.Max(0, quantity);
			Content[i].Quantity -= quantity;
			if (Content[i].Quantity <= 0)
			{
				Content[i] = null;
			}
			MMInventoryEvent.Trigger(MMInventoryEventType.ContentChanged, this.name, null, 0, 0);
			return true;
		}

		/// <summary>Uses the item in slot index (if usable): raises ItemUsed, then consumes ConsumeQuantity if the item is consumable.</summary>
		public virtual bool UseItem(InventoryItem item, int index)
		{
			if (InventoryItem.IsNull(item) || !item.Usable)
			{
				return false;
			}
			if (item.Use())
			{
				MMInventoryEvent.Trigger(MMInventoryEventType.ItemUsed, this.name, item, 0, index);
				if (item.Consumable)
				{
					RemoveItem(index, item.ConsumeQuantity);
				}
			}
			return true;
		}

		/// <summary>Uses the last slot holding an item of this name (or ID).</summary>
		public virtual bool UseItem(string itemName)
		{
			for (int i = Content.Length - 1; i >= 0; i--)
			{
				if (!InventoryItem.IsNull(Content[i]) && (Content[i].ItemName == itemName || Content[i].ItemID == itemName))
				{
					UseItem(Content[i], i);
					return true;
				}
			}
			return false;
		}

		/// <summary>The indexes of the slots holding this item ID.</summary>
		public virtual List<int> InventoryContains(string searchedItemID)
		{
			List<int> list = new List<int>();
			for (int i = 0; i < Content.Length; i++)
			{
				if (!InventoryItem.IsNull(Content[i]) && Content[i].ItemID == searchedItemID)
				{
					list.Add(i);
				}
			}
			return list;
		}

		/// <summary>The total quantity of this item ID over all slots.</summary>
		public virtual int GetQuantity(string searchedItemID)
		{
			int total = 0;
			foreach (int i in InventoryContains(searchedItemID))
			{
				total += Content[i].Quantity;
			}
			return total;
		}

		/// <summary>How many more of this item ID the inventory can take (room left on its stacks plus free slots).</summary>
		public virtual int NumberOfStackableSlots(string searchedItemID, int maxStackSize)
		{
			int maxStack = Mathf.Max(1, maxStackSize);
			int room = NumberOfFreeSlots * maxStack;
			foreach (int i in InventoryContains(searchedItemID))
			{
				room += Mathf.Max(0, maxStack - Content[i].Quantity);
			}
			return room;
		}
	}
}
