using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// A simple class used to spawn objects (projectiles by default) at a specific fire rate.
	/// </summary>
	[AddComponentMenu("Corgi Engine/Character/AI/BG Projectile Spawner")]
	public class BGProjectileSpawner : MonoBehaviour 
	{
        public Vector3 ProjectileSpawnOffset = Vector3.zero;
		[Information("A GameObject with this component will spawn projectiles at the specified fire rate.",InformationAttribute.InformationType.Info,false)]
        public GameObject SpawnEffect;
        public float Speed;
        public float FireRate;
		public bool Flipped;

		protected float _nextShotInSeconds;
		protected MMSimpleObjectPooler _objectPooler;
		protected Vector3 _spawnPosition = Vector3.zero;

		/// <summary>
		/// On start, we initialize our fire rate
		/// </summary>
		protected virtual void Start()
		{ 
			// The pooler has to sit on this same GameObject, because SpawnProjectile takes every
			// projectile from it.
			if (this.gameObject.GetComponent<MMSimpleObjectPooler>()!=null)
			{
				_objectPooler=this.gameObject.GetComponent<MMSimpleObjectPooler>();
			}
			// The first shot comes after a full FireRate, not on the first frame.
			_nextShotInSeconds = FireRate;
		}

		/// <summary>
		/// On update, we spawn projectiles if needed.
		/// </summary>
		protected virtual void Update()
		{            
			_nextShotInSeconds -= Time.deltaTime;
			if (_nextShotInSeconds > 0)
			{
				return;
			}
			// The timer is reset to FireRate and the overshoot is dropped. With FireRate 1 and
			// frames of 0.3 s, the timer runs 0.7, 0.4, 0.1, -0.2, so the shot fires at 1.2 s.
			_nextShotInSeconds = FireRate;
            DetermineSpawnPosition();
            SpawnProjectile(_spawnPosition, true);
		}

		/// <summary>
		/// Spawns a projectile and gives it a direction
		/// </summary>
		public virtual GameObject SpawnProjectile(Vector3 spawnPosition, bool triggerObjectActivation = true)
		{
            // we get a pooled object
            GameObject nextGameObject = _objectPooler.GetPooledGameObject();
            // mandatory checks
            if (nextGameObject==null) { return null; }		
			// we position the object
			nextGameObject.transform.position = spawnPosition;			

            // we set its direction
            nextGameObject.gameObject.SetActive(true);
            // Each pooled projectile needs a Rigidbody2D.
            Rigidbody2D projectileRigidbody = nextGameObject.gameObject.GetComponent<Rigidbody2D>();
            // The shot is always horizontal. Speed 5 gives a velocity of (-5, 0) when Flipped and
            // (5, 0) otherwise.
            Vector3 newVector = new Vector3(Flipped ? -1 : 1, 0, 0);
            projectileRigidbody.velocity = newVector.normalized * Speed;

            // we activate the object
            if (triggerObjectActivation)
            {
                if (nextGameObject.GetComponent<MMPoolableObject>()!=null)
                {
                    nextGameObject.GetComponent<MMPoolableObject>().TriggerOnSpawnComplete();
                }
            }  
			return nextGameObject;
		}
        protected virtual void DetermineSpawnPosition()
        {
            // Flipping negates only the x of the offset, before rotation. An offset of (1, 0.5, 0)
            // with no rotation lands at (-1, 0.5, 0) from the spawner.
            if (Flipped)           
                _spawnPosition = transform.position + transform.rotation * new Vector3(-ProjectileSpawnOffset.x, ProjectileSpawnOffset.y, ProjectileSpawnOffset.z);            
            else           
                _spawnPosition = transform.position + transform.rotation * ProjectileSpawnOffset;            
        }
	}
}
