using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.InventoryEngine
{
	/// <summary>
	/// An object to place in the scene (requires a 2D collider) that will be able to target a Character's Inventory and feed it with the targeted item(s), after checks (if there's enough space left for example).
	/// </summary>
	public class CrystalPicker : BGItemPicker
	{
		public override bool Pickable()
		{
			Inventory mainInventory = LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>().MainInventory;
			AncientInterfaceCrystalCollector collector = LevelManager.Instance.Players[0].GetComponent<AncientInterfaceCrystalCollector>();
			int currentCrystals = mainInventory.GetQuantity("Crystal");
			int maxcapacity = collector.GetCurrentCapacity();

			// Refuses once the target inventory already holds the collector's current capacity of
			// crystals, or more.
			if (_targetInventory.GetQuantity("Crystal") >= maxcapacity)
			{
				return false;
			}


			return base.Pickable();
		}
	}
}
