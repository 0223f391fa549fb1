using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// The visible beam of a HazardLaser, drawn from Source to Destination. HazardLaser places
    /// Destination and sets LaserLength (in tiles); TurnOn / TurnOff show and hide the beam.
    /// </summary>
    public class HazardLaserSabre : MonoBehaviour
    {
        public GameObject Source;
        public GameObject Destination;
        public float LaserLength;

        public bool IsOn { get; private set; }

        public void TurnOn()
        {
            SetOn(true);
        }

        public void TurnOff()
        {
            SetOn(false);
        }

        protected void SetOn(bool on)
        {
            IsOn = on;
            foreach (Renderer beamRenderer in GetComponentsInChildren<Renderer>(true))
            {
                beamRenderer.enabled = on;
            }
        }
    }
}
