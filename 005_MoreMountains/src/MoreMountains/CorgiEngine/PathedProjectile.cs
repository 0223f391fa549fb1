using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    [AddComponentMenu("Corgi Engine/Character/AI/Pathed Projectile")]
    public class PathedProjectile : MonoBehaviour 
    {
        [Information("A GameObject with this component will move towards its target and get destroyed when it reaches it. Here you can define what object to instantiate on impact. Use the Initialize method to set its destination and speed.", InformationAttribute.InformationType.Info, false)]
        public GameObject DestroyEffect;
		public float InitialInvulnerabilityDuration;

        protected Transform _destination;
        protected float _speed;
        protected BGHealth _health;
        
        /// <summary>
        /// On awake, grabs the BGHealth component 
        /// </summary>
        protected virtual void Awake()
        {
	        _health = GetComponent<BGHealth>();
        }
        
        /// <summary>
        /// Initializes the pathed projectile with a destination position and a speed 
        /// </summary>
        /// <param name="destination"></param>
        /// <param name="speed"></param>
        public virtual void Initialize(Transform destination, float speed)
        {
            // Must be called before the first Update. The destination is followed by reference, so
            // a moving target is chased.
            _destination = destination;
            _speed = speed;
        }

        /// <summary>
        /// At each update, moves the bullet towards its target
        /// </summary>
        protected virtual void Update () 
		{
            // we move the projectile along that path towards its target
            transform.position = Vector3.MoveTowards(transform.position, _destination.position, Time.deltaTime * _speed);
            // if the distance to the target is less than the minimum, we destroy the projectile
            if ((_destination.transform.position - transform.position).sqrMagnitude > 0.0001f)
            {
                // Still farther than 0.01 units away (0.0001 is the squared distance), so keep
                // flying.
                return;
            }
            // we instantiate the destroy effect if there's one
            if (DestroyEffect != null)
            {
                // The effect spawns at the arrival point before the projectile is destroyed.
                Instantiate (DestroyEffect, transform.position, transform.rotation);
            }
            // we destroy our gameObject
            Destroy (gameObject);
        }
    }
}
