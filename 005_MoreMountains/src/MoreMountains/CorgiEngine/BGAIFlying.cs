/*
 * Drives a flying enemy through four states: walking a path, waiting, following the first player
 * and attacking. Update picks the state each frame from two flags that trigger callbacks set.
 * Awake subscribes to two child objects: the detection zone reports whether the player is in view,
 * and the range object reports whether the enemy itself is inside its movement zone. Walking hands
 * motion to the path movement component, following pushes the controller straight at the player,
 * and waiting and attacking stop both. Each Start method clears all four animator triggers before
 * setting its own, and walk and follow also resize the detection zone in tile units.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{

    public class BGAIFlying : MonoBehaviour
    {
        /// <summary>
        /// Walk follows the path, Follow steers the controller at the player, and Attack and Wait
        /// both hold the enemy still.
        /// </summary>
        public enum EnemyStates { Walk, Follow, Attack, Wait }

        [Space(10f)]
        [Header("BG AI Flying Enemy")]
        public float MovementSpeed = 0.5f;
        /// <summary>
        /// Multiplies the raw vector from enemy to player, so the push grows with distance: a
        /// player 0.64 units away at 2.5 gives a force of length 1.6.
        /// </summary>
        public float FollowSpeed = 2.5f;
        public bool CanPatrol = true;
        /// <summary>
        /// Detection zone size in tiles while walking; SetColliderSizes multiplies by 0.32, so (1,
        /// 1) becomes a 0.32 by 0.32 box.
        /// </summary>
        public Vector2 ViewRangeWalk = new Vector2(1, 1);
        public Vector2 ViewRangeOffsetWalk = new Vector2(0, 0);
        /// <summary>
        /// Used from StartFollow onward; making it larger than the walk size means the player must
        /// leave a wider area to end a chase.
        /// </summary>
        public Vector2 ViewRangeFollow = new Vector2(2, 2);
        public Vector2 ViewRangeOffsetFollow = new Vector2(0, 0);
        /// <summary>
        /// Also gates SetColliderSizes: with it off, the detection zone keeps the size set on the
        /// collider.
        /// </summary>
        public bool CanFollow;
        public bool CanAttack;
        /// <summary>
        /// An attack needs the absolute horizontal gap below this, the absolute vertical gap below
        /// MinVerticalDistanceToAttack, and the player on the side the enemy faces.
        /// </summary>
        public float DistanceToAttack = 0.16f;
        public float MinVerticalDistanceToAttack = 0.32f;
        /// <summary>
        /// Loaded into _timerWait by StartWait; Update waits for it to run out before returning to
        /// Walk.
        /// </summary>
        public float WaitTime = 3f;
        /// <summary>
        /// Loaded into _timerAttack by StartAttack; no new attack starts until that timer drops
        /// below zero.
        /// </summary>
        public float TimeBetweenAttacks = 2f;
        /// <summary>
        /// Must carry a CollisionDelegates component, because Awake reads it without a null check.
        /// </summary>
        public BoxCollider2D DetectionZone;
        /// <summary>
        /// Trigger zone the enemy is meant to stay inside; it also needs a CollisionDelegates
        /// component for Awake.
        /// </summary>
        public GameObject Range;
        /// <summary>
        /// Kept inactive until ActivateAttackCollider turns it on; StartFollow and StartWait switch
        /// it off again.
        /// </summary>
        public GameObject AttackDamageCollider;
        [Space(10f)]
        [Header("Sounds")]
        public string FlyingSfxName;

        public string FollowSfxName;

        public string WaitSfxName;

        public string AttackSfxName;

        public MMStateMachine<EnemyStates> EnemyState;

        [ReadOnly]
        public string State;

        protected BGPathMovement _pathMovement;
        protected CorgiController _controller;
        protected BGCharacter _character;
        protected Animator _animator;
        protected CollisionDelegates _detectionCollisionDelegates;
        protected CollisionDelegates _enemyRangeCollisionDelegates;
        /// <summary>
        /// Both timers lose deltaTime on each unpaused frame and may go negative; a negative value
        /// means the wait or the cooldown has passed.
        /// </summary>
        protected float _timerWait;
        protected float _timerAttack;
        protected float _detectionZoneRadius;
        protected bool _isEnemyInRange;
        protected bool _isPlayerInViewRange;
        protected bool _isPlayerInFrontOfEnemy;
        protected float _distanceToPlayer;
        protected float _distanceToPlayerHorizontal;
        protected float _distanceToPlayerVertical;
        protected AudioSource _inProgressSfx;
        /// <summary>
        /// World units per tile, used to turn the view ranges into collider sizes.
        /// </summary>
        const float _tileWidth = 0.32f;



        /// <summary>
        /// Needs BGPathMovement, Animator, BGCorgiController and BGCharacter on this object, and
        /// CollisionDelegates on both DetectionZone and Range.
        /// </summary>
        protected virtual void Awake()
        {
            // Created before StartWalk below, because StartWalk reads and changes its state.
            EnemyState = new MMStateMachine<EnemyStates>(this.gameObject, false);

            _pathMovement = GetComponent<BGPathMovement>();
            _animator = GetComponent<Animator>();
            _controller = GetComponent<BGCorgiController>();
            _character = GetComponent<BGCharacter>();
            _detectionCollisionDelegates = DetectionZone.GetComponent<CollisionDelegates>();
            _detectionCollisionDelegates.OnTriggerEnter2DDelegate += OnTriggerChildEnter2D;
            _detectionCollisionDelegates.OnTriggerExit2DDelegate += OnTriggerChildExit2D;

            _enemyRangeCollisionDelegates = Range.GetComponent<CollisionDelegates>();
            _enemyRangeCollisionDelegates.OnTriggerEnter2DDelegate += OnTriggerEnemyZoneEnter2D;
            _enemyRangeCollisionDelegates.OnTriggerExit2DDelegate += OnTriggerEnemyZoneExit2D;
            _enemyRangeCollisionDelegates.OnTriggerStay2DDelegate += OnTriggerEnemyZoneStay2D;
            // Copied once, so later changes to MovementSpeed do not reach the path component.
            _pathMovement.MovementSpeed = this.MovementSpeed;

            if (CanAttack)
            {
                AttackDamageCollider.SetActive(false);
            }

            // Enters Walk at once without the flying sound.
            StartWalk(false);
        }

        /// <summary>
        /// Picks the walk or follow size and offset and converts tiles to units. For example,
        /// ViewRangeFollow (2, 2) with offset (1, 0) gives a 0.64 by 0.64 box shifted 0.32 along x.
        /// </summary>
        private void SetColliderSizes(bool isFollow = false)
        {
            //From the point above be releas the offset from the walk zone
            if (CanFollow)
            {
                Vector2 size = ViewRangeWalk;
                Vector2 offset = ViewRangeOffsetWalk;
                if (isFollow)
                {
                    size = ViewRangeFollow;
                    offset = ViewRangeOffsetFollow;
                }

                //in a tile there are 0.32 units so the size will be in this
                Vector2 detectionZoneSize = DetectionZone.size;
                detectionZoneSize.x = size.x * _tileWidth;
                detectionZoneSize.y = size.y * _tileWidth;

                Vector2 detectionZoneOffset = DetectionZone.offset;
                detectionZoneOffset.x = offset.x * _tileWidth;
                detectionZoneOffset.y = offset.y * _tileWidth;

                DetectionZone.size = detectionZoneSize;
                DetectionZone.offset = detectionZoneOffset;
            }
        }

        /// <summary>
        /// Runs in the editor when values change, so the zone previews the walk size.
        /// </summary>
        protected void OnValidate()
        {
            SetColliderSizes();
        }

        /// <summary>
        /// Order matters here. Timers tick before any decision is made. The attack test comes
        /// before follow steering, so a player within reach is attacked rather than chased.
        /// </summary>
        protected virtual void Update()
        {
            // A frozen or dead enemy skips everything, including the timers.
            if (_character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Frozen || _character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Dead)
            {
                StopSounds();
                return;
            }

            if (PersistentSingleton<GameManager>.Instance.Paused)
            {
                return;
            }
            //Wait timers
            _timerWait -= Time.deltaTime;
            _timerAttack -= Time.deltaTime;

            //If the enemy is out of the range
            if (!_isEnemyInRange)
            {
                // will wait
                if (EnemyState.CurrentState == EnemyStates.Follow || EnemyState.CurrentState == EnemyStates.Walk && EnemyState.PreviousState != EnemyStates.Wait)
                {
                    // && binds tighter than ||, so this enters Wait from any Follow, or from a
                    // Walk that was not entered from Wait. A Walk that began after a Wait is left
                    // alone here.
                    StartWait();
                    return;
                }
                // After the wait runs out, the enemy walks again even though it is still outside
                // its range.
                if (_timerWait < 0)
                {
                    StartWalk();
                    return;
                }
            }
            //if the enemy is in range
            else
            {
                //Check if the player is in view range
                if (_isPlayerInViewRange)
                {
                    // Signed offset to the first player: positive means the player is to the
                    // right.
                    float directionDistance = LevelManager.Instance.Players[0].transform.position.x - transform.position.x;
                    // In front means the sign of the offset matches the facing; an offset of
                    // exactly 0 counts as neither side.
                    _isPlayerInFrontOfEnemy = directionDistance > 0 && _character.IsFacingRight || directionDistance < 0 && !_character.IsFacingRight;
                    _distanceToPlayerHorizontal = Mathf.Abs(directionDistance);
                    _distanceToPlayerVertical = Mathf.Abs(LevelManager.Instance.Players[0].transform.position.y - transform.position.y);

                    //attack only if player is in front of and in attack range
                    if (CanAttack && _timerAttack < 0f && _isPlayerInFrontOfEnemy && _distanceToPlayerHorizontal < DistanceToAttack && _distanceToPlayerVertical < MinVerticalDistanceToAttack)
                    {
                        // StartAttack reloads _timerAttack. With TimeBetweenAttacks at 2, the next
                        // attack can start no sooner than 2 seconds later.
                        StartAttack();
                        return;
                    }

                    //Check if is following
                    if (EnemyState.CurrentState == EnemyStates.Follow)
                    {
                        // Facing is fixed every follow frame, so the in-front test stays true
                        // while chasing.
                        bool faceLeft = LevelManager.Instance.Players[0].transform.position.x < gameObject.transform.position.x;

                        //Flip the enemy to the direction of the player if she is wrong
                        if (faceLeft && _character.IsFacingRight)
                        {
                            _character.Face(Character.FacingDirections.Left);
                        }
                        else if (!faceLeft && !_character.IsFacingRight)
                        {
                            _character.Face(Character.FacingDirections.Right);
                        }

                        //if is following but not attacking
                        if (_controller.CurrentWallCollider == null)
                        {
                            // The offset is not normalised and is reapplied each frame. When the
                            // controller reports a wall collider, this block is skipped and no new
                            // force is set this frame.
                            Vector2 direction = LevelManager.Instance.Players[0].transform.position - gameObject.transform.position;
                            _controller.SetForce(direction * FollowSpeed);
                            return;
                        }
                    }

                    // will start follow if it IA flying can follow and is walking or waiting
                    else if (CanFollow && (EnemyState.CurrentState == EnemyStates.Walk || EnemyState.CurrentState == EnemyStates.Wait || EnemyState.CurrentState == EnemyStates.Attack && _timerAttack < 0f))
                    {
                        // Attack gives way to Follow only once its cooldown has passed. With
                        // CanFollow off, seeing the player changes nothing and the path keeps
                        // moving the enemy.
                        StartFollow();
                        return;
                    }
                }
                //if the player is not in view range, one last wait will be set before walking again
                else
                {
                    // In range but the player is out of view: a running wait is kept until its
                    // timer ends. After that, any state, Follow and Attack included, goes back to
                    // Walk.
                    if (EnemyState.CurrentState == EnemyStates.Wait && _timerWait > 0)
                    {
                        return;
                    }

                    StartWalk();
                }
            }
        }

        // Triggers the enter when the player stays in a child collider of AI enemy
        public virtual void OnTriggerChildEnter2D(Collider2D collider)
        {
            // Only the first player counts; other colliders entering the detection zone are
            // ignored.
            if (collider.gameObject == LevelManager.Instance.Players[0].gameObject)
            {
                _isPlayerInViewRange = true;
            }
        }

        // Triggers the exit when the player stays in a child collider of AI enemy
        public virtual void OnTriggerChildExit2D(Collider2D collider)
        {
            if (collider.gameObject == LevelManager.Instance.Players[0].gameObject)
            {
                _isPlayerInViewRange = false;
            }
        }

        // Triggers the enter when the enemy enters its zone of movement
        public virtual void OnTriggerEnemyZoneEnter2D(Collider2D collider)
        {
            // Range callbacks compare against this enemy's own object, so other bodies in the
            // range do not change the flag.
            if (collider.gameObject == gameObject)
            {
                _isEnemyInRange = true;
            }
        }

        // Triggers the exit when the enemy exits its zone of movement
        public virtual void OnTriggerEnemyZoneExit2D(Collider2D collider)
        {
            if (collider.gameObject == gameObject)
            {
                _isEnemyInRange = false;
            }
        }

        // Triggers the Stay when the enemy stays in its zone of movement
        public virtual void OnTriggerEnemyZoneStay2D(Collider2D collider)
        {
            if (collider.gameObject == gameObject)
            {
                // Stay sets the flag again on every physics step while the enemy overlaps the
                // range.
                _isEnemyInRange = true;
            }
        }

        /// <summary>
        /// When coming from another state, the enemy first turns toward the path's current point;
        /// an equal x leaves the facing unchanged. Path motion is then allowed again.
        /// </summary>
        protected virtual void StartWalk(bool playSound = true)
        {
            if (EnemyState.CurrentState != EnemyStates.Walk)
            {
                Vector2 currentPoint = _pathMovement.GetCurrentPoint();
                if (gameObject.transform.position.x < currentPoint.x)
                {
                    _character.Face(Character.FacingDirections.Right);
                }
                else if (gameObject.transform.position.x > currentPoint.x)
                {
                    _character.Face(Character.FacingDirections.Left);
                }
            }

            _pathMovement.AuthorizeMovement();
            EnemyState.ChangeState(EnemyStates.Walk);

            if(playSound)
                PlaySound(FlyingSfxName);

            // Restores the smaller walk-sized detection zone.
            SetColliderSizes();
            SetAnimationsTriggersOff();
            _animator.SetTrigger("Walk");
        }

        /// <summary>
        /// Blocks the path so that Update's SetForce alone moves the enemy, and widens the
        /// detection zone.
        /// </summary>
        protected virtual void StartFollow()
        {
            if (_pathMovement.CanMove)
            {
                _pathMovement.ForbidMovement();
            }
            if (CanAttack)
            {
                AttackDamageCollider.SetActive(false);
            }
            EnemyState.ChangeState(EnemyStates.Follow);
            SetColliderSizes(true);
            SetAnimationsTriggersOff();
            _animator.SetTrigger("Follow");
            PlaySound(FollowSfxName);
        }

        /// <summary>
        /// The damage collider is not turned on here; ActivateAttackCollider does that.
        /// </summary>
        protected virtual void StartAttack()
        {
            EnemyState.ChangeState(EnemyStates.Attack);
            StopMovement();
            SetAnimationsTriggersOff();
            _animator.SetTrigger("Attack");
            _timerAttack = TimeBetweenAttacks;
        }

        /// <summary>
        /// Switches damage off, stops all motion and starts the WaitTime countdown that Update
        /// checks.
        /// </summary>
        protected virtual void StartWait()
        {
            if (CanAttack) {
                AttackDamageCollider.SetActive(false);
            }

            EnemyState.ChangeState(EnemyStates.Wait);
            SetAnimationsTriggersOff();
            _animator.SetTrigger("Wait");
            StopMovement();
            _timerWait = WaitTime;
            PlaySound(WaitSfxName);
        }

        /// <summary>
        /// Clearing all four triggers keeps a trigger set earlier, and not yet used, from firing a
        /// second transition.
        /// </summary>
        protected virtual void SetAnimationsTriggersOff()
        {
            _animator.ResetTrigger("Wait");
            _animator.ResetTrigger("Walk");
            _animator.ResetTrigger("Follow");
            _animator.ResetTrigger("Attack");
        }

        public void ActivateAttackCollider()
        {
            AttackDamageCollider.SetActive(true);
            StopSounds();
            PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);
        }

        /// <summary>
        /// Zeroes the controller force and blocks the path; in this class only StartWalk allows
        /// path motion again.
        /// </summary>
        protected virtual void StopMovement()
        {
            _controller.SetForce(Vector2.zero);
            _pathMovement.ForbidMovement();
        }

        protected void PlaySound(string sounds)
        {
        }

        public void OnKilled()
        {
            StopSounds();
        }

        protected void StopSounds()
        {
        }

        /// <summary>
        /// Unsubscribes from both child objects so that their events no longer call into this
        /// destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            if (_detectionCollisionDelegates != null)
            {
                _detectionCollisionDelegates.OnTriggerEnter2DDelegate -= OnTriggerChildEnter2D;
                _detectionCollisionDelegates.OnTriggerExit2DDelegate -= OnTriggerChildExit2D;
                _enemyRangeCollisionDelegates.OnTriggerEnter2DDelegate -= OnTriggerEnemyZoneEnter2D;
                _enemyRangeCollisionDelegates.OnTriggerExit2DDelegate -= OnTriggerEnemyZoneExit2D;
                _enemyRangeCollisionDelegates.OnTriggerStay2DDelegate -= OnTriggerEnemyZoneStay2D;
            }
        }
    }
}
