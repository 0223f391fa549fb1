/*
 * Rolling spike ball turret that runs the same open and close timing as a pathed turret, in
 * Update. Firing is done by BGProjectileSpawner, which takes a pooled object and launches it along
 * x at Speed, negated when Flipped. Only the Front animator is fetched and played, and time freeze
 * is not checked here.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// A simple class used to spawn objects (projectiles by default) at a specific fire rate.
	/// </summary>
	public class TurretRollingSpikeBall : BGProjectileSpawner
	{
        public GameObject Front;
        public GameObject Back;

        [Header("Sounds")]
        public string ShootSfxName;

        protected Animator _animatorFront;
        protected Animator _animatorBack;
        protected bool _turretOpened;

        protected override void Start()
        {
            base.Start();
            // Front must be assigned, because its Animator is used without a null check in every
            // phase.
            _animatorFront = Front.GetComponent<Animator>();
        }

        /// <summary>
        /// On update, we spawn projectiles if needed.
        /// </summary>
        protected override void Update()
        {
            _nextShotInSeconds -= Time.deltaTime;
            // No animation plays during the first 0.4 s after a shot; with FireRate 3, the closed
            // state plays from 2.6 to 0.4.
            if (_nextShotInSeconds > FireRate - 0.4f)
            {
                return;
            }
            if (_nextShotInSeconds > 0.4f)
            {
                _animatorFront.Play("TurretPointClosed");                
                _turretOpened = false;
                return;
            }
            if (_nextShotInSeconds > 0f)
            {
                // The shoot animation starts only once per cycle.
                if (!_turretOpened)
                {
                    _animatorFront.Play("TurretPointShoot");                    
                    _turretOpened = true;
                }
                return;
            }
            // The timer resets before spawning, so each cycle lasts FireRate whether or not the
            // pooler returns an object.
            _nextShotInSeconds = FireRate;
            // The spawn position is recomputed each shot, so flipping or moving the turret takes
            // effect at the next shot.
            DetermineSpawnPosition();
            SpawnProjectile(_spawnPosition, true);
        }

        /// <summary>
        /// Plays ShootSfxName on this object through the sound manager.
        /// </summary>
        public void PlayShootSfx()
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(ShootSfxName, gameObject);
        }
    }
}
