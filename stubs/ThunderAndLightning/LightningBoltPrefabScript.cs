// Stand-in for Thunder and Lightning (DigitalRuby.ThunderAndLightning): bolt scripts keep their endpoints and collision mask; no bolts are drawn.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
	public class LightningBoltPrefabScript : MonoBehaviour
	{
		public GameObject Source;
		public GameObject Destination;
		public LayerMask CollisionMask;
		/// <summary>When true, bolts appear only when triggered.</summary>
		public bool ManualMode;

		public virtual void TurnOn() { }
		public virtual void TurnOff() { }
		public virtual void ForceUpdateCamera() { }
	}

	public class LightningLightsabreScript : LightningBoltPrefabScript
	{
	}
}
