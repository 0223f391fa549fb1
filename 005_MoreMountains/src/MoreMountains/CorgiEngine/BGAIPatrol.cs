/*
 * Extends the walking AI into a patrol enemy that walks, waits, follows the first player by
 * running, and attacks when close enough. Trigger callbacks from a range object and a detection
 * zone set whether the enemy is inside its range and whether the player is in view. Update uses
 * these flags to steer back toward the range, to hold or end waits, and to drop a follow when the
 * player is out of view or at another height. It then hands over to the base update. CheckForWalls
 * and CheckForTarget override hooks of the base walking behaviour; CheckForTarget is where attack
 * and follow are chosen.
 */
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
    ///  This behaviour will make your agent patrol its zone, wait, follow the player and attack it.
	/// </summary>
    public class BGAIPatrol : AIWalk
	{
        /// <summary>
        /// Walk patrols, Follow runs at the player, Attack stops and plays the attack, and Wait
        /// stops until WaitTime runs out.
        /// </summary>
        public enum EnemyStates { Walk, Follow, Attack, Wait}

        [Header("BG AI Walk")]
        [Space(10f)]
        public bool CanPatrol = true;

        /// <summary>
        /// Horizontal reach for an attack; the vertical gap must also stay under the fixed 0.4 of
        /// _minVerticalDistance.
        /// </summary>
        public float DistanceToAttack = 0.16f;
        /// <summary>
        /// Loaded into _timerWait by StartWait; a wait in range with the player out of view or at
        /// another height ends only when this runs out.
        /// </summary>
        public float WaitTime = 3f;
        public float TimeBetweenAttacks = 2f;
        /// <summary>
        /// Given in tiles of 0.32 units: (6, 3) gives a 1.92 by 0.96 detection box while walking,
        /// and the follow size (9, 3) widens it to 2.88.
        /// </summary>
        public Vector2 ViewRangeWalk = new Vector2(6,3);
        public Vector2 ViewRangeOffsetWalk = new Vector2(0, 0);
        public Vector2 ViewRangeFollow = new Vector2(9, 3);
        public Vector2 ViewRangeOffsetFollow = new Vector2(0, 0);

        public MMStateMachine<EnemyStates> EnemyState;
        /// <summary>
        /// Also decides whether Start subscribes to the detection zone; without it
        /// _isPlayerInViewRange stays false and CheckForTarget returns at once.
        /// </summary>
        public bool CanFollow;
        public bool CanAttack;

        [Header("Follow")]
        public BoxCollider2D DetectionZone;
        /// <summary>
        /// Optional. Without it no range callbacks are subscribed, so _isEnemyInRange stays false
        /// and Update only runs its out-of-range branch.
        /// </summary>
        public GameObject Range;
        /// <summary>
        /// Switched off in Start and StartWait, and switched on by ActivateAttackCollider.
        /// </summary>
        public GameObject AttackDamageCollider;

        [Header("Sounds")]
        public string WaitSfxName;
        public string AttackSfxName;
        [ReadOnly]
        public string State;
        [ReadOnly]
        protected bool _isPlayerInViewRange;
        [ReadOnly]
        protected bool _isEnemyInRange;
        [ReadOnly]
        protected bool _isPlayerInFrontOfEnemy;

        /// <summary>
        /// May be absent; every use is null-checked, so following then goes ahead without running.
        /// </summary>
        protected CharacterRun _characterRun;
        protected Animator _animator;
        /// <summary>
        /// _timerWait ticks on every unpaused frame; _timerAttack ticks only in range, after the
        /// wait check.
        /// </summary>
        protected float _timerWait;
        protected float _timerAttack;
        protected CollisionDelegates _enemyRangeCollisionDelegates;
        protected CollisionDelegates _collisionDelegates;
        protected float _distanceToPlayerHorizontal;
        protected float _distanceToPlayerVertical;

        /// <summary>
        /// Lets CheckForRange turn the enemy once per exit from the range instead of every frame;
        /// the range enter and exit callbacks reset it.
        /// </summary>
        private bool _wasDirectionChanged;
        protected const float _tileWidth = 0.32f;
        /// <summary>
        /// Vertical gap in units above which the player counts as on another height, which blocks
        /// or ends a follow.
        /// </summary>
        protected const float _minVerticalDistance = 0.4f;
        /// <summary>
        /// Used by the stay callback to test whether the enemy lies wholly inside the range.
        /// </summary>
        protected Collider2D _rangeCollider;

        #region Initializations
        /// <summary>
        /// Forces patrol mode and wires the callbacks before StartWalk and base.Start, so the
        /// animator is already fetched when StartWalk sets its trigger.
        /// </summary>
        protected override void Start()
		{
            WalkBehaviour = WalkBehaviours.Patrol;

            EnemyState = new MMStateMachine<EnemyStates>(this.gameObject, false);

            _characterRun = this.gameObject.GetComponent<CharacterRun>();
            _animator = GetComponent<Animator>();


            if (Range)
            {
                _rangeCollider = Range.GetComponent<BoxCollider2D>();
                _enemyRangeCollisionDelegates = Range.GetComponent<CollisionDelegates>();
                _enemyRangeCollisionDelegates.OnTriggerEnter2DDelegate += OnTriggerEnemyZoneEnter2D;
                _enemyRangeCollisionDelegates.OnTriggerExit2DDelegate += OnTriggerEnemyZoneExit2D;
                _enemyRangeCollisionDelegates.OnTriggerStay2DDelegate += OnTriggerEnemyZoneStay2D;
                
            }

            if (CanAttack)
            {
                AttackDamageCollider.SetActive(false);
            }


            if (CanFollow)
            {
                _collisionDelegates = DetectionZone.GetComponent<CollisionDelegates>();
                _collisionDelegates.OnTriggerEnter2DDelegate += OnTriggerChildEnter2D;
                _collisionDelegates.OnTriggerExit2DDelegate += OnTriggerChildExit2D;
            }
            
            
            StartWalk();

            base.Start();
        }
        #endregion

        // Adjust the colliders sizes in the Editor
        private void OnValidate()
        {
            SetColliderSizes();
        }

        /// <summary>
        /// Picks the walk or follow size and offset and converts tiles to units. For example,
        /// ViewRangeWalk (6, 3) with offset (1, 0) gives a 1.92 by 0.96 box shifted 0.32 along x.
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

        #region BGAI
        /// <summary>
        /// Order matters here. The in-range branch refreshes the player distances before the state
        /// checks read them, and only frames that pass all the early returns reach base.Update.
        /// </summary>
        protected override void Update()
		{
			// A paralysed, frozen or dead enemy skips everything, including the timers.
			if (_character.IsParalyzed || _character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Frozen || _character.ConditionState.CurrentState == CharacterStates.CharacterConditions.Dead)
			{
				return;
			}
            if (PersistentSingleton<GameManager>.Instance.Paused)
            {
                return;
            }

            _timerWait -= Time.deltaTime;
            

            //Checks if the enemy is in range
            if (!_isEnemyInRange)
            {
                //If the enemy is following, it will wait. else, will continue walking
                if (EnemyState.CurrentState == EnemyStates.Follow)
                {
                    // Leaving the range in the middle of a follow ends the chase with a wait.
                    StartWait();
                }
                //will wait to walk again
                else if (!(_timerWait > 0))
                {
                    // Once the wait is over, the enemy steers back toward the range. Standing at
                    // or left of the range's position means it should head right: it reverses if
                    // moving left, or picks right if stopped.
                    if (Range != null && (transform.position.x - Range.transform.position.x) <= 0)
                    {
                        if (_direction.x < 0)
                        {
                            ChangeDirection();
                        }
                        else if (_direction.x == 0)
                        {
                            SetDirectionToRight();
                        }
                    }
                    else if (Range != null && (transform.position.x - Range.transform.position.x) > 0)
                    {
                        // Right of the range's position: it reverses if moving right, or picks
                        // left if stopped.
                        if (_direction.x > 0)
                        {
                            ChangeDirection();
                        }
                        else if (_direction.x == 0)
                        {
                            SetDirectionToLeft();
                        }
                    }

                    // Only switches the state when needed, so an ongoing walk does not reset its
                    // animation triggers every frame.
                    if (EnemyState.CurrentState != EnemyStates.Walk)
                    {
                        StartWalk();
                    }
                }
            }
            else
            {
                // Runs every in-range frame before the state checks; CheckForDistance restores a
                // direction lost to StopMovement.
                CheckForRange();

                CheckForDistance();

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
                }


                //Checks for when the player is in the zone but not close enough to attack or to follow (or when they are on differents HEIGHT)
                if (EnemyState.CurrentState == EnemyStates.Wait )
                {
                    // A wait with the player out of view or at another height holds until its
                    // timer ends, then turns into Walk. A wait with the player in view at the same
                    // height falls through to the checks below and base.Update.
                    if (!_isPlayerInViewRange || _distanceToPlayerVertical > _minVerticalDistance)
                    {
                        //Will follow if it changed the height
                        if (CanFollow && _isPlayerInViewRange && _distanceToPlayerVertical < _minVerticalDistance)
                        {
                            StartFollow();
                            return;
                        }

                        if (_timerWait < 0f)
                        {
                            StartWalk();
                        }
                        return;
                    }
                }

                // The cooldown only counts down here, so it pauses while the enemy is out of range
                // or held in a wait.
                _timerAttack -= Time.deltaTime;

                //if is attacking, do not change direction
                if (EnemyState.CurrentState == EnemyStates.Attack)
                {
                    // Attack returns before base.Update, so the patrol does not move or turn the
                    // enemy during an attack.
                    return;
                }

                //If is following, do not walk
                if (EnemyState.CurrentState == EnemyStates.Follow)
                {
                    //If the player is out of the view range or not in the same HEIGHT, stop the follow
                    if (!_isPlayerInViewRange || _distanceToPlayerVertical > _minVerticalDistance)
                    {
                        // Losing sight of the player, or a vertical gap above 0.4, drops the chase
                        // into a wait.
                        StartWait();
                        return;
                    }
                }
            }

            // Reached in Walk and in Follow, or in a Wait that falls through; the base update then
            // moves the enemy along _direction.
            base.Update();
        }

        // Skips the wall checks while the player is in view
        protected override void CheckForWalls()
        {
            // While the player is in view, wall turns are skipped so the enemy keeps heading at
            // its target.
            if (_isPlayerInViewRange)
            {
                return;
            }

            base.CheckForWalls();
        }


        // Prevents from walking out of range if there is a range
        protected virtual void CheckForRange()
        {
            //if there is no range, will do not turn (because this really isn't a patrol enemy)
            if (Range == null)
            {
                return;
            }
            // Turns once when the enemy is outside the range; the flag stops it from turning again
            // until a range callback clears it.
            if (!_isEnemyInRange && !_wasDirectionChanged)
            {
                ChangeDirection();
                _wasDirectionChanged = true;
            }

        }

        // handles when the player enters in the enemy zone of view
        protected override void CheckForTarget()
        {
            // Needs both flags; the distances used below were refreshed in Update on this same
            // frame.
            if (!_isEnemyInRange || !_isPlayerInViewRange)
            {
                return;
            }

            if (_isPlayerInViewRange && _distanceToPlayerVertical < _minVerticalDistance)
            {
                if (!_isPlayerInFrontOfEnemy)
                {
                    // Turns toward a player who is behind; the in-front flag still holds the value
                    // computed before this turn.
                    ChangeDirection();
                }

                //if player is in front of the enemy and in the attack range
                if (CanAttack && _isPlayerInFrontOfEnemy && _distanceToPlayerHorizontal < DistanceToAttack && _distanceToPlayerVertical < _minVerticalDistance)
                {
                    // StartAttack ignores the call while the cooldown is still positive, but this
                    // method returns either way.
                    StartAttack();
                    return;
                }

                // Out of reach, the cooldown is cleared. It then goes negative on the next
                // in-range frame, so an attack can fire as soon as the player is in reach.
                _timerAttack = 0;

                if (_distanceToPlayerVertical < _minVerticalDistance )
                {
                    // Only Walk or Wait start a follow; Update has already returned for Attack,
                    // and Follow simply continues.
                    if (EnemyState.CurrentState == EnemyStates.Walk || EnemyState.CurrentState == EnemyStates.Wait)
                    {
                        StartFollow();
                        return;
                    }
                }
                
            }
            else
            {
                // The player is in view but at another height, so the cooldown is cleared as well.
                _timerAttack = 0;
                //stop if it's a player and the enemy is not on its HEIGHT
                if (EnemyState.CurrentState == EnemyStates.Follow)
                {
                    // A follow ends with a wait when the player changes height.
                    StartWait();
                    return;
                }

            }
        }

        //Handles if the player is in front of the enemy but too close or too far to attack
        protected virtual void CheckForDistance()
        {
            // Leaves _direction alone while the player is within attack reach, so the enemy stays
            // stopped for the attack.
            if (_isPlayerInViewRange && _distanceToPlayerHorizontal < DistanceToAttack && _distanceToPlayerVertical < _minVerticalDistance)
            {
                return;
            }

            // A zero direction, as left by StopMovement, is replaced by the facing direction so
            // that the base update moves the enemy again.
            if (_direction == Vector2.zero)
            {
                if (_character != null && _character.IsFacingRight)
                {
                    _direction = Vector2.right;
                }
                else
                {
                    _direction = Vector2.left;
                }
            }
            if (_direction == Vector2.zero)
			{
				if (_character.IsFacingRight)
				{
					_direction = Vector2.right;					
				}
				else
				{
					_direction = Vector2.left;
				}
			}
        }

        // Triggers the enter when the enemy enters its zone of movement
        public virtual void OnTriggerEnemyZoneEnter2D (Collider2D collider)
        {
            // Range callbacks only react to this enemy's own object, and they reset the turn flag
            // used by CheckForRange.
            if (collider.gameObject == this.gameObject)
            {
                _isEnemyInRange = true;
                _wasDirectionChanged = false;
            }
        }

        // Triggers the exit when the enemy exits its zone of movement
        public virtual void OnTriggerEnemyZoneExit2D (Collider2D collider)
        {
            if (collider.gameObject == this.gameObject)
            {
                _isEnemyInRange = false;
                _wasDirectionChanged = false;
            }
        }

        // Triggers when the enemy stays in its zone of movement
        public virtual void OnTriggerEnemyZoneStay2D(Collider2D collider)
        {
            if (collider.gameObject == this.gameObject)
            {
                // Counts as in range only when both the min and max corners of the enemy's bounds
                // lie inside the range box. A body that pokes past an edge sets the flag false
                // while still overlapping.
                if (_rangeCollider.bounds.Contains(collider.bounds.min) && _rangeCollider.bounds.Contains(collider.bounds.max))
                {
                    _isEnemyInRange = true;
                }
                else
                {
                    _isEnemyInRange = false;
                }
            }
        }

        #endregion
        #region States
        /// <summary>
        /// Stops running and restores the walk-sized zone; it does not change direction or facing.
        /// </summary>
        protected virtual void StartWalk()
		{
            EnemyState.ChangeState(EnemyStates.Walk);

            if (_characterRun != null)
            {
                _characterRun.RunStop();
            }
            SetColliderSizes();
            SetAnimationsTriggersOff();
            MMAnimator.SetAnimatorTriggerIfExists(_animator, "Walk");
        }

        /// <summary>
        /// Widens the zone so the player must go further to break the chase, sets the movement
        /// state to Walking and starts running when a CharacterRun ability is present.
        /// </summary>
        protected virtual void StartFollow()
        {
            EnemyState.ChangeState(EnemyStates.Follow);
            SetColliderSizes(true);
            SetAnimationsTriggersOff();
            MMAnimator.SetAnimatorTriggerIfExists(_animator, "Follow");
            _character.MovementState.ChangeState(CharacterStates.MovementStates.Walking);
            if (_characterRun != null)
            {
                _characterRun.RunStart();
            }
        }

        /// <summary>
        /// Does nothing while the cooldown is still positive, so the state stays as it was.
        /// </summary>
        protected virtual void StartAttack() {
            if (_timerAttack < 0f)
            {
                EnemyState.ChangeState(EnemyStates.Attack);
                StopMovement();
                SetAnimationsTriggersOff();
                MMAnimator.SetAnimatorTriggerIfExists(_animator, "Attack");
                _timerAttack = TimeBetweenAttacks;
            }
        }

        /// <summary>
        /// Turns the damage on and plays the attack sound; StartAttack leaves the collider off.
        /// </summary>
        public void ActivateAttackCollider()
        {
            AttackDamageCollider.SetActive(true);
            PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, gameObject);
        }

        /// <summary>
        /// Switches damage off, stops movement and starts the WaitTime countdown that Update
        /// checks.
        /// </summary>
        protected virtual void StartWait()
        {
            if (CanAttack)
            {
                AttackDamageCollider.SetActive(false);
            }

            EnemyState.ChangeState(EnemyStates.Wait);
            SetAnimationsTriggersOff();
            MMAnimator.SetAnimatorTriggerIfExists(_animator, "Wait");
            StopMovement();
            _timerWait = WaitTime;
            PersistentSingleton<SoundManager>.Instance.PlaySound(WaitSfxName, gameObject);
        }

        /// <summary>
        /// Zeroing _direction stops the base movement; CheckForDistance later restores a direction
        /// from the facing.
        /// </summary>
        protected virtual void StopMovement()
        {
            _direction = Vector2.zero;
            if (_characterRun != null)
            {
                _characterRun.RunStop();
            }
            _characterHorizontalMovement.SetHorizontalMove(0f);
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
        #endregion
        #region Destroy

        /// <summary>
        /// Unsubscribes only what Start subscribed: the range delegates when Range was set, and the
        /// detection delegates when CanFollow was on.
        /// </summary>
        protected virtual void OnDestroy()
        {
            // we desubscribe from our various events
            if ((Range != null) && (_enemyRangeCollisionDelegates != null))
            {
                _enemyRangeCollisionDelegates.OnTriggerEnter2DDelegate -= OnTriggerEnemyZoneEnter2D;
                _enemyRangeCollisionDelegates.OnTriggerExit2DDelegate -= OnTriggerEnemyZoneExit2D;
                _enemyRangeCollisionDelegates.OnTriggerStay2DDelegate -= OnTriggerEnemyZoneStay2D;
            }
            if (_collisionDelegates != null)
            {
                _collisionDelegates.OnTriggerEnter2DDelegate -= OnTriggerChildEnter2D;
                _collisionDelegates.OnTriggerExit2DDelegate -= OnTriggerChildExit2D;
            }
        }
        #endregion
    }
}
