// Stand-in for MoreMountains Inventory Engine's ItemPicker: on contact with the player, adds its item to the target inventory (if it fits) and raises a Pick event.
using UnityEngine;

namespace MoreMountains.InventoryEngine
{
	public class ItemPicker : MonoBehaviour
	{
		public InventoryItem Item;
		public int Quantity = 1;

		protected int _pickedQuantity = 0;
		protected Inventory _targetInventory;

		protected virtual void Start()
		{
			Initialization();
		}

		protected virtual void Initialization()
		{
			if (Item != null)
			{
				FindTargetInventory(Item.TargetInventoryName);
			}
		}

		public virtual void OnTriggerEnter2D(Collider2D collider)
		{
			if (!collider.CompareTag("Player"))
			{
				return;
			}
			Pick(Item.TargetInventoryName);
		}

		/// <summary>Adds the item (as much of Quantity as fits) to the named inventory, raises MMInventoryEvent Pick and calls PickSuccess.</summary>
		public virtual void Pick(string targetInventoryName)
		{
			FindTargetInventory(targetInventoryName);
			if (_targetInventory == null)
			{
				return;
			}
			if (!Pickable())
			{
				PickFail();
				return;
			}
			DetermineMaxQuantity();
			if (_pickedQuantity <= 0)
			{
				PickFail();
				return;
			}
			if (Item.Pick() && _targetInventory.AddItem(Item, _pickedQuantity))
			{
				MMInventoryEvent.Trigger(MMInventoryEventType.Pick, targetInventoryName, Item, _pickedQuantity, 0);
				PickSuccess();
			}
			else
			{
				PickFail();
			}
		}

		protected virtual void DetermineMaxQuantity()
		{
			_pickedQuantity = Mathf.Min(Quantity, _targetInventory.NumberOfStackableSlots(Item.ItemID, Item.MaximumStack));
		}

		/// <summary>True if the target inventory can take at least one more of the item.</summary>
		public virtual bool Pickable()
		{
			if (_targetInventory == null || Item == null)
			{
				return false;
			}
			return _targetInventory.NumberOfStackableSlots(Item.ItemID, Item.MaximumStack) > 0;
		}

		protected virtual void PickSuccess() { }

		protected virtual void PickFail() { }

		/// <summary>Finds the live Inventory whose object has this name.</summary>
		public virtual void FindTargetInventory(string targetInventoryName)
		{
			if (_targetInventory != null && _targetInventory.name == targetInventoryName)
			{
				return;
			}
			_targetInventory = null;
			foreach (Inventory inventory in FindObjectsOfType<Inventory>())
			{
				if (inventory.name == targetInventoryName)
				{
					_targetInventory = inventory;
					return;
				}
			}
		}
	}
}
