using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine.Rendering.Universal;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// A melee weapon that shows its shield child object while it is in use.
	/// </summary>
	public class BGShieldMeleeWeapon : MeleeWeapon
    {
		/// <summary>
		/// Turns the weapon on.
		/// </summary>
		protected override void TurnWeaponOn()
		{
			base.TurnWeaponOn();
            // The shield visual must be child 0 of the weapon. It is shown when the weapon turns
            // on.
            gameObject.transform.GetChild(0).gameObject.SetActive(true);
		}

		/// <summary>
		/// Called every frame when input is stopped, makes sure the weapon is reset to idle state
		/// </summary>
		public override void WeaponInputStop()
		{
			base.WeaponInputStop();
            // The shield is hidden again when input stops, so it shows only while the weapon is in
            // use.
            gameObject.transform.GetChild(0).gameObject.SetActive(false);
		}
    }
}
