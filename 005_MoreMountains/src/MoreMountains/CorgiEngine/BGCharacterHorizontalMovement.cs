/*
 * Extends the engine's horizontal movement ability with terrain-based particle effects, surface
 * sound switching, falling sounds and a timed, one-directional movement lock. On each ability
 * tick, for the first player or a pushable controller, CheckTerrainType samples the tile under the
 * character across the level's walk tilemaps, stores the terrain index in _terrainType and sets
 * the "surface" sound switch and IsOnSlipperyTerrain. HandleInput copies input into
 * _horizontalMovement while honoring ForbidMovement/AllowMovement. HandleHorizontalMovement turns
 * that into a facing direction, a sign-only speed and Walking/Idle/Falling state changes.
 * FixedUpdate then eases the controller's horizontal force toward the target speed, and the
 * landing and walking effects read whichever _terrainType was sampled last.
 */
using CreativeSpore.SuperTilemapEditor;
using DG.Tweening;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class BGCharacterHorizontalMovement : CharacterHorizontalMovement
    {
        /// <summary>
        /// Used whenever _terrainType has no matching entry in TerrainEffects, or that entry lacks
        /// the effect being played.
        /// </summary>
        [Header("Default Effects")]
        public TerrainEffects DefaultEffects;

        /// <summary>
        /// Indexed directly by _terrainType, so array slots must follow the index meanings listed
        /// above CheckTerrainType.
        /// </summary>
        [Header("Terrain Effects")]
        public TerrainEffects[] TerrainEffects;

        /// <summary>
        /// Played once on entering Falling; the matching stop sound is played on leaving it, with
        /// _fallingSfxInvoked tracking which one is due.
        /// </summary>
        [Header("Sounds")]
        public string FallingSfxStartName;
        public string FallingSfxStopName;

        private bool _fallingSfxInvoked = false;
        
        /// <summary>
        /// Local particle offsets chosen by facing: x is -0.2 when facing right and +0.2 when
        /// facing left, so the walking effect appears on the trailing side, 0.21 below the origin.
        /// </summary>
        protected Vector3
            _walkingEffectOffset = new Vector3(-0.2f, -0.21f, 0f),
            _walkingEffectOffsetOpposite = new Vector3(0.2f, -0.21f, 0f);
        
        /// <summary>
        /// Minimum absolute horizontal force for walking particles; for example, a force of 1.0
        /// plays nothing, while 2.0 plays the effect.
        /// </summary>
        protected const float _walkSpeedParticle = 1.4f;
        

        /// <summary>
        /// Last sampled terrain index: -1 when the character is not standing on a tilemap chunk or
        /// the tile has no TerrainType parameter, and 9 whenever the collider carries
        /// SlipperyTerrain.
        /// </summary>
        public int _terrainType = 0;
        /// <summary>
        /// Grid cell of the last tile lookup; the tile is read again only when the cell changes,
        /// otherwise _terrainType keeps its value.
        /// </summary>
        protected int _prevGridX = 0;
        protected int _prevGridY = 0;

        /// <summary>
        /// Read by HandleHorizontalMovement so a wall jump is not turned into Falling on its first
        /// frame.
        /// </summary>
        protected BGCharacterWalljump _characterWallJump;

        protected override void Initialization()
        {
            // Runs first so the base fields used here and in the other overrides are set before
            // this ability adds its own reference.
            base.Initialization();

            _characterWallJump = GetComponent<BGCharacterWalljump>();
        }

        public override void ProcessAbility()
        {
            base.ProcessAbility();

            // Terrain is sampled only for the first player or a pushable controller; other
            // characters keep their last _terrainType.
            if (gameObject == LevelManager.Instance.Players[0].gameObject || _controller.IsPushableObject)
            {
                CheckTerrainType();
            }
        }

        protected override void HandleInput()
        {
            // If the movement is forbidden we stop here
            if ((MovementForbiddenTime > 0f) && (Time.time >= MovementForbiddenTime))
            {
                AllowMovement();
            }

            if (MovementForbidden)
            {
                // Only input pointing the same way as MovementForbiddenDirection is blocked. With
                // direction 1, input 0.7 gives a product of 0.7 and is zeroed, while -0.7 passes
                // through; a direction of 0 blocks nothing.
                if (_horizontalInput * MovementForbiddenDirection > 0)
                {
                    _horizontalMovement = 0f;
                    return;
                }
            }

            _horizontalMovement = _horizontalInput;
        }

        /// <summary>
        /// Sets the horizontal move value.
        /// </summary>
        protected override void HandleHorizontalMovement()
        {
            // Placed before the permission check, so walking particles can still play while the
            // ability is blocked; they are skipped while DayNightManager reports IsInHouse.
            if (_movement.CurrentState == CharacterStates.MovementStates.Walking && !BGLevelManager.Instance.DayNightManager.IsInHouse)
            {
                PlayWalkingEffect();
            }

            if (!AbilityPermitted
                || (_condition.CurrentState != CharacterStates.CharacterConditions.Normal)
                || (_movement.CurrentState == CharacterStates.MovementStates.Gripping))
            {
                return;
            }

            // we set our current horizontal speed
            if (_horizontalMovement == 0)
            {
                _normalizedHorizontalSpeed = 0;
            }
            else
            {
                _normalizedHorizontalSpeed = Mathf.Sign(_horizontalMovement);
            }

            // While locked, the character faces away from the forbidden direction whatever the
            // input: a positive direction faces left, a negative one faces right.
            if (MovementForbidden)
            {
                if (MovementForbiddenDirection > 0f)
                {
                    _character.Face(Character.FacingDirections.Left);
                }
                else if (MovementForbiddenDirection < 0f)
                {
                    _character.Face(Character.FacingDirections.Right);
                }
            }
            else if (_horizontalMovement > 0)
            {
                _character.Face(Character.FacingDirections.Right);
            }
            else if (_horizontalMovement < 0)
            {
                _character.Face(Character.FacingDirections.Left);
            }

            // Ground state switching runs only in Normal condition and outside special states such
            // as rolling, dashing, megastomping and crouching.
            if (_controller.State.IsGrounded && !_controller.IsInWater
                                             && (_condition.CurrentState == CharacterStates.CharacterConditions.Normal)
                                             && (_movement.CurrentState != CharacterStates.MovementStates.Rolling)
                                             && (_movement.CurrentState != CharacterStates.MovementStates.Dashing)
                                             && (_movement.CurrentState != CharacterStates.MovementStates.Megastomping)
                                             && (_movement.CurrentState != CharacterStates.MovementStates.Crouching))
            {
                // A Jumping character may switch to Walking or Idle only on the frame it lands.
                if ((_movement.CurrentState != CharacterStates.MovementStates.Jumping)
                    || (_controller.State.JustGotGroundedNonFixedUpdate))
                {
                    if ((_movement.CurrentState != CharacterStates.MovementStates.PrepareJumping) &&
                        (_movement.CurrentState != CharacterStates.MovementStates.Pushing))
                    {
                        if (_movement.CurrentState != CharacterStates.MovementStates.Walking
                            && _normalizedHorizontalSpeed != 0)
                        {
                            _character.ChangeState(CharacterStates.MovementStates.Walking);
                        }
                        else if (_movement.CurrentState != CharacterStates.MovementStates.Idle
                                 && _normalizedHorizontalSpeed == 0)
                        {
                            _character.ChangeState(CharacterStates.MovementStates.Idle);
                        }
                    }
                }
            }

            // While airborne, Null, Walking and Idle become Falling at once. Jumping and
            // WallJumping become Falling only after the controller reports falling, and a wall
            // jump also waits until its first frame has passed.
            if (!_controller.State.IsGrounded && !_controller.IsInWater)
            {
                if (_movement.CurrentState == CharacterStates.MovementStates.Null ||
                    _movement.CurrentState == CharacterStates.MovementStates.Walking ||
                    _movement.CurrentState == CharacterStates.MovementStates.Idle ||
                    ((_movement.CurrentState == CharacterStates.MovementStates.Jumping) &&
                     (_controller.State.IsFalling)) ||
                    ((_movement.CurrentState == CharacterStates.MovementStates.WallJumping) &&
                     (_controller.State.IsFalling) && (!_characterWallJump.IsFirstFrameOfWalljump)))
                {
                    _character.ChangeState(CharacterStates.MovementStates.Falling);
                }
            }
        }
        
        /// <summary>
        /// Every frame, handles horizontal movements
        /// </summary>
        protected void FixedUpdate()
        {
            // Landing is checked before the permission gate, so landing effects still play while
            // movement is blocked.
            CheckJustGotGrounded();

            if (!AbilityPermitted
                || (_condition.CurrentState != CharacterStates.CharacterConditions.Normal)
                || (_movement.CurrentState == CharacterStates.MovementStates.Gripping))
            {
                return;
            }

            // Ground and air use separate acceleration rates, which feed the lerp factor below.
            float movementFactor = _controller.State.IsGrounded ?
                _controller.Parameters.SpeedAccelerationOnGround : _controller.Parameters.SpeedAccelerationInAir;
            
            float movementSpeed = 0f;

            if (_movement.CurrentState != CharacterStates.MovementStates.Crouching)
            {
                // When crouching, the target speed stays 0, so the character decelerates toward a
                // stop.
                movementSpeed = _normalizedHorizontalSpeed *
                                MovementSpeed * MovementSpeedMultiplier *
                                _controller.Parameters.SpeedFactor;
            }

            // Eases the current speed toward the target by deltaTime × factor. For example, speed
            // 0, target 6, factor 20 and dt 0.02 give t = 0.4 and a force of 2.4; once t reaches
            // 1, the force jumps straight to the target.
            _horizontalMovementForce = Mathf.Lerp(_controller.Speed.x, movementSpeed, Time.deltaTime * movementFactor);

            if (_movement.CurrentState != CharacterStates.MovementStates.Rolling
                && _movement.CurrentState != CharacterStates.MovementStates.Dashing)
            {
                // Rolling and dashing skip HandleFriction, so their velocity is passed through
                // unaltered.
                _horizontalMovementForce = HandleFriction(_horizontalMovementForce);
            }

            _controller.SetHorizontalForce(_horizontalMovementForce);
        }

        protected override void CheckJustGotGrounded()
        {
            if (_controller.State.JustGotGrounded)
            {
                // Landing resets slow fall and the wind animation id, then plays effects that use
                // the most recently sampled _terrainType.
                _controller.SlowFall(0f);
                

                _character.SetAnimatorInWindId(0);

                PlayTouchTheGroundEffect();
                PlayTouchTheGroundSfx();
            }
        }

        /// <summary>
        /// Triggers a step particle effect.
        /// </summary>
        protected virtual void PlayWalkingEffect()
        {
            // Uses the force computed in the latest FixedUpdate, so the threshold follows actual
            // speed rather than raw input.
            if (Mathf.Abs(_horizontalMovementForce) > _walkSpeedParticle)
            {
                GameObject effect = DefaultEffects.WalkingEffect;

                // The bounds check covers -1 and any index beyond the array before the
                // terrain-specific effect replaces the default.
                if (_terrainType > -1
                    && _terrainType < TerrainEffects.Length
                    && TerrainEffects[_terrainType] != null
                    && TerrainEffects[_terrainType].WalkingEffect)
                {
                    effect = TerrainEffects[_terrainType].WalkingEffect;
                }
                
                if (effect != null)
                {
                    ParticleSystem particle = Helpers.PlayParticle(effect, gameObject, false, false,
                            _character.IsFacingRight ? _walkingEffectOffset : _walkingEffectOffsetOpposite);
                    // Stopping before playing restarts the particle system even if it is already
                    // running.
                    particle.Stop();
                    particle.Play();
                }
            }
        }

        /// <summary>
        /// Triggers a touch the ground particle effect.
        /// </summary>
        protected virtual void PlayTouchTheGroundEffect()
        {
            // Unlike the walking effect, this plays the effect object itself through its
            // ParticleSystem component, so any assigned effect must carry one.
            GameObject effect = DefaultEffects.TouchTheGroundEffect;

            if (_terrainType > -1
                && _terrainType < TerrainEffects.Length
                && TerrainEffects[_terrainType] != null
                && TerrainEffects[_terrainType].TouchTheGroundEffect != null)
            {
                effect = TerrainEffects[_terrainType].TouchTheGroundEffect;
            }

            if (effect)
            {
                effect.GetComponent<ParticleSystem>().Stop();
                effect.GetComponent<ParticleSystem>().Play();
            }
        }
        
        protected override void PlayTouchTheGroundSfx()
        {
            // Non-player characters land silently.
            if (!_isPlayer)
                return;
            
            SoundManager.Instance.PlaySound(TouchTheGroundSfxName, gameObject);
        }

        protected override void PlayAbilityStartSfx()
        {
            if (!_isPlayer)
                return;
            
            SoundManager.Instance.PlaySound(AbilityStartSfxName, gameObject);
        }
        
        /// <summary>
        /// Empty override, so using the ability plays no sound.
        /// </summary>
        protected override void PlayAbilityUsedSfx()
        {
        }

        /// <summary>
        /// Plays the start sound with no player check, unlike PlayAbilityStartSfx.
        /// </summary>
        public void PlayWalkSfx() => SoundManager.Instance.PlaySound(AbilityStartSfxName, gameObject);

        /**
         * idx 0 - grass
         * idx 1 - soil
         * idx 2 - water (no particle effect)
         * idx 3 - filled pit (no particle effect)
         * idx 4 - pit fill barrier
         * idx 5 - finish platform (no particle effect)
         * idx 6 - mud particle effect for movement and touch the ground
         * idx 7 - dirt particle effect only for movement
         * idx 8 - snow particle effect only for movement and touch the ground
         * idx 9 - ice particle effect for movement and touch the ground
         */
        protected void CheckTerrainType()
        {
            // Tile lookup happens only when the controller stands on a collider whose object has a
            // TilemapChunk; otherwise _terrainType becomes -1.
            if (_controller && _controller.StandingOnCollider != null && _controller.StandingOn.GetComponent<TilemapChunk>() != null)
            {
                STETilemap terrainTilemap = null;

                int gridX = 0;

                int gridY = 0;

                // Walk tilemaps are scanned in list order, and the first one whose cell holds data
                // other than uint.MaxValue wins. If none does, the last tilemap and its cell are
                // kept.
                for (int i = 0; i < BGLevelManager.Instance.WalkTerrainTilemaps.Count; i++)
                {
                    terrainTilemap = BGLevelManager.Instance.WalkTerrainTilemaps[i];
                    
                    gridX = TilemapUtils.GetGridX(terrainTilemap, terrainTilemap.transform.InverseTransformPoint(transform.position));
                    // The minus 1 selects the row directly beneath the cell containing the
                    // character's position.
                    gridY = TilemapUtils.GetGridY(terrainTilemap, terrainTilemap.transform.InverseTransformPoint(transform.position)) - 1;
                    
                    uint data = terrainTilemap.GetTileData(gridX, gridY);

                    if (data != uint.MaxValue)
                    {
                        break;
                    }
                }

                // terrainTilemap is null only when the walk tilemap list is empty; an unchanged
                // cell skips the parameter lookup.
                if (terrainTilemap != null && (_prevGridX != gridX || _prevGridY != gridY))
                {
                    uint tileData = terrainTilemap.GetTileData(gridX, gridY);
                    ParameterContainer param = TilemapUtils.GetParamsFromTileData(terrainTilemap, tileData);
                    
                    if (param != null)
                    {
                        Parameter terrainParam = param.FindParam("TerrainType");
                        
                        if (terrainParam != null)
                        {
                            _terrainType = terrainParam.GetAsInt();
                        }
                        else
                        {
                            // Tiles without a TerrainType parameter map to -1, which falls through
                            // to the default soil switch.
                            _terrainType = -1;
                        }
                    }
                    else
                    {
                        _terrainType = -1;
                    }

                    _prevGridX = gridX;
                    _prevGridY = gridY;
                }
            }
            else
            {
                _terrainType = -1;
            }

            // A SlipperyTerrain component on the standing collider overrides any tile result with
            // 9 (ice).
            if (_controller && _controller.StandingOnCollider != null
                            && _controller.StandingOnCollider.gameObject.GetComponent<SlipperyTerrain>())
            {
                _terrainType = 9;
            }
            
            // Reset on every call, so only case 9 leaves the character on slippery terrain.
            IsOnSlipperyTerrain = false;
            // Several indices share switches: 3 and the default (which includes -1 and 5) use
            // soil, 4 uses grass.
            switch (_terrainType)
            {
                case 0://grass
                    AkSoundEngine.SetSwitch("surface", "grass", gameObject);
                    break;
                case 1://soil
                    AkSoundEngine.SetSwitch("surface", "soil", gameObject);
                    break;
                case 2://water
                    AkSoundEngine.SetSwitch("surface", "water", gameObject);
                    break;
                case 3://misc
                    AkSoundEngine.SetSwitch("surface", "soil", gameObject);
                    break;
                case 4://pitfilBarrier
                    AkSoundEngine.SetSwitch("surface", "grass", gameObject);
                    break;
                case 6://mud
                    AkSoundEngine.SetSwitch("surface", "mud", gameObject);
                    break;
                case 7://dirt
                    AkSoundEngine.SetSwitch("surface", "dirt", gameObject);
                    break;
                case 8://snow
                    AkSoundEngine.SetSwitch("surface", "snow", gameObject);
                    break;
                case 9://ice
                    AkSoundEngine.SetSwitch("surface", "ice", gameObject);
                    IsOnSlipperyTerrain = true;
                    break;
                default://misc
                    AkSoundEngine.SetSwitch("surface", "soil", gameObject);
                    break;
            }
        }

        protected override void InitializeAnimatorParameters()
        {
            base.InitializeAnimatorParameters();

            // Registers the Falling bool that UpdateAnimator sets each frame.
            RegisterAnimatorParameter("Falling", AnimatorControllerParameterType.Bool);
        }
        
        public void AllowMovement()
        {
            // Clears the flag, stamp and direction together; HandleInput calls this when a timed
            // lock expires.
            MovementForbidden = false;
            MovementForbiddenTime = 0f;
            MovementForbiddenDirection = 0f;
        }

        /// <summary>
        /// Converts a relative duration into an absolute Time.time stamp; for example, time 1.5 at
        /// Time.time 10 expires at 11.5. A time of 0 keeps the lock until AllowMovement, and the
        /// sign of direction picks the blocked side.
        /// </summary>
        public void ForbidMovement(float direction = 0f, float time = 0f)
        {
            MovementForbidden = true;
            MovementForbiddenTime = time;
            
            if (MovementForbiddenTime > 0f)
            {
                MovementForbiddenTime += Time.time;
            }

            MovementForbiddenDirection = direction;
        }

        public void SetPlayerStand(bool changeToIdle = true)
        {
            // Zeroes the input and both controller forces. When changeToIdle is true, it also
            // resets the animator parameters and sets Idle directly.
            SetHorizontalMove(0);
            _controller.SetHorizontalForce(0f);
            _controller.SetVerticalForce(0f);
            
            if (changeToIdle)
            {
                Helpers.ResetParameters(_animator);
                _animator.SetBool("Idle", true);
            }
        }

        public override void UpdateAnimator()
        {
            base.UpdateAnimator();

            MMAnimator.UpdateAnimatorBool(_animator, "Falling",
                (_movement.CurrentState == CharacterStates.MovementStates.Falling),
                _character._animatorParameters);

            // The front animator is optional and mirrors the main animator's Falling flag.
            if (_character.AnimatorFront)
            {
                MMAnimator.UpdateAnimatorBool(_character.AnimatorFront, "Falling",
                    (_movement.CurrentState == CharacterStates.MovementStates.Falling),
                    _character._animatorParameters);
            }

            // Edge-triggered, so the start and stop falling sounds play once per transition rather
            // than every frame.
            if (_movement.CurrentState == CharacterStates.MovementStates.Falling && !_fallingSfxInvoked)
            {
                SoundManager.Instance.PlaySound(FallingSfxStartName, gameObject);
                _fallingSfxInvoked = true;
            }
            else if (_movement.CurrentState != CharacterStates.MovementStates.Falling && _fallingSfxInvoked)
            {
                SoundManager.Instance.PlaySound(FallingSfxStopName, gameObject);
                _fallingSfxInvoked = false;
            }
        }
    }
}
