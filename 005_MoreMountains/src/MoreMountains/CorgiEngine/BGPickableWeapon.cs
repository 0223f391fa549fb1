/*
 * Gives a weapon, and optionally ammo, to a player who picks this up. CheckIfPickable accepts only
 * a player-type BGCharacter that also has a CharacterHandleWeapon. Pick then fires the EventOnPick
 * events and adds the weapon if it is missing. It equips the weapon when it fills the only slot,
 * adds ammo, and raises a TakeOrUseInventoryItem game event.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A weapon the player can pick on the ground to add to its current inventory
    /// </summary>
    public class BGPickableWeapon : BGPickableItem
    {
        /// the weapon to give to the player when picking this item
        public Weapon WeaponToGive;
        /// the ammo to give to the player when picking this item
        public MoreMountains.InventoryEngine.InventoryItem AmmoToGive;

        #region INITIALIZATION
        /// <summary>
        /// Overrides Pick without calling base.Pick, so only the steps here run. The events fire
        /// even when WeaponToGive is null, and a null weapon then skips everything after, the game
        /// event included.
        /// </summary>
        protected override void Pick()
        {
            BGCharacterHandleWeapon handleWeapon;
            if (EventOnPick != null)
            {
                for (int i = 0; i < EventOnPick.Length; i++)
                {
                    EventOnPick[i].Invoke();
                }
            }
            if (WeaponToGive == null)
            {
                return;
            }
            handleWeapon = _collider.GetComponent<BGCharacterHandleWeapon>();
            // CanPickupWeapons lets the weapon handler refuse the weapon and ammo, but the game
            // event at the end is still raised.
            if ((handleWeapon != null) && (handleWeapon.CanPickupWeapons))
            {
                BGCharacterInventory characterInventory = _collider.GetComponent<BGCharacterInventory>();
                // A weapon already in the inventory is not added or spawned again, but the ammo
                // step below still runs.
                if (characterInventory.WeaponInventory.InventoryContains(WeaponToGive.InventoryItem.ItemID).Count == 0)
                {
                    characterInventory.WeaponInventory.AddItem(WeaponToGive.InventoryItem, 1);
                    handleWeapon.SpawnWeapon(WeaponToGive);
                    // When this weapon is the only filled slot, it is equipped and made the active
                    // weapon at once.
                    if (characterInventory.WeaponInventory.NumberOfFilledSlots == 1)
                    {
                        characterInventory.EquipWeapon(WeaponToGive.InventoryItem.ItemID);
                        handleWeapon.ChangeWeapon(WeaponToGive, null);
                    }
                }
                if ((AmmoToGive != null) && (_collider.GetComponent<BGCharacterInventory>().WeaponInventory.InventoryContains(WeaponToGive.InventoryItem.ItemID).Count > 0))
                {
                    // Ammo is given as one full MaximumStack of AmmoToGive each time.
                    _collider.GetComponent<BGCharacterInventory>().AmmoInventory.AddItem(AmmoToGive, AmmoToGive.MaximumStack);
                }
            }
            MMEventManager.TriggerEvent(new CorgiEngineGameEvent(GameMethods.TakeOrUseInventoryItem, 0));
        }

        /// <summary>
        /// Adds test to see if item is pickable
        /// </summary>
        protected override bool CheckIfPickable()
        {
            _character = _collider.GetComponent<BGCharacter>();
            // This check replaces BGPickableItem's check entirely, so the half-second spawn delay
            // does not apply to weapons.
            if ((_character == null) || (_collider.GetComponent<CharacterHandleWeapon>() == null))
            {
                return false;
            }
            if (_character.CharacterType != Character.CharacterTypes.Player)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
