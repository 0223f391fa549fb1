/*
 * Moves a crawling enemy around a closed loop of path points and makes it jump between points,
 * flipping it vertically after upward jumps. The current and next point indices wrap at the list
 * end, and the brain's Target is always set to a transform: the next point, or PlayerPositionPoint
 * during a jump toward the player. SetJumpStart, SetJumpOnPlayerLevel and
 * SetJumpUpWhenPlayerDetected choose a target and fire JumpUpStart. SetJumpMovement puts the brain
 * in Jump. SetJumpEnd snaps the enemy to the target and applies the flip. FinishJumpEnd advances
 * the path after a path jump and returns the brain to StartMove. Reset sets the indices back to 0
 * and 1.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A pre-made AI action to handle shadow murk.
    /// </summary>
    public class AIShadowMurk : MonoBehaviour
    {
        public string InitialState = "";
        
        /// <summary>
        /// Starts at 1, the point after index 0; Reset sets these back to 0 and 1.
        /// </summary>
        protected int _nextPathPointIndex = 1;

        public ShadowMurkPath PathPoints;

        public GameObject PlayerPositionPoint;
        public GameObject InfectedParticles;

        [Header("Sounds")]
        public string WalkSfxName;
        public string JumpSfxName;

        /// <summary>
        /// True when the jump target is not below the enemy; SetJumpEnd copies it into
        /// IsUpsideDown.
        /// </summary>
        public bool _jumpingUp = false;
        [ReadOnly]
        public bool IsUpsideDown = false;

        protected Animator _animator;
        protected AIBrain _brain;
        protected BGCharacterHorizontalMovement _horMovement;
        protected CharacterFly _fly;
        protected BGCorgiController _controller;
        protected SpriteRenderer _spriteRenderer;
        protected Collider2D _collider;
        /// <summary>
        /// Offset captured in Awake; SetColliderFlip mirrors its y from this stored value, not from
        /// the current offset, so flips never add up. For example, y 0.2 becomes -0.2 when upside
        /// down and 0.2 again when upright.
        /// </summary>
        protected Vector2 _colliderOffset;

        protected uint _loopSfxId;

        protected bool _wasStarted;
        protected int _currentPathPointIndex;
        protected bool _wasJumpingOnPlayer;

        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _brain = GetComponent<AIBrain>();
            _horMovement = GetComponent<BGCharacterHorizontalMovement>();
            _fly = GetComponent<CharacterFly>();
            _controller = GetComponent<BGCorgiController>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _collider = GetComponent<Collider2D>();
            _colliderOffset = _collider.offset;
        }

        protected void Start()
        {
            _wasStarted = true;
            Reset();
        }

        public void SetWalk()
        {
            StopMovement();
            SetTarget();

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            // The sprite flip and collider offset are reapplied on every walk, so they match
            // IsUpsideDown after any jump.
            _spriteRenderer.flipY = IsUpsideDown;
            SetColliderFlip();

            if (WalkSfxName != "" && SoundManager.Instance != null)
            {
                _loopSfxId = SoundManager.Instance.PlayLoopedSound(WalkSfxName, _loopSfxId, gameObject);
            }
        }

        private void SetColliderFlip()
        {
            Vector2 newOffset = _colliderOffset;
            newOffset.y = IsUpsideDown ? -_colliderOffset.y : _colliderOffset.y;

            _collider.offset = newOffset;
        }

        protected void SetTarget()
        {
            // The brain steers toward the next point, not the current one.
            _brain.Target = PathPoints.PathPoints[_nextPathPointIndex].transform;
        }

        protected void SetNextPoint()
        {
            // Advances both indices with wrap. With 4 points and current 2, current becomes 3 and
            // next 0; from current 3, current becomes 0 and next 1.
            _currentPathPointIndex += 1;
            if (_currentPathPointIndex >= PathPoints.PathPoints.Count)
            {
                _currentPathPointIndex = 0;
            }

            _nextPathPointIndex = _currentPathPointIndex + 1;
            if (_nextPathPointIndex >= PathPoints.PathPoints.Count)
            {
                _nextPathPointIndex = 0;
            }
            SetTarget();
        }

        public void SetJumpOnPlayerLevel()
        {
            _wasJumpingOnPlayer = true;

            //count all points that are similar for player nad one point
            List<int> similarPoints = new List<int>();
            var playerPos = LevelManager.Instance.Players[0].gameObject.transform.position;
            // Path points whose y is within 0.28 of the player's y count as being on the player's
            // level.
            var valueOffset = 0.28f;

            for (int i = 0; i < PathPoints.PathPoints.Count; i++)
            {
                if (Mathf.Abs(playerPos.y - PathPoints.PathPoints[i].transform.position.y) < valueOffset)
                {
                    similarPoints.Add(i);
                }
            }
            
            //find among similar points the index of nearest
            int indexOfNearestPoint = 0;
            // If no point qualifies, or none is nearer than 99 units horizontally, index 0 is
            // used.
            float nearestPointDistance = 99f;
            
            for (int i = 0; i < similarPoints.Count; i++)
            {
                var distance = Mathf.Abs(playerPos.x - PathPoints.PathPoints[similarPoints[i]].transform.position.x);

                if (distance < nearestPointDistance)
                {
                    nearestPointDistance = distance;
                    indexOfNearestPoint = similarPoints[i];
                }
            }

            // The landing marker takes the player's x and the chosen point's y, so the jump lands
            // on the path level at the player's horizontal position.
            playerPos.y = PathPoints.PathPoints[indexOfNearestPoint].transform.position.y;
            PlayerPositionPoint.transform.position = playerPos;

            // check if point way is going downward We have to avoid setting _currentPathPointIndex to wrong value
            int indexNext = indexOfNearestPoint+1;
            if (indexNext >= PathPoints.PathPoints.Count) indexNext = 0;

            // If the next point's height differs by more than 0.02, the step back makes the
            // nearest point the walk target. For example, nearest 0 in a 5-point loop gives
            // current 4 and next 0.
            if (Mathf.Abs(PathPoints.PathPoints[indexOfNearestPoint].transform.position.y - PathPoints.PathPoints[indexNext].transform.position.y) > 0.02f)
            {
                indexOfNearestPoint -= 1;
                if (indexOfNearestPoint < 0) indexOfNearestPoint = PathPoints.PathPoints.Count -1;
            }

            _currentPathPointIndex = indexOfNearestPoint;
            _nextPathPointIndex = _currentPathPointIndex + 1;
            if (_nextPathPointIndex >= PathPoints.PathPoints.Count)
            {
                _nextPathPointIndex = 0;
            }

            _brain.Target = PlayerPositionPoint.transform;
            _jumpingUp = true;
            // The jump direction comes from comparing heights; an equal height counts as upward.
            if (_brain.Target.position.y < gameObject.transform.position.y)
            {
                _jumpingUp = false;
            }
            StopMovement();

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("JumpUpStart");

            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(JumpSfxName, gameObject);
            }
        }

        /// <summary>
        /// Same selection as SetJumpOnPlayerLevel, but the candidates are points strictly above the
        /// player and the jump is always treated as upward.
        /// </summary>
        public void SetJumpUpWhenPlayerDetected()
        {
            _wasJumpingOnPlayer = true;

            //count all points that are similar for player nad one point
            List<int> similarPoints = new List<int>();
            var playerPos = LevelManager.Instance.Players[0].gameObject.transform.position;

            for (int i = 0; i < PathPoints.PathPoints.Count; i++)
            {
                if (PathPoints.PathPoints[i].transform.position.y > playerPos.y)
                {
                    similarPoints.Add(i);
                }
            }

            //find among similar points the index of nearest
            int indexOfNearestPoint = 0;
            float nearestPointDistance = 99f;

            for (int i = 0; i < similarPoints.Count; i++)
            {
                var distance = Mathf.Abs(playerPos.x - PathPoints.PathPoints[similarPoints[i]].transform.position.x);

                if (distance < nearestPointDistance)
                {
                    nearestPointDistance = distance;
                    indexOfNearestPoint = similarPoints[i];
                }
            }

            playerPos.y = PathPoints.PathPoints[indexOfNearestPoint].transform.position.y;
            PlayerPositionPoint.transform.position = playerPos;

            // check if point way is going downward We have to avoid setting _currentPathPointIndex to wrong value
            int indexNext = indexOfNearestPoint + 1;
            if (indexNext >= PathPoints.PathPoints.Count) indexNext = 0;

            if (Mathf.Abs(PathPoints.PathPoints[indexOfNearestPoint].transform.position.y - PathPoints.PathPoints[indexNext].transform.position.y) > 0.02f)
            {
                indexOfNearestPoint -= 1;
                if (indexOfNearestPoint < 0) indexOfNearestPoint = PathPoints.PathPoints.Count - 1;
            }

            _currentPathPointIndex = indexOfNearestPoint;
            _nextPathPointIndex = _currentPathPointIndex + 1;
            if (_nextPathPointIndex >= PathPoints.PathPoints.Count)
            {
                _nextPathPointIndex = 0;
            }

            _brain.Target = PlayerPositionPoint.transform;
            _jumpingUp = true;
            StopMovement();

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("JumpUpStart");

            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(JumpSfxName, gameObject);
            }
        }

        public void SetJumpStart()
        {
            // Moves one point on: current becomes the old next index, and the target becomes the
            // point after it.
            SetNextPoint();

            _jumpingUp = true;
            if (_brain.Target.position.y < gameObject.transform.position.y)
            {
                _jumpingUp = false;
            }
            StopMovement();

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("JumpUpStart");

            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound(JumpSfxName, gameObject);
            }
        }

        protected void SetJumpMovement()
        {
            _brain.TransitionToState("Jump");

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("JumpUp");
        }

        public void SetJumpEnd()
        {

            // After an upward jump the enemy stays upside down, and after a downward jump it is
            // upright.
            IsUpsideDown = _jumpingUp;

            var particlesScale = InfectedParticles.transform.localScale;
            // The particle y scale is set to exactly -1 or 1, replacing any other magnitude.
            particlesScale.y = IsUpsideDown ? -1 : 1;
            InfectedParticles.transform.localScale = particlesScale;

            _spriteRenderer.flipY = IsUpsideDown;
            SetColliderFlip();
            StopMovement();

            // Snapping to the target makes the jump end exactly on the point, whatever the motion
            // reached.
            gameObject.transform.position = _brain.Target.position;

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("JumpUpEnd");
        }

        protected void FinishJumpEnd()
        {
            // After a player jump the SetJump* method already set the indices, so only the flag is
            // cleared; after a path jump the path advances here.
            if (!_wasJumpingOnPlayer)
            {
                SetNextPoint();
            }
            else
            {
                _wasJumpingOnPlayer = false;
            }


            _brain.TransitionToState("StartMove");
        }

        protected void StopMovement()
        {
            // Movement is zeroed only when a CharacterFly is present; the controller and
            // horizontal movement are used only in that branch.
            if (_fly != null)
            {
                _fly.SetHorizontalMove(0f);
                _fly.SetVerticalMove(0f);
                _controller.SetHorizontalForce(0f);
                _controller.SetVerticalForce(0f);
                _horMovement.SetHorizontalMove(0f);
            }
        }

        public void Reset()
        {
            // The indices and target are reset even before Start; the brain transition and sound
            // stop wait for _wasStarted.
            _currentPathPointIndex = 0;
            _nextPathPointIndex = 1;
            _wasJumpingOnPlayer = false;

            SetTarget();


            if (_wasStarted)
            {
                if (InitialState != "")
                {
                    _brain.TransitionToState(InitialState);
                }
                

                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.StopLoopedSound(_loopSfxId);
                    _loopSfxId = 0;
                }

            }
        }

        protected void OnEnable()
        {
            // Re-enabling puts the brain back in InitialState; an empty name skips this.
            if (_wasStarted && InitialState != "")
            {
                _brain.TransitionToState(InitialState);
            }
        }

        protected void OnDisable()
        {
            if (_wasStarted)
            {
                Reset();
            }
        }
    }
}
