/*
 * Character weapon ability that keeps weapons as live child instances and switches among them,
 * rather than replacing one weapon with another. SpawnWeapon instantiates a prefab at most once
 * per inventory item ID and adds it to Weapons. ChangeWeapon then uses HasWeapon and GetWeapon to
 * find that instance and make it current. Weapons are matched by InventoryItem.ItemID, not by
 * reference, so a prefab and its spawned copy count as the same weapon. HandleInput only maps the
 * shoot and reload buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Weapon handling ability that switches between weapons the character already carries
	/// </summary>
	[AddComponentMenu("Corgi Engine/Character/Abilities/BG Character Handle Weapon")]
	public class BGCharacterHandleWeapon : CharacterHandleWeapon
	{
        [ReadOnly]
        public List<GameObject> ActiveBombs;

		/// <summary>
		/// Look for input & handle weapon inventories
		/// </summary>
		protected override void HandleInput()
		{
            // Shooting starts on the shoot button's down state and stops on its up state, so
            // holding the button keeps a weapon firing between the two.
            if (_inputManager.ShootButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
            {
                ShootStart();
            }
            if (_inputManager.ShootButton.State.CurrentState == MMInput.ButtonStates.ButtonUp)
            {
                ShootStop();
            }
            if (_inputManager.ReloadButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
            {
                Reload();
            }
		}
        /// <summary>
        /// If an instance with the same item ID already exists, nothing is spawned, so each weapon
        /// kind has one instance at most.
        /// </summary>
        public void SpawnWeapon(Weapon newWeapon)
        {
            if (HasWeapon(newWeapon))
            {
                return;
            }
            // The prefab's WeaponAttachmentOffset is added in world space to the attachment point,
            // without applying the attachment's rotation.
            Weapon theNewGun = Instantiate(newWeapon, WeaponAttachment.transform.position + newWeapon.WeaponAttachmentOffset, WeaponAttachment.transform.rotation) as Weapon;
            theNewGun.transform.parent = WeaponAttachment.transform;
            theNewGun.SetOwner(_character);			

            // Copying the prefab name drops the "(Clone)" suffix that Unity appends. The
            // "BombBagWeapon" and "ShieldWeapon" checks in ChangeWeapon rely on this.
            theNewGun.gameObject.name = newWeapon.name;
            Weapons.Add(theNewGun.gameObject);
            // Initialization runs after the weapon is parented and owned, so it sees its final
            // owner.
            theNewGun.Initialization();
            return;
        }   
        public override void ChangeWeapon(Weapon newWeapon, string weaponID, bool combo = false)
        {
            // if the character already has a weapon, we make it stop shooting
            if (CurrentWeapon != null && BGLevelManager.Instance.IsLevelStarted)
            {
                // The old weapon is stopped only once the level has started. A change made before
                // that leaves its state untouched.
                ShootStop();
            }

            // if it's an empty weapon, we just disable it
            if (newWeapon == null)
            {
                // A null weapon only clears CurrentWeapon; the instance stays in Weapons.
                CurrentWeapon = null;
                return;
            }
            // A weapon that was never spawned is ignored, and CurrentWeapon keeps its old value,
            // although that weapon may already have been stopped above.
            if (!HasWeapon(newWeapon))
            {
                return;
            }
            // The live instance is used, not the prefab passed in, so flip, aim and IK settings
            // apply to the spawned object.
            CurrentWeapon = GetWeapon(newWeapon);

            CurrentWeapon.Flipped = !_character.IsFacingRight;
            CurrentWeapon.SetFlipWeaponModel(!_character.IsFacingRight);

            // This check reads the prefab's name. The checks below read the instance's name, which
            // matches it because of the rename in SpawnWeapon.
            if (newWeapon.name == "BombBagWeapon")
            {
                if (PersistentSingleton<GameManager>.Instance.Flowchart)
                    PersistentSingleton<GameManager>.Instance.Flowchart.SetBooleanVariable("hasBomb", true);
            }

            // Both info panels are hidden first. Switching to any other weapon therefore leaves
            // neither shown.
            MMEventManager.TriggerEvent(new BGGUIEvent(BGGUIEventTypes.HideBombInfo));
            MMEventManager.TriggerEvent(new BGGUIEvent(BGGUIEventTypes.HideShieldInfo));

            if (CurrentWeapon.name == "BombBagWeapon")
            {
                MMEventManager.TriggerEvent(new BGGUIEvent(BGGUIEventTypes.ShowBombInfo));
            }
            else if (CurrentWeapon.name == "ShieldWeapon")
            {
                MMEventManager.TriggerEvent(new BGGUIEvent(BGGUIEventTypes.ShowShieldInfo));
            }
            // This is null when the weapon has no WeaponAim component.
            _aimableWeapon = CurrentWeapon.GetComponent<WeaponAim>();
            if (_weaponIK != null)
            {
                _weaponIK.SetHandles(CurrentWeapon.LeftHandHandle, CurrentWeapon.RightHandHandle);
            }
        }
        protected bool HasWeapon(Weapon weapon)
        {
            bool res = false;
            // Linear scan; every entry is assumed to carry a Weapon with an InventoryItem.
            for(int i=0; i< Weapons.Count; i++)
            {
                if (((Weapon)Weapons[i].GetComponent<Weapon>()).InventoryItem.ItemID == weapon.InventoryItem.ItemID)
                {
                    res = true;
                    break;
                }
            }
            return res;
        }
        protected Weapon GetWeapon(Weapon weapon)
        {
            // Returns the first instance whose item ID matches, or null if none does.
            for (int i = 0; i < Weapons.Count; i++)
            {
                if (((Weapon)Weapons[i].GetComponent<Weapon>()).InventoryItem.ItemID == weapon.InventoryItem.ItemID)
                {
                    return ((Weapon)Weapons[i].GetComponent<Weapon>());
                }
            }
            return null;
        }
	}
}
