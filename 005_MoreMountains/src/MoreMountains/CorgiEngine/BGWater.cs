/*
 * A Water subclass that adds nothing, so it behaves exactly like Water.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class BGWater : Water
	{
	}
}
