/*
 * Reports an object's velocity and its displacement per physics step for other code to read. The
 * source is chosen in a fixed order: zero while time freeze is active, then a
 * BGPlatformPathMovement's values, then zero for a MovingPlatformSinking, then values pushed in
 * through SetSplineMovementSpeed, otherwise the Rigidbody2D velocity and the position change
 * sampled in FixedUpdate.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class MovingSpeed : MonoBehaviour
    {
        public bool SetValuesToChild;
        /// <summary>
        /// Must be assigned when SetValuesToChild is true, since spline values are copied into it.
        /// </summary>
        public MovingSpeed ChildMovingSpeed;
        public bool SquashCharacters;
        
        protected BGPlatformPathMovement _bgMovingPlatformTest;
        public bool IsUsingSplineMovement;
        protected MovingPlatformSinking _movingPlatformSinkingTest;
        
        protected Rigidbody2D _rigidBody2D;
        protected Vector3 _prevPosition;
        protected Vector3 _currentPosition;
        [ReadOnly]
        public Vector3 _splineMovementFrameSpeed;
        [ReadOnly]
        public Vector3 _splineMovementSpeed;
        /// <summary>
        /// Inspector copy only. Both getters store the platform's CurrentSpeed here, including the
        /// frame-speed getter.
        /// </summary>
        [ReadOnly]
        public Vector3 _platformMovementSpeed;

        public Vector3 CurrentSpeed { get { return GetCurrentSpeed();  } }
        public Vector3 CurrentFrameSpeed { get { return GetCurrentFrameSpeed();  } }
        
        private void Start()
        {
            _bgMovingPlatformTest = gameObject.GetComponent<BGPlatformPathMovement>();
            _movingPlatformSinkingTest = gameObject.GetComponent<MovingPlatformSinking>();
            _rigidBody2D = gameObject.GetComponent<Rigidbody2D>();
            
            // Both samples start equal, so the frame speed is zero until the second FixedUpdate.
            _prevPosition = transform.position;
            _currentPosition = transform.position;
        }

        private Vector3 GetCurrentSpeed()
        {
            if (Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
            {
                return Vector3.zero;
            }

            if (_bgMovingPlatformTest != null)
            {
                _platformMovementSpeed = _bgMovingPlatformTest.CurrentSpeed;
                return _bgMovingPlatformTest.CurrentSpeed;
            }

            if (_movingPlatformSinkingTest != null)
            {
                return Vector3.zero;
            }
            
            if (IsUsingSplineMovement)
            {
                return _splineMovementSpeed;
            }
            else
            {
                // This fallback needs a Rigidbody2D on the same object.
                Vector3 ret = _rigidBody2D.velocity;

                return ret;
            }
        }
        
        private void FixedUpdate()
        {
            // Shifts the samples, so their difference is the movement over the last physics step.
            // For example, x going from 2.0 to 2.1 gives 0.1.
            _prevPosition = _currentPosition;
            _currentPosition = transform.position;
        }

        private Vector3 GetCurrentFrameSpeed()
        {
            if (Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
            {
                return Vector3.zero;
            }

            if (_bgMovingPlatformTest != null)
            {
                _platformMovementSpeed = _bgMovingPlatformTest.CurrentSpeed;
                return _bgMovingPlatformTest.CurrentFrameSpeed;
            }
            
            if (_movingPlatformSinkingTest != null)
            {
                return Vector3.zero;
            }
            
            if (IsUsingSplineMovement)
            {
                return _splineMovementFrameSpeed;
            }
            else
            {
                // Units per fixed step, not per second.
                Vector3 ret = _currentPosition - _prevPosition;
                
                return ret;
            }
        }
        
        /// <summary>
        /// Does not set IsUsingSplineMovement; the stored values are only returned while that flag
        /// is true.
        /// </summary>
        public void SetSplineMovementSpeed(Vector3 currentFrameSpeed, Vector3 currentSpeed)
        {
            _splineMovementFrameSpeed = currentFrameSpeed;
            _splineMovementSpeed = currentSpeed;
            
            if (SetValuesToChild)
            {
                ChildMovingSpeed._splineMovementSpeed = _splineMovementSpeed;
                ChildMovingSpeed._splineMovementFrameSpeed = _splineMovementFrameSpeed;
            }
        }
    }
}
