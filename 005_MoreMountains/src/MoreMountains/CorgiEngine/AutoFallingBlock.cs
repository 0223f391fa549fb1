/*
 * Moves a block through a repeating fall-and-return cycle in FixedUpdate. The block waits
 * kinematic at its start position, then becomes a dynamic body and falls. Once it stops dropping,
 * the camera shakes and an impact sound plays; it then turns kinematic again and is translated
 * back up to the start. The state names map as On for waiting, Off for falling and Pulling for
 * returning. Start caches the components and creates the state machine, and OnEnable resets the
 * cycle when the object is enabled again.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
    public class AutoFallingBlock : MonoBehaviour
    {
        public float PullingSpeed = 0.15f;
        public float WaitTimeBeforeFall = 1.5f;
        public float WaitTimeAfterFall = 1.5f;

        public enum States
        {Off,On,Pulling}
        [Space(10)]
        [ReadOnly]
        public string State;
        [Header("Sounds")]
        public string ImpactSfxName;
        
        public MMStateMachine<States> ObjectState;
        
        protected Transform _transform;
        protected Rigidbody2D _rigidBody;
        /// <summary>
        /// Height at the previous fixed step; it is set to 999 so the first comparison after a fall
        /// or reset never reads as landed.
        /// </summary>
        protected float _prevY;
        protected float _timer;

        protected Vector3 _startPos;

        protected ShakeCamera _shakeCamera;
        protected bool _wasShake;

        bool _isStarted;

        protected void Start()
        {
            _rigidBody = this.gameObject.GetComponent<Rigidbody2D>();
            _transform = this.gameObject.transform;
            _startPos = _transform.localPosition;
            _shakeCamera = this.gameObject.GetComponent<ShakeCamera>();
            
            ObjectState = new MMStateMachine<States>(gameObject, false);
            
            Initialize();
            _isStarted = true;
        }

        protected void Initialize()
        {
            // OnEnable runs before Start, while the cached fields are still unset, and this guard
            // keeps that call from using them.
            if (_isStarted)
            {
                _transform.localPosition = _startPos;
                _prevY = 999f;
                _timer = 0;
                _rigidBody.bodyType = RigidbodyType2D.Kinematic;
                ObjectState.ChangeState(States.On);
            }


        }

        /// <summary>
        /// Public, but it only acts while the block is waiting in On; calls in other states are
        /// ignored.
        /// </summary>
        public void BlockFall()
        {
            if(this.ObjectState.CurrentState == States.On)
            {
                _rigidBody.bodyType = RigidbodyType2D.Dynamic;
                this.ObjectState.ChangeState(States.Off);
                _prevY = 999f;
            }

        }



        protected void FixedUpdate()
        {
            switch (this.ObjectState.CurrentState)
            {
                case States.On:
                    // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer
                    // counts seconds.
                    _timer += Time.deltaTime;
                    if (_timer > WaitTimeBeforeFall)
                    {
                        BlockFall();
                        // Reset right after release, so WaitTimeAfterFall counts from the start of
                        // the fall, not from landing: at 1.5 s the block turns back 1.5 s after it
                        // dropped.
                        _timer = 0f;
                    }               
                    break;

                case States.Off:
                    _timer += Time.deltaTime;

                    // A drop of less than 0.001 units since the last step counts as landed; for
                    // example, heights of 2.000 then 1.9995 trigger it.
                    if(_prevY - _transform.localPosition.y < 0.001f)
                    {
                        // The shake and sound fire once per cycle; _wasShake is cleared only when
                        // the block is back at its start.
                        if(!_wasShake)
                        {
                            // Needs a ShakeCamera on the same object, since Start looks it up
                            // there.
                            _shakeCamera.Shake();
                            PersistentSingleton<SoundManager>.Instance.PlaySound(ImpactSfxName, gameObject);
                            _wasShake = true;
                        }

                    }

                    if (_timer > WaitTimeAfterFall)
                    {
                        this.ObjectState.ChangeState(States.Pulling);
                        _rigidBody.bodyType = RigidbodyType2D.Kinematic;
                    }

                    _prevY = _transform.localPosition.y;

                    break;

                case States.Pulling:
                    if (_transform.localPosition.y < _startPos.y)
                    {
                        // Moves PullingSpeed units per fixed step along the block's own up axis,
                        // which is 7.5 units per second at 0.15 and Unity's default 0.02 s step.
                        _transform.Translate(0, PullingSpeed, 0);
                    }
                    else
                    {
                        // Snaps to the start position to remove any overshoot from the last step
                        // before waiting again.
                        _transform.localPosition = _startPos;
                        this.ObjectState.ChangeState(States.On);
                        _timer = 0f;
                        _wasShake = false;
                    }
                
                    break;

                default:
                    break;
            }
        }

        protected void OnEnable()
        {
            Initialize();
        }

    }

}
