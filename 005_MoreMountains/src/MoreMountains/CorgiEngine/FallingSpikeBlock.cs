/*
 * Drives a spike block through the On, Falling, Down and Pulling states, changing its sprite and
 * playing sounds at each change. Start fetches the renderer and path movement and sets the On
 * state. BlockFall is the only place that releases the path movement, and it works only from On.
 * The other state setters are public and do no checks. Enabling or disabling the object after
 * Start resets the timer, the state and the path.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine 
{
    /// <summary>
    /// Spike block that falls along a path and is pulled back up
    /// </summary>
    public class FallingSpikeBlock : MonoBehaviour
    {
        [Header("Sounds")]
        public string FallingSfxName;

        public string ImpactSfxName;
        public string BackingSfxName;
        public string BackingStopSfxName;

        [Space(10)]
        [ReadOnly]
        public string State;

        /// <summary>
        /// OffState is shown in On and Pulling, OnState in Falling and Down.
        /// </summary>
        public Sprite OffState;
        public Sprite OnState;

        public enum States
        {
            Falling,
            On,
            Pulling,
            Down
        }

        public MMStateMachine<States> ObjectState;

        protected float _timer;
        protected SpriteRenderer _spriteRenderer;

        protected BGPathMovement _pathMovement;
        /// <summary>
        /// Unity calls OnEnable before Start on first activation, so this flag makes that first
        /// Initialize return before components are fetched.
        /// </summary>
        private bool _isStarted;
        protected void Start()
        {
            _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            _pathMovement = gameObject.GetComponent<BGPathMovement>();
            ObjectState = new MMStateMachine<States>(gameObject, false);
            SetStateOn();
            _isStarted = true;
        }

        protected void Initialize()
        {
            if (!_isStarted)
            {
                return;
            }
            
            _timer = 0;
            SetStateOn();
            // Restarts the path so a re-enabled block begins again from the top in the On state.
            _pathMovement.Restart();
        }

        public void BlockFall()
        {
            // Calls in any state but On are ignored, so a falling or pulled block can't be
            // triggered again.
            if (ObjectState.CurrentState != States.On)
            {
                return;
            }

            _pathMovement.AuthorizeMovement();
            SetStateFalling();
            // Every sound call checks the SoundManager instance first, so the states still change
            // with no sound manager.
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(FallingSfxName, gameObject);
            }
        }

        protected void FixedUpdate()
        {
        }
        protected void OnEnable()
        {
            Initialize();     
        }

        protected void OnDisable()
        {
            Initialize();
        }


        public void SetStateFalling()
        {
            // Falling plays the same BackingStopSfxName as On and Down.
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(BackingStopSfxName, gameObject);
            }

            ObjectState.ChangeState(States.Falling);
            _spriteRenderer.sprite = OnState;
        }

        public void SetStatePulling()
        {
            ObjectState.ChangeState(States.Pulling);
            _spriteRenderer.sprite = OffState;
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(BackingSfxName, gameObject);
            }
        }

        public void SetStateOn()
        {
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(BackingStopSfxName, gameObject);
            }

            ObjectState.ChangeState(States.On);
            _spriteRenderer.sprite = OffState;
        }

        public void SetStateDown()
        {
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(BackingStopSfxName, gameObject);
                // Down plays two sounds, the stop sound and then the impact sound.
                PersistentSingleton<SoundManager>.Instance.PlaySound(ImpactSfxName, gameObject);
            }

            ObjectState.ChangeState(States.Down);
            _spriteRenderer.sprite = OnState;
        }
    }
}
