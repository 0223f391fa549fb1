/*
 * Adds one monolith shard to the first player's main inventory and refreshes the HUD so the change
 * shows immediately.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;

public class GiveMonolithShard : MonoBehaviour
{
    public  InventoryItem  ShardInventoryItem;

    public void GiveShardFragment ()
    {
        BGCharacterInventory _currentInventory = LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>();
        _currentInventory.MainInventory.AddItem(ShardInventoryItem, 1);
        // Refreshing after the add lets the HUD read the updated inventory.
        PersistentSingleton<HUDController>.Instance.RefreshHUD();
    }
}
