/*
 * A platform block fades out while a character stands on top of it, then either hides and returns
 * after a delay or destroys itself. Start reads the length of the "Disappearing" animation clip
 * and puts the state machine into Active. OnTriggerStay2D switches to Disappearing once a
 * character above the block has stayed past the start delay. FixedUpdate then scrubs the animation
 * by hand and decides when the block is gone, setting the normalized play position each step
 * instead of letting the clip run freely.
 */
using MoreMountains.Tools;
using System.Diagnostics;
using UnityEngine;
using static MoreMountains.CorgiEngine.BlockDisappearing;
using Debug = UnityEngine.Debug;

namespace MoreMountains.CorgiEngine
{
    public class BlockDisappearing : MonoBehaviour
    {
        public enum States
        {
            None,
            Init,
            Active,
            Disappearing,
            WaitingToReappear
        }

        public float TimeBeforeDisappearStart = 0.1f;
        public float TimeToDisappear = 1f;
        public bool StopDisappearWhenLeave = true;
        public bool Reappear = true;
        public float TimeToReappear = 1f;
        public MMStateMachine<States> State;
        protected float _timer;
        protected Animator _animator;
        protected RuntimeAnimatorController _animatorController;
        protected float _animationLength;
        /// <summary>
        /// Progress through the fade; it is compared with _animationLength and divided by it to get
        /// the normalized play position.
        /// </summary>
        protected float _animationTime;
        protected bool _isOnPlatform;

        protected virtual void Start()
        {
            _animator = GetComponent<Animator>();
            _animatorController = _animator.runtimeAnimatorController;
            int numClips = _animatorController.animationClips.Length;
            for (int i = 0; i < numClips; i++)
            {
                // If no clip has this name, _animationLength stays 0 and the first Disappearing
                // step ends the fade at once.
                if (_animatorController.animationClips[i].name == "Disappearing")
                {
                    _animationLength = _animatorController.animationClips[i].length;
                    Debug.Log($"_animationLength={_animationLength}");
                }
            }

            _isOnPlatform = false;

            State = new MMStateMachine<States>(gameObject, false);
            State.ChangeState(States.Active);
        }

        protected virtual void FixedUpdate()
        {
            if (State.CurrentState == States.Disappearing)
            {
                // Leaving the block freezes the fade where it is, and it resumes when a character
                // triggers it again.
                if (StopDisappearWhenLeave && !_isOnPlatform)
                {
                    return;
                }
                _animationTime += Time.fixedDeltaTime / TimeToDisappear;
                // The fade ends once within 0.05 of the clip length. With length 1,
                // TimeToDisappear 1 and a 0.02 fixed step, that happens on the 48th step, at 0.96.
                if (_animationLength - _animationTime > 0.05f)
                {
                    UpdateAnimator();
                }
                else
                {
                    if (Reappear)
                    {
                        State.ChangeState(States.WaitingToReappear);
                        // The block is hidden by disabling its collider and renderer rather than
                        // the object, so this script keeps ticking the reappear timer.
                        GetComponent<Collider2D>().enabled = false;
                        GetComponent<SpriteRenderer>().enabled = false;

                        _timer = TimeToReappear;
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
            }
            else if (State.CurrentState == States.WaitingToReappear)
            {
                _timer -= Time.deltaTime;
                if (_timer < 0f)
                {
                    GetComponent<Collider2D>().enabled = true;
                    GetComponent<SpriteRenderer>().enabled = true;
                    State.ChangeState(States.Active);
                    _animator.speed = 1f;
                    _animationTime = 0f;
                    // Because _animationTime was just zeroed, this shows the clip's first frame,
                    // and speed 0 holds it there.
                    _animator.Play("Disappearing",
                        0, _animationLength * _animationTime);
                    _animator.speed = 0f;
                }
            }
        }

        protected virtual void UpdateAnimator()
        {
            if (_animator != null)
            {
                _animator.speed = 1f;
                _animator.Play("Disappearing",
                    0, _animationTime / _animationLength);

                if (StopDisappearWhenLeave)
                {
                    // Speed 0 holds the pose set by Play, so the animation only advances when
                    // FixedUpdate moves _animationTime.
                    _animator.speed = 0f;
                }
            }
        }

        public virtual void OnTriggerStay2D(Collider2D collider)
        {
            CorgiController controller = collider.GetComponent<CorgiController>();
            if (controller == null)
            {
                return;
            }
            // Only a character whose position is above the block's centre counts as standing on
            // it.
            bool platform_is_up = collider.transform.position.y > transform.position.y;
            if (platform_is_up)
            {
                if (TimeBeforeDisappearStart > 0f)
                {
                    // The public field itself is counted down, so this delay is used up once and
                    // later landings start the fade with no wait.
                    TimeBeforeDisappearStart -= Time.fixedDeltaTime;
                    return;
                }

                _isOnPlatform = true;
                State.ChangeState(States.Disappearing);
            }
        }

        protected virtual void OnTriggerExit2D(Collider2D collider)
        {
            if (collider.GetComponent<CorgiController>() == null)
            {
                return;
            }

            _isOnPlatform = false;
        }
    }
}
