using System;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// A sub class of the InventoryEngineWeapon class that can be created from the asset menu
	/// </summary>
    [Serializable]
	[CreateAssetMenu(fileName = "InventoryEngineWeapon", menuName = "MoreMountains/CorgiEngine/BGInventoryEngineWeapon", order = 1)]
	public class BGInventoryEngineWeapon : InventoryEngineWeapon
	{
	}
}
