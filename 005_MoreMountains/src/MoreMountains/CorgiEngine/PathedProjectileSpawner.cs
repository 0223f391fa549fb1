/*
 * Fires a PathedProjectile toward Destination every FireRate seconds. Update counts a timer down
 * and, when it runs out, resets the timer, spawns the projectile at this transform, and passes it
 * Destination and Speed. It then plays SpawnSfxName and any SpawnEffect. OnDrawGizmos draws a gray
 * line to Destination.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    [AddComponentMenu("Corgi Engine/Character/AI/Pathed Projectile Spawner")]
    public class PathedProjectileSpawner : MonoBehaviour
    {
        [Information("A GameObject with this component will spawn projectiles at the specified fire rate.", InformationAttribute.InformationType.Info,false)]
        public Transform Destination;
        public PathedProjectile Projectile;
        public GameObject SpawnEffect;
        
        [Header("Sounds")] 
        public string SpawnSfxName;

        [Space(10)]
        public float Speed;
        public float FireRate;

        protected float _nextShotInSeconds;
        
        protected virtual void Start()
        {
            // The first shot comes one full FireRate after Start, not immediately.
            _nextShotInSeconds=FireRate;
        }

        protected virtual void Update () 
		{
            if ((_nextShotInSeconds -= Time.deltaTime) > 0)
            {
                return;
            }
            // At most one shot fires per frame; any time that overshoots zero is dropped rather
            // than carried over.
            _nextShotInSeconds = FireRate;
            
            PathedProjectile newProjectile = Instantiate(Projectile, transform.position, transform.rotation);
            // The projectile moves toward this Destination at Speed in its own Update.
            newProjectile.Initialize(Destination, Speed);
            
            Effects();
        }

        public virtual void OnDrawGizmos()
        {
            if (Destination == null)
            {
                return;
            }
            Gizmos.color=Color.gray;
            Gizmos.DrawLine (transform.position,Destination.position);
        }
        
        protected virtual void Effects()
        {
            SoundManager.Instance.PlaySound(SpawnSfxName,this.gameObject);
            if (SpawnEffect != null)
            {
                Instantiate (SpawnEffect, transform.position, transform.rotation);
            }
        }
    }
}
