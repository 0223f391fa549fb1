/*
 * Turret that fires pathed projectiles on a FireRate cycle, driven from FixedUpdate. Update is
 * emptied so the base class timing does not run as well. Each cycle has an idle first 0.4 s, then
 * plays the closed animations. It plays the shoot animations once in the last 0.4 s, then spawns a
 * pooled projectile aimed at Destination. With IsScriptActivated set, the cycle runs only between
 * TurnOn and TurnOff.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// A simple class used to spawn objects (projectiles by default) at a specific fire rate.
	/// </summary>
	public class TurretPoint : PathedProjectileSpawner
	{
        public bool IsScriptActivated;
        public Vector3 SpawnOffset = Vector3.zero;

        public GameObject Front;
        public GameObject Back;
        public GameObject ProjectilePrefab;

        [Header("Sounds")]
        public string ChargingSfxName;

        [Space(10)]
        protected Animator _animatorFront;
        protected Animator _animatorBack;
        protected bool _turretOpened;
        protected bool _wasScriptActivated;
        protected override void Start()
        {
            base.Start();
            if (Front)
            {
                _animatorFront = Front.GetComponent<Animator>();
            }
            if (Back)
            {
                _animatorBack = Back.GetComponent<Animator>();
            }

        }
        protected override void Update()
        {
        }
        protected virtual void FixedUpdate()
        {
            // Only script-activated turrets wait; others run as soon as the scene starts.
            if (IsScriptActivated && !_wasScriptActivated)
            {
                return;
            }
            // The level manager may be missing, in which case freezing is simply not checked.
            if ((Singleton<BGLevelManager>.Instance != null) && Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
            {
                return;
            }
            _nextShotInSeconds -= Time.deltaTime;
            // With FireRate 2, nothing happens while the timer goes from 2 to 1.6. The closed
            // animations play until 0.4, the shoot animations play until 0, and then the turret
            // fires.
            if (_nextShotInSeconds > FireRate - 0.4f)
            {
                return;
            }

            if (_nextShotInSeconds > 0.4f)
            {
                if (_animatorFront)
                {
                    // These are replayed on every fixed step of the closed window.
                    _animatorFront.Play("TurretPointClosed");
                }
                if (_animatorBack)
                {
                    _animatorBack.Play("TurretPointBackClosed");
                }
                _turretOpened = false;
                return;
            }

            if (_nextShotInSeconds > 0f)
            {
                // _turretOpened makes the shoot animations start once per cycle instead of
                // restarting each step.
                if (!_turretOpened)
                {
                    if (_animatorFront)
                    {
                        _animatorFront.Play("TurretPointShoot");
                    }
                    if (_animatorBack)
                    {
                        _animatorBack.Play("TurretPointBackShoot");
                    }
                    _turretOpened = true;
                }
                return;
            }
            // The timer resets before spawning, so a failed spawn still waits a full cycle.
            _nextShotInSeconds = FireRate;
            GameObject nextGameObject = BGSpawnSystem.GetNextObject(ProjectilePrefab, false);
            if (nextGameObject)
            {
                nextGameObject.transform.position = this.transform.position + SpawnOffset;
                nextGameObject.GetComponent<BGPathedProjectile>().Initialize(Destination, Speed);

                Effects();
            }
        }
        public void TurnOn()
        {
            _wasScriptActivated = true;
        }
        public void TurnOff()
        {
            _wasScriptActivated = false;
        }
        /// <summary>
        /// Plays ChargingSfxName on this object through the sound manager.
        /// </summary>
        public void PlayChargingSfx()
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(ChargingSfxName, gameObject);
        }
    }
}
