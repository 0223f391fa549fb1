/*
 * Runs a thrown bomb's lifetime through a BombStates state machine. Each enable pulls the bomb out
 * and disarms it at once, restarting a countdown of TimeToExplode + DelayForSelfDestroy.
 * FixedUpdate drains that countdown, runs the flicker timer and sparks in its later part, and
 * calls Explode when it drops below DelayForSelfDestroy. Explode enables the damage area, plays
 * effects and spawns DamageRadius, and on the next unfrozen FixedUpdate the Exploded state leads
 * to ArmBomb, which deactivates the object until it is enabled again.
 */
using UnityEngine;
using MoreMountains.Tools;
using Com.LuisPedroFonseca.ProCamera2D;

namespace MoreMountains.CorgiEngine
{
    public class ProjectileBomb : MonoBehaviour
    {
        public MMStateMachine<BombStates> BombState;
        public float TimeToExplode = 1f;
        public float DelayForSelfDestroy = 0.51f;

        public BGCharacterBomb BombAbility;
        public GameObject DamageRadius;
        public GameObject DamageArea;
        public GameObject ExplodeEffect;
        public ShakePreset CameraShakePreset;
        public GameObject SparksEffect;
        
        [Header("Sounds")]
        public string TickingSfxName;
        public string ExplodeSfxName;

        public Sprite Phase0Sprite;
        public Sprite Phase1Sprite;
        public Sprite Phase2Sprite;

        [Header("Flicker")] public float DelayBeforeTicking = 0.9f;
        public float StartFlickTime = 0.3f;
        /// <summary>
        /// Floor for the flicker interval, which shrinks by 0.025 per cycle starting from
        /// StartFlickTime.
        /// </summary>
        public float MinFlickTime = 0.1f;

        protected float _timer;
        protected float _flickTimer;
        protected float _flickTime;
        protected AudioSource _tickingSfx;
        protected SpriteRenderer _spriteRenderer;
        protected BGCollision _bgCollision;
        protected Collider2D _collider;
        public enum BombStates { Armed, PullOut, Disarmed, Exploded }

        protected void Awake()
        {
            Initialization();
        }

        protected void Initialization()
        {
            BombState = new MMStateMachine<BombStates>(this.gameObject, true);
            BombState.ChangeState(BombStates.Armed);
            
            DamageArea.SetActive(false);
            _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            _collider = gameObject.GetComponent<Collider2D>();
            _bgCollision = GetComponent<BGCollision>();
        }

        /// <summary>
        /// Awake runs before OnEnable, so Initialization has already created the state machine and
        /// cached the collider by the time the countdown is reset here.
        /// </summary>
        protected void OnEnable()
        {
            PullOutBomb();
        }

        protected void ArmBomb()
        {
            BombState.ChangeState(BombStates.Armed);
            DamageArea.SetActive(false);
            // Deactivating stops FixedUpdate; the next activation goes through OnEnable and starts
            // a fresh countdown.
            gameObject.SetActive(false);
        }

        protected void PullOutBomb()
        {
            BombState.ChangeState(BombStates.PullOut);
            transform.rotation = Quaternion.identity;

            DisarmBomb();
        }
        
        /// <summary>
        /// Public, so calling it during the countdown restarts it; the collider stays off until
        /// EnableCollision is called.
        /// </summary>
        public void DisarmBomb()
        {
            _timer = TimeToExplode + DelayForSelfDestroy;
            _flickTime = StartFlickTime;
            _flickTimer = _flickTime;
            
            BombState.ChangeState(BombStates.Disarmed);
            transform.rotation = Quaternion.identity;
            if (SparksEffect != null)
            {
                SparksEffect.SetActive(false);
            }
            _collider.enabled = false;
        }

        protected void FixedUpdate()
        {
            if (Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
            {
                return;
            }

            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
            _timer -= Time.deltaTime;

            if (BombState.CurrentState == BombStates.Disarmed)
            {
                // With the defaults the timer starts at 1.51, flickering begins below 1.51 - 0.9 =
                // 0.61, and the bomb explodes below 0.51, about one second after disarming.
                if (_timer < DelayForSelfDestroy)
                {
                    Explode();
                }
                else if (_timer < TimeToExplode + DelayForSelfDestroy - DelayBeforeTicking)
                {
                    _flickTimer -= Time.deltaTime;

                    // This check sits inside the flicker branch, so with the defaults the sparks
                    // appear once the timer is below 0.61, not at 1.45.
                    if (_timer < 1.45f && SparksEffect != null)
                    {
                        SparksEffect.SetActive(true);
                    }
                    
                    // The timer must overshoot to -0.1 before it resets. The interval then drops
                    // by 0.025 while it is above MinFlickTime, so 0.3 falls to about 0.1 after
                    // eight cycles.
                    if (_flickTimer < 0 && _flickTimer < -0.1f)
                    {
                        if (_flickTime > MinFlickTime)
                        {
                            _flickTime -= 0.025f;
                        }

                        _flickTimer = _flickTime;
                    }
                }
            }
            else if (BombState.CurrentState == BombStates.Exploded)
            {
                // Explode sets this state, so the damage area stays active for one fixed step
                // before ArmBomb turns it and the object off.
                ArmBomb();
            } 
        }

        public void Explode()
        {
            StopTickingSound();
            DamageArea.SetActive(true);
            Helpers.PlayParticle(ExplodeEffect, gameObject);
            BombState.ChangeState(BombStates.Exploded);
            
            if (CameraShakePreset)
            {
                ProCamera2DShake.Instance.Shake(CameraShakePreset);
            }
            
            PersistentSingleton<SoundManager>.Instance.PlaySound(ExplodeSfxName, gameObject);
            
            Helpers.GetCameraPlayEffectPosition(this.gameObject);
            Instantiate(DamageRadius, transform.position, Quaternion.identity);
            if (BombAbility)
            {
                BombAbility.ResetSpawnedBomb();
            }
        }
        
        // it can also explode when is being knocked back
        public void ExplodeWhenContactDarkEnergy()
        {
            // Explodes only if the current collider is tagged DarkEnergy or its main collision
            // object carries VisualStateParameters marked IsInfected.
            if (_bgCollision && _bgCollision.CurrentCollider != null)
            {
                bool parentsIsInfectedCheck = false;
                VisualStateParameters visualStateParameters = Helpers.GetMainCollisionObject(_bgCollision.CurrentCollider.gameObject)
                    .GetComponent<VisualStateParameters>();
                if (visualStateParameters && visualStateParameters.IsInfected)
                {
                    parentsIsInfectedCheck = true;
                }
                
                if (_bgCollision.CurrentCollider.CompareTag("DarkEnergy") || parentsIsInfectedCheck)
                {
                    Explode();
                }
            }
        }

        // for knock back skill, the bomb doesn't exist anymore for that time
        public void DiscardBomb()
        {
            // Skips every Explode effect; the Exploded state alone makes the next FixedUpdate
            // deactivate the bomb without dealing damage.
            StopTickingSound();
            BombState.ChangeState(BombStates.Exploded);
        }

        #region "Ticking Sound"

        protected void PlayTickingSound()
        {
        }

        public void EnableCollision()
        {
            _collider.enabled = true;
        }

        protected void StopTickingSound()
        {
        }

        private void OnDisable()
        {
            StopTickingSound();
        }
        #endregion

    }
}
