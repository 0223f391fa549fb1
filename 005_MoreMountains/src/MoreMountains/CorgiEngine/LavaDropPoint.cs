/*
 * Spawner that drips pathed projectiles at random intervals. Update counts down, pauses entirely
 * while time freeze is active, and on reaching zero picks a new random delay and plays the
 * animator's "Start" state. Update itself spawns nothing; SpawnDrop does the spawning when
 * invoked, taking an object from BGSpawnSystem and sending it toward Destination at Speed.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// A simple class used to spawn lava drops at random intervals.
	/// </summary>
	public class LavaDropPoint : PathedProjectileSpawner
	{
        public Vector3 SpawnOffset = Vector3.zero;

        public GameObject ProjectilePrefab;

        public float TimeToSpawnMin = 1.0f;
        public float TimeToSpawnMax = 3.0f;

        protected Animator _animator;
        protected bool _turretOpened;

        protected override void Start()
        {
            base.Start();
            _animator = GetComponent<Animator>();
        }
        protected override void Update()
        {
            // While time is frozen the countdown does not advance, so freezing delays the next
            // drop rather than skipping it.
            if(Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
            {
                return;
            }
            _nextShotInSeconds -= Time.deltaTime;
            if (_nextShotInSeconds > 0)
            {
                return;
            }
            // The next delay is a float between the min and max, for example 1 to 3 seconds with
            // the defaults.
            _nextShotInSeconds = UnityEngine.Random.Range(TimeToSpawnMin, TimeToSpawnMax);
            _animator.Play("Start");
        }
        protected void SpawnDrop()
        {
            // If no object is available, nothing is positioned and no effects play.
            GameObject nextGameObject = BGSpawnSystem.GetNextObject(ProjectilePrefab, false);
            if (nextGameObject)
            {

                nextGameObject.transform.position = this.transform.position + SpawnOffset;
                nextGameObject.GetComponent<BGPathedProjectile>().Initialize(Destination, Speed);

                Effects();
            }
        }
    }
}
