/*
 * Extends the engine character with paralysis, a level-wide time freeze, wind animation flags,
 * per-platform sorting layers with a squashed tint, and collider resizing on state changes.
 * Paralysis and time freeze both go through FreezeMovement and UnFreezeMovement, and each checks
 * the other's flag. Movement is therefore frozen by whichever starts first and restored only when
 * both have ended. Update drives the per-frame work: it counts down the paralysis timer, follows
 * the level manager's time-freeze flag, then optionally picks a sorting layer and tint for the
 * body and both hair renderers. Paralysis ends in two steps: UnParalyze sets ParalyzeId 2, and
 * UnParalyzeImmediately does the actual release, either at once or from a later call.
 */
using Anima2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System;
using System.Collections;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Most animation calls go through MMAnimator helpers. The sliding and petting calls act on the
    /// first player's Animator rather than this character's.
    /// </summary>
    public class BGCharacter : Character
    {
        /// <summary>
        /// Applied to the body material and both hair renderers whenever SetNormalVisual runs.
        /// </summary>
        public Color NormalColor = new Color(1, 1, 1, 1);
        /// <summary>
        /// An alpha of 0.1 leaves the character nearly transparent while the controller reports a
        /// squashed hurt.
        /// </summary>
        public Color SquashedColor = new Color(1, 1, 1, 0.1f);
        public string CharacterTypeID = null;
        /// <summary>
        /// When true, Flip mirrors every direct child on x. For example, a child at local x 0.5
        /// with scale 1 ends at x -0.5 with scale -1.
        /// </summary>
        public bool FlipChildrensOnFlip = false;
        /// <summary>
        /// Gates the whole sorting-layer and tint block at the end of Update. When false, Update
        /// stops after the time-freeze sync.
        /// </summary>
        public bool SetSortingLayerOnOneWayPlatform = false;
        /// <summary>
        /// OnEnable skips UnFreeze for shadows while the input manager is in cutscene mode.
        /// </summary>
        public bool IsShadow = false;
        /// <summary>
        /// Set by Paralyze and cleared only by UnParalyzeImmediately. While it is true, time-freeze
        /// changes leave movement alone.
        /// </summary>
        public bool IsParalyzed = false;
        [ReadOnly]
        public bool IsTimeFreezed = false;
        [ReadOnly]
        public bool IsInWind = false;
        [ReadOnly]
        public bool UseInWindAnimation = false;
        [ReadOnly]
        public bool IsFacingWind = false;
        [ReadOnly]
        public Wind HorizontalWind;
        [ReadOnly]
        public Wind VerticalWind;

        /// <summary>
        /// The particle returned by PlayParticle when paralysis starts. It is stopped and
        /// deactivated on release and on disable.
        /// </summary>
        protected ParticleSystem _paralyzeEffectParticle = null;

        private BGCharacterHorizontalMovement _characterHorizontalMovement;
        /// <summary>
        /// Seconds of paralysis left. Update subtracts deltaTime from it each frame.
        /// </summary>
        private float _timerParalyzed;
        /// <summary>
        /// Looked up on the first child only, and flipped along with the character.
        /// </summary>
        private BGStompable _stompable = null;

        private AIBrain _brain = null;

        /// <summary>
        /// True from a ChangeState that resized the collider until the next physics step has run.
        /// </summary>
        private bool _isChangingCollider = false;

        private BGCharacterJump _characterJump = null;

        private HairController _hairController = null;

        /// <summary>
        /// The first children of the past and future hair objects. Their sorting layer and color
        /// follow the body's.
        /// </summary>
        private SpriteMeshInstance _hairPastRenderer = null, _hairFutureRenderer = null;

        /// <summary>
        /// FlySpeed saved by FreezeMovement so UnFreezeMovement can put it back.
        /// </summary>
        private float _prevFlySpeed;


        protected override void Initialization()
        {
            // Components are cached before base.Initialization runs.
            _characterHorizontalMovement = this.GetComponent<BGCharacterHorizontalMovement>();
            _characterJump = this.GetComponent<BGCharacterJump>();
            _controller = this.GetComponent<BGCorgiController>();
            _brain = this.GetComponent<AIBrain>();

            _hairController = this.GetComponent<HairController>();

            // With no children, _stompable stays null and Flip skips it.
            if (this.transform.childCount > 0)
            {
                _stompable = this.transform.GetChild(0).gameObject.GetComponent<BGStompable>();
            }

            base.Initialization();

            // The hair is set up for the level's current past or future state. Both renderers are
            // cached only when a HairController exists.
            if (_hairController)
            {
                _hairController.Initialise(Singleton<BGLevelManager>.Instance.IsFuture);

                _hairPastRenderer = _hairController.YuiPastHair.transform.GetChild(0).GetComponent<SpriteMeshInstance>();
                _hairFutureRenderer = _hairController.YuiFutureHair.transform.GetChild(0).GetComponent<SpriteMeshInstance>();
            }
        }

        public override void RespawnAt(Transform spawnPoint, FacingDirections facingDirection)
        {
            base.RespawnAt(spawnPoint, facingDirection);

            gameObject.GetComponentNoAlloc<BGCorgiController>();

            // Resets ParalyzeId to 0 so a respawned character does not keep the release pose.
            SetAnimatorParalyzeId(0);
        }

        public override void Flip()
        {
            // Flip does nothing while rolling or dashing. In that case the stompable, the children
            // and the hair are also left unchanged.
            if (MovementState != null)
            {
                if (MovementState.CurrentState == CharacterStates.MovementStates.Rolling || MovementState.CurrentState == CharacterStates.MovementStates.Dashing)
                {
                    return;
                }
            }

            if (_stompable)
            {
                _stompable.Flip(FlipValue);
            }

            if (FlipChildrensOnFlip == true)
            {
                for (int i = 0; i < this.gameObject.transform.childCount; ++i)
                {
                    Transform child = this.gameObject.transform.GetChild(i).transform;

                    Vector3 scale = child.localScale;
                    scale.x = scale.x * -1;
                    child.localScale = scale;

                    Vector3 localPosition = child.localPosition;
                    localPosition.x = localPosition.x * -1;
                    child.localPosition = localPosition;
                }
            }

            if (_hairController)
            {
                _hairController.ResetHairPosition();
            }

            // Clears InWindId before the base flip changes the facing direction.
            SetAnimatorInWindId(0);

            base.Flip();
        }

        public void Paralyze(float paralyzeTime)
        {
            // Returns early if already paralyzed, so a second hit neither restarts the timer nor
            // plays a second particle.
            if (!_health.IsParalyzable || IsParalyzed) return;

            _health.FlickOnHit(paralyzeTime);

            IsParalyzed = true;
            SetAnimatorParalyzeId(0);

            _timerParalyzed = paralyzeTime;

            // If a time freeze already froze movement, freezing again would save the already-zero
            // FlySpeed over the stored value.
            if (!IsTimeFreezed)
            {
                FreezeMovement();
            }

            _paralyzeEffectParticle = Helpers.PlayParticle(_health.ParalyzeEffect, this.gameObject, true, false, new Vector3(0, 0, 1));

            SetParalyzeObjects(true);
        }

        public void UnParalyze()
        {
            // ParalyzeId 2 starts the release animation. When UseParalyzeAnimation is true,
            // IsParalyzed stays true, so Update calls this again each frame until
            // UnParalyzeImmediately runs.
            SetAnimatorParalyzeId(2);

            if (!_health.UseParalyzeAnimation)
            {
                UnParalyzeImmediately();
            }
        }

        public void UnParalyzeImmediately()
        {
            // Movement is restored only if no time freeze is still holding it.
            if (!IsTimeFreezed)
            {
                UnFreezeMovement();
            }
            SetAnimatorParalyzeId(0);

            IsParalyzed = false;

            if (_paralyzeEffectParticle)
            {
                _paralyzeEffectParticle.Stop();
                _paralyzeEffectParticle.gameObject.SetActive(false);
            }

            SetParalyzeObjects(false);
        }

        public void DoTimeFreeze()
        {
            // The player is exempt, and repeated calls do nothing while already frozen.
            if (IsTimeFreezed || CharacterType == CharacterTypes.Player)
            {
                return;
            }

            IsTimeFreezed = true;
            if (!IsParalyzed)
            {
                FreezeMovement();
            }
        }

        public void UnDoTimeFreeze()
        {
            if (!IsTimeFreezed || CharacterType == CharacterTypes.Player)
            {
                return;
            }

            IsTimeFreezed = false;
            // If paralysis is still running, movement stays frozen until UnParalyzeImmediately
            // ends it.
            if (!IsParalyzed)
            {
                UnFreezeMovement();
            }
        }

        /// <summary>
        /// Zeroes horizontal input and fly speed, disables collision and the random spawner, and
        /// pauses the AI brain while firing its freeze-start event. It also disables the animator
        /// so the current pose holds.
        /// </summary>
        private void FreezeMovement()
        {
            if (_characterHorizontalMovement != null)
            {
                _characterHorizontalMovement.SetHorizontalMove(0f);
            }

            if (this.GetComponent<CharacterFly>() != null)
            {
                _prevFlySpeed = this.GetComponent<CharacterFly>().FlySpeed;
                this.GetComponent<CharacterFly>().FlySpeed = 0f;
            }

            if (this.GetComponent<BGCollision>())
            {
                this.GetComponent<BGCollision>().enabled = false;
            }

            if (this.GetComponent<RandomTimeSpawner>())
            {
                this.GetComponent<RandomTimeSpawner>().enabled = false;
            }

            if (_brain)
            {
                _brain.BrainActive = false;
                _brain.EventOnTimeFreezeStart.Invoke();
            }

            if (_animator)
            {
                _animator.enabled = false;
            }
        }

        /// <summary>
        /// Undoes FreezeMovement, restoring the saved FlySpeed and also setting AbilityPermitted on
        /// horizontal movement to true.
        /// </summary>
        private void UnFreezeMovement()
        {
            if (this.GetComponent<BGCollision>())
            {
                this.GetComponent<BGCollision>().enabled = true;
            }

            if (_brain)
            {
                _brain.BrainActive = true;
                _brain.EventOnTimeFreezeEnd.Invoke();
            }

            if (this.GetComponent<CharacterFly>() != null)
            {
                this.GetComponent<CharacterFly>().FlySpeed = _prevFlySpeed;
            }

            if (this.GetComponent<RandomTimeSpawner>())
            {
                this.GetComponent<RandomTimeSpawner>().enabled = true;
            }

            if (_characterHorizontalMovement != null)
            {
                _characterHorizontalMovement.AbilityPermitted = true;
            }

            if (_animator)
            {
                _animator.enabled = true;
            }
        }

        protected override void Update()
        {
            // EveryFrame runs before the paralysis countdown, button processing and the
            // time-freeze sync.
            EveryFrame();

            if (IsParalyzed)
            {
                _timerParalyzed -= Time.deltaTime;

                // For example, Paralyze(2) at 60 fps counts down for about 120 frames before the
                // timer drops below 0.
                if (_timerParalyzed < 0)
                {
                    UnParalyze();
                }
            }

            if (LinkedInputManager)
            {
                LinkedInputManager.ProcessButtonStates();
            }

            // Starting or ending a time freeze returns early, so the sorting-layer block is
            // skipped for that frame.
            if (Singleton<BGLevelManager>.Instance != null && Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated && !IsTimeFreezed)
            {
                DoTimeFreeze();
                return;
            }

            if (Singleton<BGLevelManager>.Instance != null && !Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated && IsTimeFreezed)
            {
                UnDoTimeFreeze();
                return;
            }

            if (!SetSortingLayerOnOneWayPlatform) return;

            // Squashing takes priority over the platform checks. It moves the body and hair to
            // Foreground and applies the translucent tint.
            if (_controller.IsSquashedHurted)
            {
                _spriteRenderer.sortingLayerName = "Foreground";
                _hairPastRenderer.sortingLayerName = "Foreground";
                _hairFutureRenderer.sortingLayerName = "Foreground";

                SetSquashedVisual();

                return;
            }

            // When grounded on something outside both one-way masks, no branch runs and the
            // previous layer and tint remain.
            if (_controller.State.IsGrounded)
            {
                // Standing on a static or moving one-way platform puts the character on
                // PlayerOnPlatform.
                if (_controller.StandingOn != null && (_controller.OneWayPlatformMask.Contains(_controller.StandingOn.layer) ||
                    _controller.MovingOneWayPlatformMask.Contains(_controller.StandingOn.layer)))
                {
                    _spriteRenderer.sortingLayerName = "PlayerOnPlatform";

                    if (_hairController)
                    {
                        _hairPastRenderer.sortingLayerName = "PlayerOnPlatform";
                        _hairFutureRenderer.sortingLayerName = "PlayerOnPlatform";
                    }

                    SetNormalVisual();

                    return;
                }
            }
            else
            {
                // While airborne, the character returns to the Player layer with the normal tint.
                _spriteRenderer.sortingLayerName = "Player";

                if (_hairController)
                {
                    _hairPastRenderer.sortingLayerName = "Player";
                    _hairFutureRenderer.sortingLayerName = "Player";
                }

                SetNormalVisual();
            }
        }

        protected void SetSquashedVisual()
        {
            if (_spriteRenderer)
            {
                // The color is set through the renderer's material.
                _spriteRenderer.material.color = SquashedColor;
            }

            if (_hairPastRenderer)
            {
                _hairPastRenderer.color = SquashedColor;
            }

            if (_hairFutureRenderer)
            {
                _hairFutureRenderer.color = SquashedColor;
            }
        }

        public override void SetNormalVisual()
        {
            if (_spriteRenderer)
            {
                _spriteRenderer.material.color = NormalColor;
            }

            if (_hairPastRenderer)
            {
                _hairPastRenderer.color = NormalColor;
            }

            if (_hairFutureRenderer)
            {
                _hairFutureRenderer.color = NormalColor;
            }
        }

        protected override void InitializeAnimatorParameters()
        {
            base.InitializeAnimatorParameters();
            if (_animator == null) { return; }

            // Each bool is registered only if the animator controller defines it, so characters
            // without these parameters are unaffected.
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "Paralyze", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "ActivateTimePortalStart", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "ActivateTimePortalEnd", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "ActivateCheckpoint", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "ActivateCrystalActivatorStart", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "ActivateCrystalActivatorEnd", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "NewAbilityStart", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "NewAbilityEnd", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "WakeUp", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "WakeUpSleep", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "Sleep", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "SitOnBed", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "Slide", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "InWind", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "IsFacingWind", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "PetAnimal", AnimatorControllerParameterType.Bool, _animatorParameters);
            MMAnimator.AddAnimatorParamaterIfExists(_animator, "UsingAbility", AnimatorControllerParameterType.Bool, _animatorParameters);
        }

        public void SetAnimatorSlidingId(int id)
        {
            // Writes SlideId on the first player's Animator, whichever character this call is made
            // on.
            Animator animator = Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<Animator>();
            if (animator)
            {
                MMAnimator.UpdateAnimatorIntegerIfExists(animator, "SlideId", id);
            }
        }

        public void SetAnimatorInWindId(int id)
        {
            if (_animator)
            {
                MMAnimator.UpdateAnimatorIntegerIfExists(_animator, "InWindId", id);
            }
        }

        public void StopWakeUp()
        {
            MMAnimator.UpdateAnimatorBool(_animator, "WakeUp", false, _animatorParameters);

            // Re-enables the hair once the wake-up bool is cleared.
            _hairController.EnableHair();
        }

        public void PetAnimalStart()
        {
            Animator animator = Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<Animator>();
            // Resets the player's animator parameters before setting PetAnimal, then hides the
            // player's hair until PetAnimalStop shows it again.
            Helpers.ResetParameters(animator);
            MMAnimator.UpdateAnimatorBool(animator, "PetAnimal", true);

            Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCharacter>().GetHairController().DisableHair();
        }

        public void PetAnimalStop()
        {
            Animator animator = Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<Animator>();
            Helpers.ResetParameters(animator);
            MMAnimator.UpdateAnimatorBool(animator, "PetAnimal", false);

            Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCharacter>().GetHairController().EnableHair();
        }

        public void FinishActivateCheckpoint()
        {
            MMAnimator.UpdateAnimatorBool(_animator, "ActivateCheckpoint", false, _animatorParameters);
        }

        protected override void UpdateAnimators()
        {
            if (UseDefaultMecanim && _animator != null)
            {
                MMAnimator.UpdateAnimatorBool(_animator, "Paralyze", IsParalyzed, _animatorParameters);

                // InWind is forced off while crouching or while a level time freeze is active,
                // even inside wind.
                bool forceInWindAnimation = (IsInWind && UseInWindAnimation);

                if (IsInWind && MovementState.CurrentState == CharacterStates.MovementStates.Crouching)
                {
                    forceInWindAnimation = false;
                }

                if (Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
                {
                    forceInWindAnimation = false;
                }

                MMAnimator.UpdateAnimatorBool(_animator, "InWind", forceInWindAnimation, _animatorParameters);

                if (IsInWind)
                {
                    IsFacingWind = false;

                    if (HorizontalWind)
                    {
                        // Wind from the right while facing right, or from the left while facing
                        // left, counts as facing the wind. Without a HorizontalWind the flag stays
                        // false.
                        if ((HorizontalWind.IsFromRight && IsFacingRight) || (!HorizontalWind.IsFromRight && !IsFacingRight))
                        {
                            IsFacingWind = true;
                        }
                    }
                
                    MMAnimator.UpdateAnimatorBool(_animator, "IsFacingWind", IsFacingWind, _animatorParameters);
                }
            }

            // The base update runs after the custom parameters are written.
            base.UpdateAnimators();
        }

        public void SetAnimatorParalyzeId(int id)
        {
            MMAnimator.UpdateAnimatorIntegerIfExists(_animator, "ParalyzeId", id);
        }

        public void ChangeState(Vector2 boxColliderSize = default)
        {
            // A zero size means reset the collider, and any other size means resize to it. For
            // example, (1, 0.5) calls TryResizeCollider((1, 0.5)).
            ChangeState(MovementState.CurrentState, boxColliderSize != Vector2.zero, boxColliderSize);
        }

        public void ChangeState(CharacterStates.MovementStates newState, bool resizeBoxCollider = false, Vector2 boxColliderSize = default)
        {
            // Cleared first so a call that changes nothing leaves the flag false.
            _isChangingCollider = false;
            bool changeCollider = false;
            if (resizeBoxCollider)
            {
                changeCollider = _controller.TryResizeCollider(boxColliderSize);
            }
            else
            {
                changeCollider = _controller.TryResetColliderSize();
            }

            // Every call marks the double jump finished, whether or not the state changes.
            if (_characterJump != null)
            {
                _characterJump.DoubleJumpFinished();
            }

            // IsChangingCollider reports true until the coroutine clears it after the next physics
            // step.
            if (changeCollider)
            {
                _isChangingCollider = true;

                StartCoroutine(ChangeStateCollider(newState));
            }

            // The movement state and the hair state change only when the new state differs.
            if (MovementState.CurrentState != newState)
            {
                MovementState.ChangeState(newState);

                if (_hairController)
                {
                    _hairController.ChangeState();
                }
            }
        }

        public IEnumerator WaitUntilState(CharacterStates.MovementStates newState)
        {
            // Completes on the first frame the movement state differs from newState.
            yield return new WaitUntil(() => (MovementState.CurrentState != newState));
        }

        public bool IsChangingCollider()
        {
            return _isChangingCollider;
        }

        public IEnumerator ChangeStateCollider(CharacterStates.MovementStates newState)
        {
            yield return new WaitForFixedUpdate();
            _isChangingCollider = false;
        }

        public HairController GetHairController()
        {
            return _hairController;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Disabling stops the paralysis particle and restores the paralyze objects, which also
            // fires EventOnUnparalyze.
            if (_paralyzeEffectParticle)
            {
                _paralyzeEffectParticle.Stop();
                _paralyzeEffectParticle.gameObject.SetActive(false);
            }

            SetParalyzeObjects(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (IsShadow && PersistentSingleton<BGInputManager>.Instance.IsCutsceneMode) return;
            // Calls the base UnFreeze when the character is enabled, except for a shadow during a
            // cutscene.
            UnFreeze();
        }

        protected void SetParalyzeObjects(bool value)
        {
            if (_health != null)
            {
                if (_health.EnableOnParalyze.Length > 0)
                {
                    // Objects in EnableOnParalyze get the value, objects in DisableOnParalyze get
                    // its opposite, and null entries are skipped.
                    for (int i = 0; i < _health.EnableOnParalyze.Length; i++)
                    {
                        if (_health.EnableOnParalyze[i] != null)
                        {
                            _health.EnableOnParalyze[i].SetActive(value);
                        }
                    }
                }

                if (_health.DisableOnParalyze.Length > 0)
                {
                    for (int i = 0; i < _health.DisableOnParalyze.Length; i++)
                    {
                        if (_health.DisableOnParalyze[i] != null)
                        {
                            _health.DisableOnParalyze[i].SetActive(!value);
                        }
                    }
                }

                // EventOnUnparalyze fires only when the objects are being reset, that is when
                // value is false.
                if (!value && _health.EventOnUnparalyze != null)
                {
                    _health.EventOnUnparalyze.Invoke();
                }
            }
        }
    }
}
