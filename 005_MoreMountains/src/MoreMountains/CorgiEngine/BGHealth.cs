/*
 * Extends Health with bomb-reaction flags, a disappearing animation that advances one step per
 * hit, kill side effects and a shader-driven squash. Init, called from Start, caches sibling
 * components and freezes the disappearing clip at its start. Damage clamps the hit, awards
 * achievements, calls the base damage and scrubs that clip. Kill runs bonus, sprite, animator and
 * flowchart changes before the base kill, and events after it. Squash, Squashing, StopSquashing
 * and OnDisable share _squashRunning and the saved _material. OnMMEvent handles health events only
 * for the first player.
 */
using UnityEngine;
using MoreMountains.Tools;
using System;
using System.Collections;
using JALVIBEX.ConsoleManagers.Achievements;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Add this class to a character and it'll be able to take damage, get killed, and trigger events (respawn, end game, etc)
    /// </summary>
    [AddComponentMenu("Corgi Engine/Character/Core/BG Health")]
    public class BGHealth : Health, MMEventListener<CorgiEngineGameEvent>
    {
        [Header("BG Health")]
        [Information("Disappearing animation, Default Damage Taken, Dash Pause", InformationAttribute.InformationType.Info, false)]
        public string DisappearingAnimationName = "";
        /// <summary>
        /// Used as both invincibility arguments of the base damage call made by Damage.
        /// </summary>
        [Space(20f)]
        public float InvincibilityDurationDamage;
        
        [Space(10f)]        
        public bool IgnoreBomb;
        public bool TakeBombDamage;
        /// <summary>
        /// When false, the bonus given on kill is withheld while the level is in the future.
        /// </summary>
        public bool BonusOnHitInFuture = true;


        public bool TakeBombKickback = true;
        public KickbackStyles BombKickback = KickbackStyles.SmallUpOnlyKickback;
        
        /// <summary>
        /// With AffectParent set, removal on death deactivates or destroys the parent instead of
        /// only this object.
        /// </summary>
        public bool AffectParent;

        [MoreMountains.Tools.Information("DestroyOnKill = destroy object", MoreMountains.Tools.InformationAttribute.InformationType.Info, false)]
        public bool DestroyOnKill;
        public string SetAnimationTriggerOnKill = "";
        
        public Sprite ChangeSpriteOnKill;
        public string OnKillFungusBlockId = "";

        [Space(10f)]
        [Header("Paralyze")]
        public bool IsParalyzable;
        public bool UseParalyzeAnimation;

        public GameObject ParalyzeEffect;


        public GameObject[] EnableOnParalyze;
        public GameObject[] DisableOnParalyze;

        /// <summary>
        /// The squash speeds are the change in _SquashMag per step of about 0.01 seconds. SquashMax
        /// is the peak, and InflateMax is how far below zero the value goes on the way back.
        /// </summary>
        public float SquashingSpeed = 2f;
        public float UnSquashingSpeed = 1f;
        [Range(0, 20)]
        public int SquashMax = 10;
        [Range(0, 5)]
        public int InflateMax = 1;

        public bool ModifyColour = true;

        public UnityEvent EventOnUnparalyze;
        
        
        [Space(10f)]
        public GameObject ReviveEffect;
        public GameObject RestoreHealthEffect;
        public GameObject RespawnEffect;
        public UnityEvent EventOnDamage;
        public UnityEvent[] EventOnKilled;
        

        [Header("Squash")]
        public bool SquashEnabled;
        public Material SquashingMaterial;
        protected BGCharacter _bgCharacter;

        protected RuntimeAnimatorController _animatorController;
        protected float _animationLength;
        protected BonusOnHit _bonusOnHit;
        protected MeshRenderer _meshRenderer;
        protected ActivateOnDistanceMovingEnemy _activateOnDistanceMovingEnemy;
        
        protected int _numberOfFrames;
        protected int _currentFrame;
        protected AnimatorClipInfo[] _animationClip;
        /// <summary>
        /// Set while the Squashing coroutine runs, so Squash never starts a second one and the stop
        /// paths know the animator was disabled.
        /// </summary>
        protected bool _squashRunning = false;
        /// <summary>
        /// Material the sprite had before squashing; it is put back when the squash ends or is
        /// stopped.
        /// </summary>
        protected Material _material;
        
        protected override void Start()
        {
            base.Start();
            Init();
        }
        /// <summary>
        /// Caches the components used by Damage and Kill. The spawner lookup searches the parent
        /// and all its children, so it is made only when a parent exists.
        /// </summary>
        private void Init()
        {
            _bgCharacter = this.GetComponent<BGCharacter>();
            _bonusOnHit = GetComponent<BonusOnHit>();
            _meshRenderer = GetComponent<MeshRenderer>();

            if (transform.parent != null)
                _activateOnDistanceMovingEnemy =transform.parent.gameObject.GetComponentInChildren<ActivateOnDistanceMovingEnemy>();
            
            _animator = GetComponent<Animator>();

            if (_animator && DisappearingAnimationName != "")
            {
                _animatorController = _animator.runtimeAnimatorController;
                // If several clips share the name, the last one's length is kept.
                for (var i = 0; i < _animatorController.animationClips.Length; i++)
                {
                    if (_animatorController.animationClips[i].name == DisappearingAnimationName)
                    {
                        _animationLength = _animatorController.animationClips[i].length;
                    }
                }
                 
                // Playing at time 0 with speed 0 freezes the first frame, so Damage can later jump
                // to a point in the clip.
                _animator.Play(DisappearingAnimationName, 0, 0.0f);            
                _animator.speed = 0;
            }
        }

        protected override void UpdateHealthBar(bool show)
        {
            // Skips the base health bar update while this object is inactive.
            if (!base.gameObject.activeSelf)
                return;
            base.UpdateHealthBar(show);
        }

        public void Damage(int damage, GameObject instigator, DamageTypes damageType = DamageTypes.Default, bool changeSortingLayerToForeground = false)
        {           
            // Invulnerability blocks only hits below 50; a hit of 50 or more still lands. A
            // blocked hit fires no events.
            if (Invulnerable && damage < 50)
                return;
            
            bool rescued = false;
            // Rescue is decided before the damage is applied. The hit must be of type
            // OnRescuePoint, a rescue point must exist, and the character must have more than 1
            // health or god mode must be on.
            if (damage > 0 && damageType == DamageTypes.OnRescuePoint)
            {
                if (Singleton<BGLevelManager>.Instance.RescuePoint != null)
                {
                    if (CurrentHealth > 1 || PersistentSingleton<GameManager>.Instance.IsGodModeEnabled())
                    {
                        rescued = true;
                    }
                }
            }
            
            // Clamps the hit to the remaining health. Example: with 2 health, a hit of 5 becomes a
            // hit of 2.
            if (CurrentHealth - damage < 0)
            {
                damage = CurrentHealth;
            }

            if (changeSortingLayerToForeground)
                _controller.IsSquashedHurted = true;

            // The achievement for hurting a shadow is chosen by the first matching prefix of the
            // instigator's name.
            if (_bgCharacter != null && _bgCharacter.IsShadow)
            {
                if (instigator != null && instigator.name.StartsWith("DashShield"))
                {
                    MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(YesterMorrowAchievements.BODYCHECK, 1);
                }
                else if(instigator != null && instigator.name.StartsWith("DamageArea"))
                {
                    MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(YesterMorrowAchievements.FLASHBANG, 1);
                }
                else if (instigator != null && instigator.name.StartsWith("MegastompShield"))
                {
                    MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(YesterMorrowAchievements.EVERLIGHT_STAMPEDE, 1);
                }
            }
            
            // Calls the base overload that takes invincibility durations, not this method, so
            // there is no recursion.
            base.Damage(damage, instigator, InvincibilityDurationDamage, InvincibilityDurationDamage);
            EventOnDamage.Invoke();

            // The hit bonus fires only if the character survived; a killing hit leaves the bonus
            // to Kill.
            if (CurrentHealth > 0 && _bonusOnHit)
            {
                _bonusOnHit.OnHit(false);
            }
                
            // Player GUI events fire after the base damage on every hit not blocked above,
            // including a zero hit.
            if (_character != null && _character.CharacterType == Character.CharacterTypes.Player)
            {
                MMEventManager.TriggerEvent(new BGGUIEvent(BGGUIEventTypes.LifeLost));

                if (rescued)
                {
                    MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.PlayerRescuePoint));
                }
            }

            if (DisappearingAnimationName != "")
            {
                // The position in the clip grows with health lost. Example: a 1-second clip with
                // MaximumHealth 4 and CurrentHealth 3 after the hit gives 0.25 × 2 = 0.5, passed
                // as the normalized time. Speed is set to 1 only for the Play call, then back to 0
                // to hold that frame.
                var normalizedLength = (_animationLength * (1f / MaximumHealth)) * (MaximumHealth - CurrentHealth + 1);
                
                _animator.speed = 1;
                _animator.Play(DisappearingAnimationName, 0, normalizedLength);            
                _animator.speed = 0;
            }
            
        }

        protected override void DestroyObject()
        {
            base.DestroyObject();
           
            // Without DestroyOnDeath, only the base handling runs.
            if (!DestroyOnDeath)
                return;

            // The parent is deactivated first; with DestroyOnKill it is then destroyed as well.
            if (AffectParent && gameObject.transform.parent != null)
            {
                gameObject.transform.parent.gameObject.SetActive(false);
            }
            
            
            if (DestroyOnKill)
            {
                if (AffectParent && gameObject.transform.parent != null)
                {
                    UnityEngine.Object.Destroy(gameObject.transform.parent.gameObject);
                }
                else
                {
                    UnityEngine.Object.Destroy(gameObject);
                }
            }
        }

        /// <summary>
        /// Order matters here. The bonus, sprite, trigger and flowchart steps run before base.Kill,
        /// while the killed events, creature event, shadow count, collider and spawner notice
        /// follow it.
        /// </summary>
        public override void Kill()
        {          
            if (_bonusOnHit)
            {
                // Reduces to: give the bonus outside the future, or in the future only when
                // BonusOnHitInFuture is set.
                if (!Singleton<BGLevelManager>.Instance.IsFuture ||
                    (Singleton<BGLevelManager>.Instance.IsFuture && BonusOnHitInFuture))
                {
                    _bonusOnHit.OnHit(true);
                }
            }
              

            if (ChangeSpriteOnKill != null && _renderer.GetComponent<SpriteRenderer>())
            {
                _renderer.GetComponent<SpriteRenderer>().sprite = ChangeSpriteOnKill;
            }

            if (SetAnimationTriggerOnKill != "" && gameObject.GetComponent<Animator>())
            {
                gameObject.GetComponent<Animator>().SetTrigger(SetAnimationTriggerOnKill);
            }

            if (OnKillFungusBlockId != "")
            {
                // Clears the flowchart's completion callback so the block runs without one left
                // over from before.
                PersistentSingleton<GameManager>.Instance.Flowchart.OnCompleteAction = null;
                PersistentSingleton<GameManager>.Instance.Flowchart.ExecuteBlock(OnKillFungusBlockId);
            }

            base.Kill();

            for (int i = 0; i < EventOnKilled.Length; i++)
            {
                EventOnKilled[i].Invoke();
            }

            if (_bgCharacter)
            {
                MMEventManager.TriggerEvent(new KilledCreatureEvent(_bgCharacter.CharacterTypeID));
            }

            
            if (_bgCharacter != null && _bgCharacter.IsShadow)
            {                
                // The counter is kept on the persistent GameManager. Every shadow kill from the
                // hundredth on sends the achievement progress again.
                PersistentSingleton<GameManager>.Instance.ShadowsKilledCounter++;
                if (PersistentSingleton<GameManager>.Instance.ShadowsKilledCounter >= 100)
                {
                    MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(YesterMorrowAchievements.SHADOWBANE, 100);
                }
            }

            
            if (CollisionsOffOnDeath && _collider2D != null)
            {
                // Disabling the collider after the base kill stops further contacts with the dead
                // object.
                _collider2D.enabled = false;
            }

            if (_activateOnDistanceMovingEnemy != null)
            {
                // Tells the spawner found in the parent's hierarchy that its spawned object died.
                _activateOnDistanceMovingEnemy.SpawnedObjectKilled();                
            }
        }

        public void PauseStart()
        {
            if (_character != null) 
       ;     
        }
        
        public void Squash()
        {
            if(SquashEnabled == false)
                return;
            
            // The coroutine is started by name so that StopCoroutine with the same name can end
            // it.
            if (!_squashRunning)
            {
                _squashRunning = true;
                StartCoroutine("Squashing");
            }
        }
        
        IEnumerator Squashing()
        {
            _material = GetComponent<SpriteRenderer>().material;
            
            GetComponent<SpriteRenderer>().material = SquashingMaterial;
            _animationClip = GetComponent<Animator>().GetCurrentAnimatorClipInfo(0); 
            
            // Example: a 0.5-second clip at 12 frames per second gives 6 frames. A normalized time
            // of 2.4 keeps the fraction 0.4, which is frame 2, sent to the shader as 3.
            _numberOfFrames = (int)(_animationClip[0].clip.length * _animationClip[0].clip.frameRate);
            _currentFrame = (int)(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime % 1 * _numberOfFrames);
            // The animator is stopped so the sprite stays on the frame the shader is told about.
            _animator.enabled = false;
		            
            SquashingMaterial.SetFloat("_HorizontalStretch", 0.01f);
            SquashingMaterial.SetInt("_NoOfFrames", _numberOfFrames);
            SquashingMaterial.SetInt("_CurrentFrame", _currentFrame + 1);
            SquashingMaterial.SetInt("_MaximumSquashValue", SquashMax);
            SquashingMaterial.SetInt("_ModifyColour", ModifyColour ? 1 : 0);
            float float1 = 0.0f;        

            // With the defaults 2 and 10, the value goes 0, 2, 4, 6, 8, 10, one step about every
            // 0.01 seconds. The unsquash then goes from 10 down to -1 in steps of 1 with
            // InflateMax 1.
            while (float1 <= SquashMax)
            {
                SquashingMaterial.SetFloat("_SquashMag", float1);
                yield return new WaitForSeconds(0.01f);
                float1 = float1 + SquashingSpeed;
            }
		            
            float1 = SquashMax;
            while (float1 >= -InflateMax)
            {
                SquashingMaterial.SetFloat("_SquashMag", float1);
                yield return new WaitForSeconds(.01f);
                float1 = float1 - UnSquashingSpeed;

            }
		            
            // Restores the saved material and the animator and clears the flag, as StopSquashing
            // does on interruption.
            GetComponent<SpriteRenderer>().material = _material;
            
            _animator.enabled = true;        
            _squashRunning = false;
        }

        /// <summary>
        /// The revive effect plays only once the level has started, so a revive before then shows
        /// no effect.
        /// </summary>
        public override void Revive()
        {
            if (Singleton<BGLevelManager>.Instance != null &&
                Singleton<BGLevelManager>.Instance.IsLevelStarted)
            {
                ReviveEffect.PlayParticle(gameObject);
            }
            
            base.Revive();
            
            // Stopping the squash after the base revive puts back the original material and
            // animator.
            StopSquashing();
        }

        private void StopSquashing()
        {
            // _material is set only by Squashing, so before any squash the renderer is left alone.
            if (_material != null)
            {
                GetComponent<SpriteRenderer>().material = _material;
            }
            
            StopCoroutine("Squashing");
            // The animator was disabled only if a squash was under way, so it is re-enabled only
            // then.
            if (_squashRunning && _animator != null)
            {
                _animator.enabled = true;
            }
            _squashRunning = false;
        }

        public void RefillHealth()
        {
            ResetHealthToMaxHealth();
        }

        public void IncreaseMaximumHealth()
        {
            // Maximum health stays between 1 and 13. Example: at 13, one more increase leaves 13
            // but still refills health and re-sends both achievement updates.
            MaximumHealth = Mathf.Clamp(MaximumHealth + 1, 1, 13);
            if (MaximumHealth >= 7)
            {
                MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(YesterMorrowAchievements.RESILIENT, 1);
            }

            if (MaximumHealth >= 10)
            {
                MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(YesterMorrowAchievements.INDOMITABLE, 1);
            }
            ResetHealthToMaxHealth();
        }

        /// <summary>
        /// Handles health-related game events for the player
        /// </summary>
        /// <param name="gameEvent"></param>
        public void OnMMEvent(CorgiEngineGameEvent gameEvent)
        {
            // Only the first player's health reacts, since every enabled BGHealth subscribes to
            // these events.
            if (this.gameObject != Singleton<LevelManager>.Instance.Players[0].gameObject)
                return;
            
            switch(gameEvent.GameMethod)
            {
                case GameMethods.IncreaseMaximumHealth:
                    IncreaseMaximumHealth();
                    ReviveEffect.PlayParticle(gameObject);
                    MMEventManager.TriggerEvent(new BGGUIEvent(BGGUIEventTypes.IncreaseMaximumHealth));
                    break;

                case GameMethods.RefillHealth:
                    // For a refill the GUI event is sent before health changes, while for a
                    // maximum increase it is sent after.
                    MMEventManager.TriggerEvent(new BGGUIEvent(BGGUIEventTypes.RefillHealth));
                    RefillHealth();
                    ReviveEffect.PlayParticle(gameObject);
                    break;

                case GameMethods.AddHeartPiece:
                    ResetHealthToMaxHealth();
                    RestoreHealthEffect.PlayParticle(gameObject);
                    break;
            }
        }

        protected override void OnEnable()
        {
            this.MMEventStartListening<CorgiEngineGameEvent>();
            base.OnEnable();
            
            // Every enable also revives, resetting health and any squash; events are subscribed
            // before that.
            Revive();
        }

        /// <summary>
        /// OnDisable, we stop listening to events
        /// </summary>
        protected void OnDisable()
        {
            // Stops listening and ends any squash, re-enabling the animator if a squash was
            // mid-run. The material is put back by the Revive in the next OnEnable.
            this.MMEventStopListening<CorgiEngineGameEvent>();
            StopCoroutine("Squashing");
            if (_squashRunning && _animator != null)
            {
                _animator.enabled = true;
            }
            _squashRunning = false;
        }
        
    }
}
