/*
 * Specializes the target-distance decision for the first player in LevelManager, adding filters
 * before and after the distance test. EvaluateDistance returns false early on the buffer delay, a
 * missing player, a non-idle or airborne player, or a non-aggressive brain. It then measures from
 * an origin shifted by the inherited Offset, mirrored to the facing side. The distance is judged
 * by the inherited ComparisonMode or the UseMinimumDistance box, then optionally ANDed with a
 * facing test and cleared by a line-of-sight cast against ObstaclesLayer.
 */
using UnityEngine;
using MoreMountains.Tools;
using System;
using JALVIBEX;
using static MoreMountains.Tools.MMDebug;

namespace MoreMountains.CorgiEngine
{
    public class AIDecisionDistanceToPlayer : AIDecisionDistanceToTarget
    {
        /// <summary>
        /// Used only for the line-of-sight cast origin: half of x toward the facing side, y in
        /// full.
        /// </summary>
        public Vector3 DetectionOriginOffset = new Vector3(0f, 0f, 0f);
        public bool OnlyWhenPlayerIsIdle = false;
        public bool OnlyWhenPlayerIsGrounded = false;
        /// <summary>
        /// Skipped when _brain is null, so an object without a brain passes this filter.
        /// </summary>
        public bool OnlyWhenIsAggressive = false;
        public bool OnlyWhenFacingPlayer = false;
        [Header("Raycast")]
        public bool DoRaycastCheck = false;
        public LayerMask ObstaclesLayer;


        protected BGCharacter _player;
        protected BGCorgiController _playerController;
        protected Vector2 _raycastOrigin;
        public override void Initialization ()
        {
            base.Initialization();
            _player = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
            _playerController = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCorgiController>();
        }

        /// <summary>
        /// Returns true if the distance between the owner and the target are within the Distance param
        /// </summary>
        /// <returns></returns>
        protected override bool EvaluateDistance()
        {
            // if the buffer delay hasn't passed, we're not making a decision 
            if (Time.time - _startTime < BufferDelay)
            {
                Result = false;
                return false;
            }

            // A null first player ends the decision before any cached component is read.
            if (LevelManager.Instance.Players[0] == null)
            {
                Result = false;
                return false;
            }

            if (OnlyWhenPlayerIsIdle)
            {
                if (_player.MovementState.CurrentState != CharacterStates.MovementStates.Idle)
                {
                    Result = false;
                    return false;
                }
            }

            if (OnlyWhenPlayerIsGrounded)
            {
                if (!_playerController.State.IsGrounded)
                {
                    Result = false;
                    return false;
                }
            }

            if (OnlyWhenIsAggressive)
            {
                if (_brain!=null && _brain.CurrentBehaviourType != AIBrain.BehaviourTypes.Aggressive)
                {
                    Result = false;
                    return false;
                }
            }
            Vector3 origin = this.transform.position;
            
            if (_character.IsFacingRight)
            {
                // Offset.x is mirrored by facing: facing left with Offset (1,0.5) from (5,0) gives
                // origin (4,0.5).
                origin.x += Offset.x;    
            }
            else
            {
                origin.x -= Offset.x;
            }
            origin.y += Offset.y;

            float distance = Vector3.Distance(origin, LevelManager.Instance.Players[0].gameObject.transform.position);
            // Kept signed until the direction filters: positive means the player is left of the
            // origin.
            float hDistance = origin.x - LevelManager.Instance.Players[0].gameObject.transform.position.x;
            float vDistance = Mathf.Abs(origin.y - LevelManager.Instance.Players[0].gameObject.transform.position.y);
            if(CheckHorizontalDistanceOnlyForward)
            {
                // Forward-only rejects a player behind: facing right with origin x 5 and player x
                // 3 gives hDistance 2, so the result is false.
                if ((!_character.IsFacingRight && hDistance < 0) || (_character.IsFacingRight && hDistance > 0))
                {
                        Result = false;
                        return (Result);
                }
            }else if (CheckHorizontalDistanceOnlyBackward)
            {
                // Backward-only rejects a player in front, the mirror of the case above.
                if ((!_character.IsFacingRight && hDistance > 0) || (_character.IsFacingRight && hDistance < 0))
                {
                    Result = false;
                    return (Result);
                }
            }
            hDistance = Mathf.Abs(hDistance);
            if (LevelManager.Instance.Players[0] == null)
            {   
                Result = false;
                return false;
            }

            var pos = LevelManager.Instance.Players[0].gameObject.transform.position;

            float vvDistance = origin.y- pos.y;

            // Below-only rejects players above the origin (vvDistance < 0), above-only those
            // below; instead of returning, vDistance becomes twice MinVerticalDistance, so the
            // strict vertical box test fails and a vertical-only distance takes that value.
            if ((CheckVerticalDistanceOnlyBelow && vvDistance < 0) || (CheckVerticalDistanceOnlyAbove && vvDistance > 0))
                
            {
                vDistance = MinVerticalDistance *2;
            }

            if (!UseMinimumDistance && OnlyHorizontalDistance)
            {
                distance = hDistance;
            }
            if (!UseMinimumDistance && OnlyVerticalDistance)
            {
                distance = vDistance;
            }
          
            Result = false;
            Boolean playerIsFacing = false;
            // Uses the object's own position, not the offset origin; equal x counts as not facing.
            if (OnlyWhenFacingPlayer)
            {
             
                if (_player != null && _character != null)
                {
                    if (this.transform.position.x < _player.transform.position.x && _character.IsFacingRight)
                    {
                        playerIsFacing = true;
                    }
                    if (this.transform.position.x > _player.transform.position.x && !_character.IsFacingRight)
                    {
                        playerIsFacing = true;
                    }
                }
            }
            if (UseMinimumDistance)
            {
                if ((hDistance < MinHorizontalDistance) && (vDistance < MinVerticalDistance))
                {
                    Result = true;
                }
            }
            else
            {
                if (ComparisonMode == ComparisonModes.StrictlyLowerThan)
                {
                    Result = (distance < Distance);
                }

                if (ComparisonMode == ComparisonModes.LowerThan)
                {
                    Result = (distance <= Distance);
                }

                if (ComparisonMode == ComparisonModes.Equals)
                {
                    Result = (distance == Distance);
                }

                if (ComparisonMode == ComparisonModes.GreatherThan)
                {
                    Result = (distance >= Distance);
                }

                if (ComparisonMode == ComparisonModes.StrictlyGreaterThan)
                {
                    Result = (distance > Distance);
                }
            }

            if (OnlyWhenFacingPlayer)
            {
                // Facing acts as an extra AND on whatever the distance test decided.
                Result = (Result && playerIsFacing);
            }

            if (DoRaycastCheck&& Result)
            {
                Vector2 _facingDirection = (_character.IsFacingRight) ? Vector2.right : Vector2.left;
                _raycastOrigin.x = this.transform.position.x + _facingDirection.x * DetectionOriginOffset.x / 2;
                _raycastOrigin.y = this.transform.position.y + DetectionOriginOffset.y;

                // Any collider on ObstaclesLayer between the shifted origin and the player's pivot
                // clears Result.
                RaycastHit2D hitrayfull = Physics2D.Linecast(_raycastOrigin, _player.transform.position, ObstaclesLayer);
                if (hitrayfull.transform != null)
                {
                    Result = false;
                }

            }
            return Result;
        }
    }
}
