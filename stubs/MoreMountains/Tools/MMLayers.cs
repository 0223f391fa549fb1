// Stand-in for MoreMountains Tools' MMLayers: layer-mask tests (callable as MMLayers.LayerInLayerMask(layer, mask) or layer.LayerInLayerMask(mask)).
using UnityEngine;

namespace MoreMountains.Tools
{
	public static class MMLayers
	{
		public static bool LayerInLayerMask(this int layer, LayerMask layerMask)
		{
			return ((1 << layer) & layerMask.value) != 0;
		}
	}
}
