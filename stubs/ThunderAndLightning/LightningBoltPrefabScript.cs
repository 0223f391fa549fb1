// Stand-in for Thunder and Lightning (DigitalRuby.ThunderAndLightning): bolt scripts keep their endpoints, collision mask and on/off state; no bolts are drawn.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
	public class LightningBoltPrefabScript : MonoBehaviour
	{
		public GameObject Source;
		public GameObject Destination;
		public LayerMask CollisionMask;
		/// <summary>When true, bolts appear only through Trigger().</summary>
		public bool ManualMode;

		public bool IsOn { get; protected set; }

		public virtual void TurnOn() { IsOn = true; }
		public virtual void TurnOff() { IsOn = false; }
		public virtual void Trigger() { }
		public virtual void ForceUpdateCamera() { }
	}

	public class LightningLightsabreScript : LightningBoltPrefabScript
	{
	}
}
