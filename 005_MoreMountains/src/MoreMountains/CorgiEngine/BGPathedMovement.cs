using System;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// An extension of Path Movement that provides support for loop playing and script activation
    /// along with flipping ability
    /// </summary>
    [AddComponentMenu("Corgi Engine/Environment/BG Path Movement")]
    public class BGPathMovement : MMPathMovement
    {
        /// <summary>
        /// When true, disabling a started platform runs Initialization again.
        /// </summary>
        public bool ResetPositionOnDisable = true;

        [Space(10f)]
        public bool ShowTotalTimeForPath = true;

        /// <summary>
        /// When true, the platform does not move while the level's time freeze is active.
        /// </summary>
        public bool IsFreezable = true;

        // If true, this platform will not begin moving until activated by a script.                
        [Space(20f)]
        public bool ScriptActivated;

        /// <summary>
        /// Read only when ScriptActivated is set; see CanMove.
        /// </summary>
        protected bool _scriptActivatedAuthorization;

        // Development Note: This flag was added on June 2, 2016 
        // because cannot determine first movement if setting all
        // _currentIndex less than or equal to 0.
        private bool _isFirstMovement = true;

        [Header("BG Path Movement")]
        [Space(10f)]
        public bool DisableAfterEveryMove;

        // If true, this platform is disabled after reaching the end point
        public bool DisableAfterReachedEnd;

        // for each element, overrides the flip settings set below to allow for flipping at specific locations
        public List<PathMovementFlipElement> PathFlipElements;

        // if true, the character on this object is turned to face the movement instead of flipping the sprite
        public bool FlipCharacter;

        // if true, will flip according to the direction the platform is moving in
        public bool FlipCharacterOnMovementDirection;

        // if true, will flip the specified direction when this platform goes back along its path
        public bool FlipYOnWayBack;

        // if true, will flip the specified direction when this platform goes back along its path        
        public bool FlipXOnWayBack;

        public UnityEvent EventOnStartReached;
        public UnityEvent EventOnEndReached;
        public UnityEvent EventOnStartWaiting;
        public UnityEvent EventOnEndWaiting;
        public UnityEvent EventOnStartMoving;
        public UnityEvent EventOnPlatformCollision;

        /// <summary>
        /// When the platform steps downward, a 0.12-unit ray below it on PlatformMask counts a hit
        /// as arriving at the current point.
        /// </summary>
        public bool CheckPlatformOnWayDown;

        public LayerMask PlatformMask;
        public Vector3 RayOffset;

        [Header("Sounds")]
        // the sound to play when this platform starts moving.
        public string MovingSfxOnStartName;

        public string MovingSfxName;
        public string MovingSfxStopName;
        public string EndSfxName;
        public string PlatformCollisionSfxName;
        /// <summary>
        /// 0 means no looping sound is playing. PlaySound starts one only at 0, and StopSound sets
        /// it back to 0.
        /// </summary>
        protected uint _loopSfxId = 0;

        protected BGCharacter _character;
        protected StateComponent _stateComponent;


        /// <summary>
        /// Makes the start-waiting and end-waiting events fire once per wait, not every step.
        /// </summary>
        private bool _isWaiting;
        /// <summary>
        /// Set when the end is reached, so the last element's EventAfterWaiting runs when that wait
        /// ends.
        /// </summary>
        protected bool _reachedEndWaiting = false;
        protected bool _isEventOnStartMovingInvoked = false;
        #region INITIALIZATION

        /// <summary>
        /// Store a reference to the character object
        /// </summary>
        protected override void Start()
        {
            _character = this.GetComponent<BGCharacter>();
            _stateComponent = this.GetComponent<StateComponent>();
            base.Start();
        }

        // Overriding base initialization since this script needs to initialize all
        // the variables and movement each time it is enabled.        
        protected override void Initialization()
        {
            // With PlatformExtending, the object goes back to its parent's origin before base
            // initialization runs.
            if (this.GetComponent<PlatformExtending>())
            {
                this.gameObject.transform.localPosition = Vector3.zero;
            }

            base.Initialization();
            // Per-run flags are cleared after the base, so every restart replays the start sound
            // and start-moving event.
            _isWaiting = false;
            _isFirstMovement = true;
            _isEventOnStartMovingInvoked = false;
            _reachedEndWaiting = false;
        }

        #endregion

        #region AUTHORIZATIONS

        /// <summary>
        /// Flip the specified direction direction, which is either 0 or 1
        /// </summary>        
        public virtual void Flip(int direction)
        {
            bool directionSpec = true;

            // Direction 1 gives flipX false and anything else gives true. FlipY is toggled
            // whatever the direction, so each call inverts it.
            if (direction == 1)
                directionSpec = false;

            if (FlipYOnWayBack == true)
                this.gameObject.GetComponent<SpriteRenderer>().flipY = !this.gameObject.GetComponent<SpriteRenderer>().flipY;


            if (FlipXOnWayBack == true)
                this.gameObject.GetComponent<SpriteRenderer>().flipX = directionSpec;
        }

        /// <summary>
        /// Flip the specified direction direction, which is either true or false
        /// </summary>        
        public virtual void FlipX(bool direction)
        {
            // True faces left and false faces right. This branch uses the BGCharacter fetched in
            // Start.
            if (FlipCharacter)
            {
                Character.FacingDirections newDirection;

                if (direction)
                {
                    newDirection = Character.FacingDirections.Left;
                }
                else
                {
                    newDirection = Character.FacingDirections.Right;
                }

                _character.Face(newDirection);
            }
            else
            {
                gameObject.GetComponent<SpriteRenderer>().flipX = direction;
            }
        }



        /// <summary>
        /// Force the platform in a direction, bypassing movement lying in path.
        /// </summary>        
        public virtual void SetDirection(int direction)
        {
            // Advances the path one point only when the direction really changes. Setting the same
            // direction does nothing.
            if (_direction != direction)
            {
                _direction = direction;
                _currentPoint.MoveNext();
            }
        }

        #endregion

        #region MOVEMENT


        /// <summary>
        /// Override for end action behavior.
        /// </summary>
        protected override void FinishBackForthMovement()
        {
            // Speeds are zeroed first. Script-activated platforms stop here instead of using the
            // base end handling.
            CurrentSpeed = Vector3.zero;
            CurrentFrameSpeed = Vector3.zero;

            // we halt the platform if it's script activated
            if (ScriptActivated)
                ForbidMovement();
            else
                base.FinishBackForthMovement();
        }

        /// <summary>
        /// Movement runs from FixedUpdate only.
        /// </summary>
        protected override void Update() { }

        protected virtual void FixedUpdate()
        {
            // While frozen, the speeds keep their last values.
            if (Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated && IsFreezable)
                return;

            // With no path, the end reached, or movement not allowed, the platform reports zero
            // speed.
            if (PathElements == null || PathElements.Count < 1 || _endReached || !CanMove)
            {
                CurrentSpeed = Vector3.zero;
                CurrentFrameSpeed = Vector3.zero;
                return;
            }

            Move();
        }

        /// <summary>
        /// Moves the object towards its current destination
        /// </summary>
        protected override void Move()
        {
            // we handle the waiting
            if (UseFixedTime)
            {
                // The wait counts down with the same time step that movement uses.
                _waiting -= Time.fixedDeltaTime;
            }
            else
            {
                _waiting -= Time.deltaTime;
            }
            if (_waiting > 0)
            {
                CurrentSpeed = Vector3.zero;
                CurrentFrameSpeed = Vector3.zero;
                // First step of a wait. The start-moving flag is cleared so EventOnStartMoving
                // fires again when motion resumes.
                if (!_isWaiting)
                {
                    _isWaiting = true;
                    EventOnStartWaiting.Invoke();
                    _isEventOnStartMovingInvoked = false;
                    this.StopSound();
                    PersistentSingleton<SoundManager>.Instance.PlaySound(MovingSfxStopName, this.gameObject);
                }
                return;
            }

            // Called on every moving step, but does nothing while a loop is already playing.
            this.PlaySound();

            if (_isWaiting)
            {
                EventOnEndWaiting.Invoke();
                _isWaiting = false;
                // After a wait, the element just left is index - 1. At index 0 after the end was
                // reached, the last element's event runs instead.
                if (_currentIndex > 0 && PathElements[_currentIndex - 1].EventAfterWaiting != null)
                {
                    PathElements[_currentIndex - 1].EventAfterWaiting.Invoke();
                }
                else if (_reachedEndWaiting)
                {
                    PathElements[PathElements.Count - 1].EventAfterWaiting.Invoke();
                }
            }

            // Position before the step, used for the downward check and the speed.
            _initialPosition = transform.position;

            if (!_isEventOnStartMovingInvoked && EventOnStartMoving != null)
            {
                EventOnStartMoving.Invoke();
                _isEventOnStartMovingInvoked = true;
            }

            MoveAlongThePath();

            bool collide = false;

            if (CheckPlatformOnWayDown && _initialPosition.y > transform.position.y)
            {
                Debug.DrawRay(transform.position + RayOffset, transform.up * .12f, Colors.Red);

                RaycastHit2D hit = Physics2D.Raycast(transform.position + RayOffset, -transform.up, 0.12f, PlatformMask);

                if (hit && hit.collider != null)
                {
                    collide = true;
                    if (EventOnPlatformCollision != null)
                    {
                        EventOnPlatformCollision.Invoke();
                    }
                    PersistentSingleton<SoundManager>.Instance.PlaySound(PlatformCollisionSfxName, this.gameObject);
                }
            }

            // Path points are offsets from _originalTransformPosition.
            _distanceToNextPoint = (transform.position - (_originalTransformPosition + _currentPoint.Current)).magnitude;
            // A platform hit is handled exactly like arriving at the point.
            if (_distanceToNextPoint < MinDistanceToGoal || collide)
            {
                //we check if it's time to wait before the next move
                if (PathElements.Count > _currentIndex)
                {
                    // The reached element's Delay becomes the next wait.
                    _waiting = PathElements[_currentIndex].Delay;
                }
                if (PathElements[_currentIndex].Event != null)
                {
                    for (int i = 0; i < PathElements[_currentIndex].Event.Length; i++)
                    {
                        PathElements[_currentIndex].Event[i].Invoke();
                    }
                }
                if (PathElements[_currentIndex].ApplyNewSpeed)
                {
                    _movementSpeed = PathElements[_currentIndex].Speed;
                }

                // Index 0 on the first arrival is the start point, so the start sound plays there.
                if (_currentIndex == 0 && _isFirstMovement)
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(MovingSfxOnStartName, this.gameObject);
                    this.PlaySound();
                }

                //we check if we've reached an end
                if (_currentIndex == 0 && !_isFirstMovement)
                {
                    EventOnStartReached.Invoke();
                    _reachedEndWaiting = false;
                }
                else if (_currentIndex >= PathElements.Count - 1)
                {
                    EventOnEndReached.Invoke();
                    _reachedEndWaiting = true;
                    PersistentSingleton<SoundManager>.Instance.PlaySound(EndSfxName, this.gameObject);

                    if (DisableAfterReachedEnd)
                        ForbidMovement();
                }

                // The first arrival, at the start point, never stops the platform here.
                if (DisableAfterEveryMove && !_isFirstMovement)
                    ForbidMovement();

                _isFirstMovement = false;
                // The previous point is kept so the flip can compare x with the next point.
                _previousPoint = _currentPoint.Current;
                _currentPoint.MoveNext();

                if (FlipCharacterOnMovementDirection)
                {
                    // A next point to the right gives false. Equal x or a point to the left gives
                    // true.
                    bool flipDecision = true;
                    if (_currentPoint.Current.x - _previousPoint.x > 0f)
                        flipDecision = false;

                    FlipX(flipDecision);
                }
            }

            _finalPosition = transform.position;
            // Example: moving (0.1, 0) in a 0.02 s fixed step gives CurrentSpeed (5, 0).
            CurrentFrameSpeed = _finalPosition - _initialPosition;
            if (UseFixedTime)
            {
                CurrentSpeed = CurrentFrameSpeed / Time.fixedDeltaTime;
            }
            else
            {
                CurrentSpeed = CurrentFrameSpeed / Time.deltaTime;
            }
            if (_endReached)
            {
                CurrentSpeed = Vector3.zero;
                CurrentFrameSpeed = Vector3.zero;
            }
        }

        /// <summary>
        /// Sets the movement capabilities of the platform
        /// </summary>        
        public virtual void SetMovementAuthorization(bool status)
        {
            _scriptActivatedAuthorization = status;
            if (_stateComponent)
            {
                // The state component receives 1 for allowed and 0 for forbidden.
                _stateComponent.SetState((status ? 1 : 0));
            }

            if (!status)
                this._isEventOnStartMovingInvoked = false;
        }

        /// <summary>
        /// Allow the platform to move
        /// </summary>
        public virtual void AuthorizeMovement()
        {
            _scriptActivatedAuthorization = true;
            // Routed through SetMovementAuthorization so the state component follows.
            SetMovementAuthorization(_scriptActivatedAuthorization);
        }

        /// <summary>
        /// Forbids the platform from moving
        /// </summary>
        public virtual void ForbidMovement()
        {
            _scriptActivatedAuthorization = false;
            SetMovementAuthorization(_scriptActivatedAuthorization);

            CurrentSpeed = Vector3.zero;
            CurrentFrameSpeed = Vector3.zero;

            this._isEventOnStartMovingInvoked = false;
            // Sounds are touched only after Start has run.
            if (_wasStarted)
            {
                StopSound();
                // If a SoundManager is present, play the corresponding.
                if (PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.PlaySound(MovingSfxStopName, this.gameObject);
                }
            }
        }

        /// <summary>
        /// Toggles the movement permission for this platform
        /// </summary>
        public virtual void ToggleMovementAuthorization()
        {
            // Unlike SetMovementAuthorization, this leaves the state component and the
            // start-moving flag untouched.
            _scriptActivatedAuthorization = !_scriptActivatedAuthorization;
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Whether this platform is currently allowed to move
        /// </summary>
        public override bool CanMove
        {
            get
            {
                // A platform that is not script activated can always move.
                return !ScriptActivated || _scriptActivatedAuthorization;
            }
        }

        /// <summary>
        /// Goes back to the beginning of the path
        /// </summary>
        public virtual void Restart()
        {
            Initialization();
        }

        public virtual void SetOnEnd()
        {
            // Needs at least one path element.
            Vector3 point = PathElements[(PathElements.Count - 1)].PathElementPosition;
            // If the original position was never recorded, the current position becomes the
            // origin.
            if (!_originalTransformPositionStatus)
            {
                // If first move, we store our position.
                _originalTransformPositionStatus = true;
                _originalTransformPosition = transform.position;
            }

            // Go back to the original position of the path.
            this.gameObject.transform.position = GetOriginalTransformPosition();

            // then move by the last path element's offset
            this.gameObject.transform.localPosition = new Vector2(this.gameObject.transform.localPosition.x + point.x, this.gameObject.transform.localPosition.y + point.y);
        }

        #endregion

        #region SOUNDS
        protected void PlaySound()
        {
            // An empty sound name starts no loop.
            if ((PersistentSingleton<SoundManager>.Instance != null) && (_loopSfxId == 0) && (MovingSfxName != ""))
            {
                _loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(this.MovingSfxName, _loopSfxId, this.gameObject);
            }
        }

        public void StopSound()
        {
            if ((PersistentSingleton<SoundManager>.Instance != null) && (_loopSfxId != 0))
            {
                PersistentSingleton<SoundManager>.Instance.StopLoopedSound(_loopSfxId);
                _loopSfxId = 0;
            }
        }

        #endregion

        protected void OnDisable()
        {
            if (_wasStarted)
            {
                StopSound();
                if (ResetPositionOnDisable)
                {
                    Initialization();
                }
            }
        }

        protected void OnEnable()
        {
            // After Start, every enable restarts the path, whatever ResetPositionOnDisable says.
            if (_wasStarted)
            {
                StopSound();
                Initialization();
            }
        }

        public Vector2 GetCurrentPoint()
        {
            // World position of the current target point.
            return (_originalTransformPosition + _currentPoint.Current);
        }

        /// <summary>
        /// Draws a line more clearly to show platforms path
        /// </summary>
        protected override void OnDrawGizmos()
        {
            // Development Note: Overriden due to _currentPoint being null when not running, causing the
            // built in error messages.
            if (Application.isPlaying)
            {
                // In play mode, drawing waits until the path enumerator exists.
                if (_currentPoint == null)
                {
                    return;
                }

                base.OnDrawGizmos();
                return;
            }
            else
            {
                base.OnDrawGizmos();
            }
        }

        public void SetScriptActivated(bool value)
        {
            ScriptActivated = value;
        }

        protected float GetTotalTime()
        {
            // Each element adds its Delay plus 2·(|x|+|y|) of its offset over its speed. Example:
            // offset (3, 4), speed 2, delay 1 adds 1 + 14/2 = 8.
            float totalTime = 0f;
            float currentMoveTime = MovementSpeed;
            for (int i = 0; i < PathElements.Count; i++)
            {
                totalTime += PathElements[i].Delay;
                float actualElementLength = 2f * Mathf.Abs(PathElements[i].PathElementPosition.y);
                actualElementLength += 2f * Mathf.Abs(PathElements[i].PathElementPosition.x);

                if (PathElements[i].ApplyNewSpeed)
                {
                    // An element's own Speed applies to that element only. The others use
                    // MovementSpeed.
                    totalTime += (actualElementLength / PathElements[i].Speed);
                }
                else
                {
                    totalTime += (actualElementLength / currentMoveTime);
                }
            }

            return totalTime;
        }
    }

    // a class used to describe a particular flip setting tied to a specific position
    [System.Serializable]
    public class PathMovementFlipElement
    {
        public bool FlipX;

        public bool FlipY;
    }
}
