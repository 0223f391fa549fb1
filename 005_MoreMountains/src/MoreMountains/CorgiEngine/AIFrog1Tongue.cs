/*
 * Drives the frog's tongue hit box. SetIdle and StartAttack set the tongue's animator trigger and
 * switch its BoxCollider2D off or on, and SetColliderSize stretches the box to a given length.
 * StopAttack returns the tongue to idle and calls SetWait on the AIFrog1 of Frog, handing control
 * back to the body.
 */
namespace MoreMountains.CorgiEngine
{
	using UnityEngine;

	public class AIFrog1Tongue : MonoBehaviour 
	{
		public GameObject Frog;
        protected BoxCollider2D _collider;
        protected Animator _animator;
        protected bool _wasStarted = false;
        /// <summary>
        /// Saved in Awake so SetColliderSize always starts from the authored size and offset rather
        /// than the last stretched one.
        /// </summary>
        protected Vector3 _originalColliderSize;
        protected Vector3 _originalColliderOffset;

        /// <summary>
        /// On awake on instantiate, we grab our components
        /// </summary>
        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _collider = GetComponent<BoxCollider2D>();
            _originalColliderSize = _collider.size;
            _originalColliderOffset = _collider.offset;
		}

        /// <summary>
        /// On Start, we set our initial state
        /// </summary>
        protected void Start()
        {
            _wasStarted = true;
            SetIdle();
        }

        public void SetIdle()
        {
            InitializeAnimatorParameters();
            _animator.SetTrigger("Idle");
            _collider.enabled = false;
        }

        public void StartAttack()
        {
            InitializeAnimatorParameters();
            _animator.SetTrigger("Attack");
            _collider.enabled = true;
        }

        /// <summary>
        /// Frog must have an AIFrog1 component; it is looked up on each call.
        /// </summary>
        public void StopAttack()
        {
            SetIdle();
            Frog.GetComponent<AIFrog1>().SetWait();
        }

        /// <summary>
        /// Example: length 2 gives size x 2 and offset x 1, so the box spans local x 0 to 2; size y
        /// and offset y keep their saved values.
        /// </summary>
        public void SetColliderSize(float length)
        {
            Vector3 newSize = _originalColliderSize;
            newSize.x = length;
            _collider.size = newSize;

            Vector3 newOffset = _originalColliderOffset;
            newOffset.x = 0.5f * length;
            _collider.offset = newOffset;
        }

        protected void Reset()
        {
            if (_wasStarted)
            {
                SetIdle();
            }
        }

        /// <summary>
        /// Clears both triggers so one left over from the previous state cannot fire after the new
        /// one.
        /// </summary>
        protected void InitializeAnimatorParameters()
        {
            _animator.ResetTrigger("Attack");
            _animator.ResetTrigger("Idle");
        }

        /// <summary>
        /// OnEnable, we go back to idle.
        /// </summary>
        protected void OnEnable()
        {
            if (_wasStarted)
            {
                SetIdle();
            }
        }

        /// <summary>
        /// OnDisable, we reset.
        /// </summary>
        protected void OnDisable()
        {
            if (_wasStarted)
            {
                Reset();
            }
        }
    }
}
