using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Tell an AI character to change weapon
	/// </summary>
	public class AIActionChangeWeapon : AIAction
	{
		public Weapon NewWeapon;
		protected CharacterHandleWeapon _characterHandleWeapon;

        /// <summary>
        /// On init we grab our CharacterHandleWeapon ability
        /// </summary>
		protected override void Initialization()
		{
			// A CharacterHandleWeapon must be on the same object, or ChangeWeapon below fails.
			_characterHandleWeapon = this.gameObject.GetComponent<CharacterHandleWeapon>();
			base.Initialization();
		}

        /// <summary>
        /// On PerformAction we set our weapon
        /// </summary>
		public override void PerformAction()
		{
			// Runs on every PerformAction call, so the change is requested again each time.
			ChangeWeapon();
		}

		/// <summary>
		/// Tells the character to change weapon
		/// </summary>
		protected virtual void ChangeWeapon()
		{          
			// NewWeapon must be assigned; its name is passed as the weapon ID.
			_characterHandleWeapon.ChangeWeapon(NewWeapon, NewWeapon.name, false);
		}
	}
}
