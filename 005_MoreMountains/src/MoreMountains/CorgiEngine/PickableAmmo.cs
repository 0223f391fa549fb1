/*
 * An ammo pickup that reports itself as never pickable through CheckIfPickable, and whose Pick
 * only logs the collider's name.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{ 
	[AddComponentMenu("Corgi Engine/Items/Pickable Ammo")]
	public class PickableAmmo : PickableItem 
	{
		public int AmmoToAdd = 3;
		
		protected WeaponAmmo instantiatedWeaponAmmo;
		protected Weapon _instantiatedWeapon;
		
		protected override void Pick()
		{
			Debug.Log("PickableAmmo PICK " + _collider.name);
		}
		
		protected override bool CheckIfPickable()
		{
			return false;
		}
	}
}
