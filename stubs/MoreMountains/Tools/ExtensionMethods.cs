// Stand-in for MoreMountains Tools' ExtensionMethods (GetComponentNoAlloc) and layer-mask extensions (LayerMask.Contains).
using UnityEngine;

namespace MoreMountains.Tools
{
	public static class ExtensionMethods
	{
		/// <summary>Unity's version avoids an allocation; here it is GetComponent.</summary>
		public static T GetComponentNoAlloc<T>(this GameObject @this) where T : Component
		{
			return @this.GetComponent<T>();
		}
	}

	public static class LayerMaskExtensions
	{
		/// <summary>True if the layer's bit is set in the mask.</summary>
		public static bool Contains(this LayerMask mask, int layer)
		{
			return ((mask.value & (1 << layer)) != 0);
		}
	}
}
