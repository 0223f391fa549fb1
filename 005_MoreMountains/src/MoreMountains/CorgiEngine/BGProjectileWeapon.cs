using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// This class describes a projectile weapon, which is a weapon that shoots projectiles.
	/// </summary>
	public class BGProjectileWeapon : ProjectileWeapon
	{
	}
}
