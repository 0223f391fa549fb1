/*
 * Runs a time-freeze character ability whose length is limited by a shared budget,
 * BGLevelManager.TimeFreezeTimeLeft. HandleInput starts or stops the freeze, depending on
 * BGLevelManager.Instance.IsTimeFreezeActivated. ProcessAbility drains the budget while the freeze
 * is active and refills it otherwise, sends the ratio to the HUD bar, and stops the freeze once
 * the budget falls below zero. Starting the freeze pauses animators, particle systems, water,
 * foliage and selected rigidbodies, and records what it paused so that stopping can restore those
 * objects. A malfunction flag makes a start raise an event instead of freezing.
 */
using Game2DWaterKit;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class BGCharacterTimeFreeze : CharacterAbility
    {
        public Vector3 LightSpawnOffset = Vector3.zero;
        public float TimeFreezeCooldown = 6f;

        public GameObject TimeFreezeEffect;
        public GameObject CooldownEffect;
        /// <summary>
        /// Full budget in seconds. It is the divisor for the HUD bar ratio and the cap for
        /// refilling, so it must stay above zero.
        /// </summary>
        public float _timeFreezeDuration = 3f;
        public const float _timeToPrepareTimeFreeze = 0.01f;
        public LayerMask ProjectileLayerMask;
        public LayerMask MovingPlatformLayerMask;
        public Material FoliageMaterial;
        private const float _MinTimeToCancel = 0.01f;
        /// <summary>
        /// While true, StartTimeFreeze plays the start sound and raises a MalfunctioningTimeFreeze
        /// event but does not freeze. ResetSpawnedLight clears it, and Reset reaches that through
        /// StopAbility.
        /// </summary>
        private bool _IsTimeFreezeMalfunctioning;
        private float _cooldownTimestamp;
        /// <summary>
        /// Holds the systems paused by the last PauseTimeFreezedObjects, so unpausing resumes only
        /// those.
        /// </summary>
        private List<ParticleSystem> _particles;
        protected ParticleSystem _timeFreezeEffectParticle;
        protected float _foliageMaterialWindStrengthOriginal;
        /// <summary>
        /// Holds the animators disabled by the last PauseTimeFreezedObjects, so
        /// UnpauseTimeFreezedObjects re-enables only these.
        /// </summary>
        private List<Animator> _animators;

        public void SetTimeFreezeMalfunctioning(bool malfunctioning) => _IsTimeFreezeMalfunctioning = malfunctioning;

        protected override void Initialization()
        {
            // The pause and unpause methods use these lists, so Initialization must run before any
            // freeze.
            _particles = new List<ParticleSystem>();
            _animators = new List<Animator>();
            base.Initialization();

            _cooldownTimestamp = 0f;
            // Saves the material's value before any freeze zeroes it, so UnpauseTimeFreezedObjects
            // can restore it.
            _foliageMaterialWindStrengthOriginal = FoliageMaterial.GetFloat("Vector1_36BC0FD6");

            // The budget starts full, so the bar reads 1 and no refill runs until a freeze is
            // used.
            BGLevelManager.Instance.TimeFreezeTimeLeft = _timeFreezeDuration;
        }

        /// <summary>
        /// Monitors input
        /// </summary>
        protected override void HandleInput()
        {
            // One ButtonDown press acts as a toggle: it stops an active freeze or tries to start
            // one.
            if (BGLevelManager.Instance.IsTimeFreezeActivated)
            {
                if (_inputManager.TimeFreezeButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
                {
                    StopTimeFreeze();
                }
            }
            else
            {
                if (_inputManager.TimeFreezeButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
                {
                    StartTimeFreeze();
                }
            }
        }

        public override void ProcessAbility()
        {
            if (BGLevelManager.Instance.IsTimeFreezeActivated)
            {
                // Example with _timeFreezeDuration 3 at 60 fps: each frame removes about 0.0167,
                // so the bar moves from 1.0 to about 0.994 and so on, and the freeze ends roughly
                // 3 seconds later.
                BGLevelManager.Instance.TimeFreezeTimeLeft -= Time.deltaTime;
                float valueTimeFreezeBar = BGLevelManager.Instance.TimeFreezeTimeLeft / _timeFreezeDuration;
                PersistentSingleton<HUDController>.Instance.TimeFreezeBarValue(valueTimeFreezeBar);

                // The test is strictly below zero, so a budget of exactly 0 keeps the freeze
                // running for one more frame.
                if (BGLevelManager.Instance.TimeFreezeTimeLeft < 0)
                {
                    StopTimeFreeze();
                }
            }
            else if (BGLevelManager.Instance.TimeFreezeTimeLeft < _timeFreezeDuration)
            {
                // Refill runs at the same rate as the drain. The last step can overshoot
                // _timeFreezeDuration by up to one frame's deltaTime, giving a bar value just
                // above 1, and then the condition stops refilling.
                BGLevelManager.Instance.TimeFreezeTimeLeft += Time.deltaTime;
                float valueTimeFreezeBar = BGLevelManager.Instance.TimeFreezeTimeLeft / _timeFreezeDuration;
                PersistentSingleton<HUDController>.Instance.TimeFreezeBarValue(valueTimeFreezeBar);
            }
        }

        protected void StartTimeFreeze()
        {
            if (!AbilityPermitted)
            {
                return;
            }

            // Usage is recorded for the achievement check even if the freeze then malfunctions.
            PersistentSingleton<GameManager>.Instance.TimeFreezeUsed = true;
            PersistentSingleton<GameManager>.Instance.CheckAllAbilitiesUsedAchivement();

            PlayAbilityStartSfx();

            if (!_IsTimeFreezeMalfunctioning)
            {
                BGLevelManager.Instance.IsTimeFreezeActivated = true;
                // Spawns the effect on this object, mirrored when the character faces left.
                // Collision on the effect's first child particle system is turned off here and
                // back on in StopTimeFreeze.
                _timeFreezeEffectParticle = Helpers.PlayParticle(TimeFreezeEffect, gameObject, true, !_character.IsFacingRight);
                if (_timeFreezeEffectParticle)
                {
                    ParticleSystem.CollisionModule collisionModule = _timeFreezeEffectParticle.transform.GetChild(0).GetComponent<ParticleSystem>().collision;
                    collisionModule.enabled = false;
                }
                TimeFreezeFXController.Instance.PlayTimeFreezeFX();
                PauseTimeFreezedObjects();
                PlayAbilityUsedSfx();
            }
            else
            {
                MMEventManager.TriggerEvent(new CorgiEngineGameEvent(GameMethods.MalfunctioningTimeFreeze));
            }
        }

        public void StopTimeFreeze()
        {
            // This always clears the flag and unpauses, even after a malfunctioning start. Effect
            // cleanup is skipped when no effect particle exists.
            BGLevelManager.Instance.IsTimeFreezeActivated = false;

            if (_timeFreezeEffectParticle)
            {
                var collisionModule = _timeFreezeEffectParticle.transform.GetChild(0).GetComponent<ParticleSystem>().collision;
                collisionModule.enabled = true;
                _timeFreezeEffectParticle.Stop(true, ParticleSystemStopBehavior.StopEmitting);
                TimeFreezeFXController.Instance.StopTimeFreezeFX();
            }

            PlayAbilityStopSfx();
            UnpauseTimeFreezedObjects();
        }

        public void ResetSpawnedLight()
        {
            _IsTimeFreezeMalfunctioning = false;
        }

        protected void PauseTimeFreezedObjects()
        {
            // Future-era ambient particles are paused explicitly here and resumed with Play when
            // unpausing.
            if (BGLevelManager.Instance.IsFuture)
            {
                for (int index = 0; index < BGLevelManager.Instance.DayNightManager.FutureParticles.Length; index++)
                {
                    BGLevelManager.Instance.DayNightManager.FutureParticles[index].GetComponent<ParticleSystem>().Pause(true);
                }
            }

            // A weather value of 0 is skipped. Any other value is cast to an index into
            // WeatherParticles, and that entry's first child particle system is paused.
            if (BGLevelManager.Instance.DayNightManager.CurrentWeather != 0)
            {
                BGLevelManager.Instance.DayNightManager.WeatherParticles[(int)BGLevelManager.Instance.DayNightManager.CurrentWeather].transform.GetChild(0).GetComponent<ParticleSystem>().Pause(true);
            }

            // Sets the water kit's static time scale to 0. Unpausing sets it back to 1, not to a
            // saved value.
            Game2DWaterKitObject.TimeScale = 0f;
            if (_animators != null && _animators.Count > 0)
            {
                _animators.Clear();
            }
            // Animators in scenes whose names end in _common or _wrapper are skipped unless their
            // root object is named Checkpoints. Objects with a NotFreezable component are skipped
            // as well. Each frozen animator gets speed 0, is disabled and is recorded.
            foreach (Animator animatedObject in FindObjectsOfType(typeof(Animator)) as Animator[])
            {
                bool isFreezeable = true;

                if (animatedObject.gameObject.scene.name.EndsWith("_common") || animatedObject.gameObject.scene.name.EndsWith("_wrapper"))
                {
                    if (animatedObject.gameObject.transform.root.name != "Checkpoints")
                    {
                        isFreezeable = false;
                    }
                }

                if(isFreezeable)
                {
                    if(animatedObject.gameObject.GetComponent<NotFreezable>() == null)
                    {
                        animatedObject.speed = 0f;
                        animatedObject.enabled = false;
                        _animators.Add(animatedObject);
                    }
                }
            }

            // Zeroes the foliage property for the freeze. The original value was saved in
            // Initialization.
            FoliageMaterial.SetFloat("Vector1_36BC0FD6", 0f);

            if (_particles != null && _particles.Count > 0)
            {
                _particles.Clear();
            }
            // Only systems that are already playing are paused and recorded, so systems that were
            // stopped stay stopped afterwards. Systems in _common or _wrapper scenes are never
            // paused, and unlike animators there is no Checkpoints exception.
            foreach (ParticleSystem particleEmitter in FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[])
            {
                if (!particleEmitter.gameObject.scene.name.EndsWith("_common"))
                {
                    if (!particleEmitter.gameObject.scene.name.EndsWith("_wrapper"))
                    {
                        if (particleEmitter.isPlaying)
                        {
                            _particles.Add(particleEmitter);
                            particleEmitter.Pause(true);
                        }
                    }
                }
            }
            // Rigidbodies on ProjectileLayerMask stop simulating. Those on MovingPlatformLayerMask
            // freeze only if they carry PausableDynamicRigidBody, which keeps their velocities
            // before they are zeroed and made kinematic. The projectile test wins when a layer is
            // in both masks.
            foreach (Rigidbody2D rigidbody2DComponent in FindObjectsOfType(typeof(Rigidbody2D)) as Rigidbody2D[])
            {
                if (MMLayers.LayerInLayerMask(rigidbody2DComponent.gameObject.layer, ProjectileLayerMask))
                {
                    rigidbody2DComponent.simulated = false;
                }
                else if (MMLayers.LayerInLayerMask(rigidbody2DComponent.gameObject.layer, MovingPlatformLayerMask))
                {
                    if(rigidbody2DComponent.gameObject.GetComponent<PausableDynamicRigidBody>())
                    {
                        rigidbody2DComponent.gameObject.GetComponent<PausableDynamicRigidBody>().Velocity = rigidbody2DComponent.velocity;
                        rigidbody2DComponent.gameObject.GetComponent<PausableDynamicRigidBody>().AngularVelocity = rigidbody2DComponent.angularVelocity;
                        rigidbody2DComponent.velocity = Vector3.zero;

                        rigidbody2DComponent.isKinematic = true;
                    }
                }
            }
        }

        protected void UnpauseTimeFreezedObjects()
        {
            if(BGLevelManager.Instance.IsFuture)
            {
                for (int index = 0; index < BGLevelManager.Instance.DayNightManager.FutureParticles.Length; index++)
                {
                    BGLevelManager.Instance.DayNightManager.FutureParticles[index].GetComponent<ParticleSystem>().Play(true);
                }
            }

            if (BGLevelManager.Instance.DayNightManager.CurrentWeather != 0)
            {
                BGLevelManager.Instance.DayNightManager.WeatherParticles[(int)BGLevelManager.Instance.DayNightManager.CurrentWeather].transform.GetChild(0).GetComponent<ParticleSystem>().Play(true);
            }

            Game2DWaterKitObject.TimeScale = 1f;
            // Only animators that still exist and are still disabled are restored, and they get
            // speed 1 rather than any earlier speed.
            foreach (Animator animator in _animators)
            {
                if(animator != null && !animator.enabled)
                {
                    animator.speed = 1f;
                    animator.enabled = true;
                }
            }

            // Destroyed systems and systems no longer paused are skipped.
            foreach (ParticleSystem particle in _particles)
            {
                if (particle != null && particle.isPaused)
                {
                    particle.Play(true);
                }
            }

            FoliageMaterial.SetFloat("Vector1_36BC0FD6", _foliageMaterialWindStrengthOriginal);

            // Rigidbodies are searched again instead of tracked. Platforms get back the velocities
            // stored on PausableDynamicRigidBody and become non-kinematic.
            foreach (Rigidbody2D rigidbody2DComponent in FindObjectsOfType(typeof(Rigidbody2D)) as Rigidbody2D[])
            {
                if (MMLayers.LayerInLayerMask(rigidbody2DComponent.gameObject.layer, ProjectileLayerMask))
                {
                    rigidbody2DComponent.simulated = true;
                }
                else if (MMLayers.LayerInLayerMask(rigidbody2DComponent.gameObject.layer, MovingPlatformLayerMask))
                {
                    if (rigidbody2DComponent.gameObject.GetComponent<PausableDynamicRigidBody>())
                    {
                        rigidbody2DComponent.velocity = rigidbody2DComponent.gameObject.GetComponent<PausableDynamicRigidBody>().Velocity;
                        rigidbody2DComponent.angularVelocity = rigidbody2DComponent.gameObject.GetComponent<PausableDynamicRigidBody>().AngularVelocity;

                        rigidbody2DComponent.isKinematic = false;
                    }
                }
            }
        }

        protected override void InitializeAnimatorParameters() { }

        public override void UpdateAnimator() { }

        /// <summary>
        /// This only clears the malfunction flag and does not end an active freeze.
        /// </summary>
        public void StopAbility()
        {
            ResetSpawnedLight();
        }

        public override void Reset()
        {
            StopAbility();
        }
    }
}
