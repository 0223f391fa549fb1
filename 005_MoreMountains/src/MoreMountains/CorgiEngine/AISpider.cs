/*
 * Drives a spider enemy between idle, moving down and moving up, with each state set by its own
 * public method. Each state method sets an animator trigger and CharacterFly's speed multiplier,
 * chooses which of the two splines is active, and plays start and stop sounds. All of them except
 * SetAfterEverlightCollision return early while the AIBrain reports it is waiting after an
 * everlight collision, so the pose that method sets is kept. The _wasStarted flag makes the
 * enable, disable and reset hooks do nothing until Start has run once.
 */
#region

using MoreMountains.Tools;
using Pixelplacement;
using UnityEngine;
using UnityEngine.Serialization;

#endregion

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    ///     This class controls the spider enemy behavior (idle, moving down and moving up along splines)
    /// </summary>
    public class AISpider : MonoBehaviour
    {
        /// <summary>
        /// Spline for the downward path. Only SetWalking enables it; SetIdle and
        /// SetAfterEverlightCollision disable it.
        /// </summary>
        public Spline SplinePathDown;
        /// <summary>
        /// Spline for the upward path. Only SetWalkingUp enables it, and its follower is rewound
        /// when a descent starts.
        /// </summary>
        public Spline SplinePathUp;
        /// <summary>
        /// Copied into CharacterFly.MovementSpeedMultiplier when moving. With the defaults the
        /// spider descends at 1 and climbs at 0.8, so the climb runs 20% slower.
        /// </summary>
        public float DownSpeedMultiplier = 1f;
        public float UpSpeedMultiplier = 0.8f;
        /// <summary>
        /// Each name is passed to SoundManager.PlaySound. An empty string skips that sound, and
        /// nothing plays when no SoundManager instance exists.
        /// </summary>
        [Header("Sounds")]
        public string IdleSfxStartName;
        public string IdleSfxStopName;
        public string MoveSfxStartName;
        public string MoveSfxStopName;
        protected Animator _animator;
        protected CharacterFly _fly;
        /// <summary>
        /// Set in Start. Unity runs the first OnEnable before Start, so this flag keeps that first
        /// enable from calling SetIdle before Start does the same.
        /// </summary>
        protected bool _wasStarted;
        protected AIBrain _brain;
        protected bool _isMoving;

        /// <summary>
        /// Caches the sibling components. Later code uses the Animator and CharacterFly without
        /// null checks, while the brain is null-checked before its wait test.
        /// </summary>
        protected void Awake()
        {
            _animator = GetComponent<Animator>();
            _fly = GetComponent<CharacterFly>();
            _brain = GetComponent<AIBrain>();
        }

        protected void Start()
        {
            _wasStarted = true;
            SetIdle();
        }

        /// <summary>
        /// Puts the spider at rest: idle trigger, idle-start sound, move-stop sound, and both
        /// splines off.
        /// </summary>
        public void SetIdle()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            // Clearing all animator parameters first stops a trigger left pending by an earlier
            // state from firing after this one.
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Idle");

            if (IdleSfxStartName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxStartName, gameObject);

            if (MoveSfxStopName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(MoveSfxStopName, gameObject);

            // With both splines inactive, neither follower moves the spider while it rests.
            SplinePathUp.SetActive(false);
            SplinePathDown.SetActive(false);
        }

        /// <summary>
        /// Starts the descent at DownSpeedMultiplier, reusing the "Walk" trigger for the animation.
        /// </summary>
        public void SetWalking()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            _fly.MovementSpeedMultiplier = DownSpeedMultiplier;

            // The sounds play in a fixed order: idle-stop, then move-stop, then move-start.
            if (IdleSfxStopName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxStopName, gameObject);

            if (MoveSfxStopName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(MoveSfxStopName, gameObject);

            if (MoveSfxStartName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(MoveSfxStartName, gameObject);

            // Rewinds the upward follower with ResetFollower and only then enables the downward
            // spline.
            SplinePathUp.ResetFollower();
            SplinePathDown.SetActive(true);
        }

        /// <summary>
        /// Mirror of SetWalking for the climb: it uses UpSpeedMultiplier, rewinds the downward
        /// follower and enables the upward spline.
        /// </summary>
        public void SetWalkingUp()
        {
            if (_brain && _brain.IsWaitingAfterEverlightCollision())
                return;

            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Walk");
            _fly.MovementSpeedMultiplier = UpSpeedMultiplier;

            if (IdleSfxStopName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxStopName, gameObject);

            if (MoveSfxStopName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(MoveSfxStopName, gameObject);

            if (MoveSfxStartName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(MoveSfxStartName, gameObject);

            SplinePathDown.ResetFollower();
            SplinePathUp.SetActive(true);
        }

        /// <summary>
        /// Has no wait guard, because this is the state that guard protects. It shows the idle
        /// pose, plays idle-stop and move-stop before idle-start, and disables both splines.
        /// </summary>
        public void SetAfterEverlightCollision()
        {
            Helpers.ResetParameters(_animator);
            _animator.SetTrigger("Idle");

            if (IdleSfxStopName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxStopName, gameObject);

            if (MoveSfxStopName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(MoveSfxStopName, gameObject);

            if (IdleSfxStartName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxStartName, gameObject);

            SplinePathUp.SetActive(false);
            SplinePathDown.SetActive(false);

            // Zeroing the brain's time in state makes the brain's count for this state start from
            // this call.
            _brain.TimeInThisState = 0;
        }

        /// <summary>
        /// Only plays the stop sounds; the animation, speed and splines are left as they are.
        /// </summary>
        public void OnFreezeStart()
        {
            if (IdleSfxStopName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxStopName, gameObject);

            if (MoveSfxStopName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(MoveSfxStopName, gameObject);
        }

        /// <summary>
        /// Restarts the sound that matches the brain's state name: the idle sound for "Idle" or
        /// "Wait", the move sound for "SlowUp" or "FastDown". Any other name, or a missing brain,
        /// plays nothing.
        /// </summary>
        public void OnFreezeEnd()
        {
            if (_brain)
                if (_brain.CurrentState.StateName == "Idle" || _brain.CurrentState.StateName == "Wait")
                    if (IdleSfxStartName != "" && PersistentSingleton<SoundManager>.Instance != null)
                        PersistentSingleton<SoundManager>.Instance.PlaySound(IdleSfxStartName, gameObject);

            if (_brain)
                if (_brain.CurrentState.StateName == "SlowUp" || _brain.CurrentState.StateName == "FastDown")
                    if (MoveSfxStartName != "" && PersistentSingleton<SoundManager>.Instance != null)
                        PersistentSingleton<SoundManager>.Instance.PlaySound(MoveSfxStartName, gameObject);
        }

        /// <summary>
        /// Only after Start: zeroes both flight axes, returns to idle, rewinds both spline
        /// followers, then stops every sound on this GameObject.
        /// </summary>
        protected void Reset()
        {
            if (_wasStarted)
            {
                _fly.SetHorizontalMove(0f);
                _fly.SetVerticalMove(0f);
                SetIdle();
                SplinePathDown.ResetFollower();
                SplinePathUp.ResetFollower();

                if (PersistentSingleton<SoundManager>.Instance != null)
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
            }
        }

        protected void OnEnable()
        {
            // Re-entering the scene always restarts in the idle state.
            if (_wasStarted) SetIdle();
        }

        protected void OnDisable()
        {
            // Disabling runs the full Reset, so the next enable starts from rewound followers.
            if (_wasStarted) Reset();
        }
    }
}
