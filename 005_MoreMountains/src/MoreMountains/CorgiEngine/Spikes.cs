using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Class for spikes with a simple on/off state
    /// </summary>
    public class Spikes : MonoBehaviour
    {
        /// <summary>
        /// Child whose collider deals damage. The collider on this object is the solid part.
        /// </summary>
        public GameObject DamageZone;

        protected Collider2D _damageZoneCollider;
        protected Collider2D _physicsZoneCollider;


        public virtual void Start()
        {
            // Both colliders are required and must be cached here before DisableColliders is
            // called.
            _damageZoneCollider = DamageZone.GetComponent<Collider2D>();
            _physicsZoneCollider = GetComponent<Collider2D>();
        }

        /// <summary>
        /// Disables the collider of the spikes.  
        /// </summary>
        public void DisableColliders()
        {
            // The solid and damaging parts are turned off together.
            _physicsZoneCollider.enabled = false;
            _damageZoneCollider.enabled = false;
        }
    }
}
