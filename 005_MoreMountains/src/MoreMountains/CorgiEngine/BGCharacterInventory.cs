/*
 * Character inventory ability that reruns Setup when the weapon inventory finishes loading, and
 * holds crystal and shard item references set in the inspector.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using UnityEngine.Serialization;

namespace MoreMountains.CorgiEngine
{
    public class BGCharacterInventory : CharacterInventory
    {
        public InventoryItem
            CrystalItem,
            ShardItem;
        
        /// <summary>
        /// On MMEvent, we test the event properties (name, type...)
        /// </summary>
        /// <param name="inventoryEvent"></param>
        public override void OnMMEvent(MMInventoryEvent inventoryEvent)
        {
            // Only an InventoryLoaded event for WeaponInventoryName triggers Setup; every other
            // inventory event is ignored by this override.
            if (inventoryEvent.InventoryEventType == MMInventoryEventType.InventoryLoaded 
                && inventoryEvent.TargetInventoryName == WeaponInventoryName)
            {
                Setup();
            }
        }
    }
}
