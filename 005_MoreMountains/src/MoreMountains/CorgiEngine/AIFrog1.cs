/*
 * Controls a frog whose attack is carried out by a separate tongue object, keeping the body's
 * animator and the tongue in step. Awake caches the animator, the AIFrog1Tongue on Tongue and the
 * AIBrain. SetIdle, SetAttack and SetWait each set a body trigger, put the tongue in the matching
 * state and play sounds through the SoundManager when it exists. SetWait also moves the brain to
 * Wait. The tongue's StopAttack calls back into SetWait, closing the attack cycle.
 */
namespace MoreMountains.CorgiEngine
{
	using UnityEngine;
    using MoreMountains.Tools;

    public class AIFrog1 : MonoBehaviour
    {
		/// <summary>
		/// Must carry an AIFrog1Tongue: Awake reads it and every state setter uses it.
		/// </summary>
		public GameObject Tongue;
        protected Animator _animator;
        protected AIFrog1Tongue _tongue;
        protected bool _wasStarted = false;
        protected AIBrain _brain;
        [Header("Sounds")]
        public string IdleSfxStartName;
        public string IdleSfxStopName;
        public string AttackSfxName;

        /// <summary>
        /// On awake, we grab our components
        /// </summary>
        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _tongue = Tongue.GetComponent<AIFrog1Tongue>();
            _brain = GetComponent<AIBrain>();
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
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Idle");
            _tongue.SetIdle();
            if (IdleSfxStartName != "" && MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxStartName, this.gameObject);
            }
        }

        /// <summary>
        /// Starts the tongue attack, which enables the tongue's collider, and plays the attack and
        /// idle stop sounds together.
        /// </summary>
        public void SetAttack()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Attack");
            _tongue.StartAttack();
            if (MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(AttackSfxName, this.gameObject);
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxStopName, this.gameObject);
            }
        }

        /// <summary>
        /// Reached from the tongue's StopAttack: tongue back to idle, Wait trigger, brain into
        /// Wait, then the idle stop sound.
        /// </summary>
        public void SetWait()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
            {
                return;
            }
            _tongue.SetIdle();
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            _brain.TransitionToState("Wait");
            if (MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxStopName, this.gameObject);
            }
        }

        /// <summary>
        /// Only acts after Start; it returns to idle and then stops all sounds on this object.
        /// </summary>
        protected void Reset()
        {
            if (_wasStarted)
            {
                SetIdle();
                if (MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(this.gameObject);
                }
            }
        }

        /// <summary>
        /// Has no waiting check, so it runs while the brain waits; zeroing TimeInThisState restarts
        /// the brain's timer for its current state.
        /// </summary>
        public void SetAfterEverlightCollision()
        {
            _tongue.SetIdle();
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Wait");
            _brain.TimeInThisState = 0;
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
        /// OnDisable, we reset and go back to the idle state.
        /// </summary>
        protected void OnDisable()
        {
            if (_wasStarted)
            {
                // Reset runs first, then the brain is sent to Idle, so the frog starts from idle
                // when enabled again.
                Reset();
                _brain.TransitionToState("Idle");
            }
        }
    }
}
