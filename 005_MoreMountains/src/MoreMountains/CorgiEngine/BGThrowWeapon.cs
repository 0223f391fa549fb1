using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This class describes a projectile weapon, which is a weapon that shoots projectiles.
	/// </summary>
	[AddComponentMenu("Corgi Engine/Weapons/BG Throw Weapon")]
	public class BGThrowWeapon : ProjectileWeapon
    {
        public float ThrowForce = 1.0f;
	}
}
