/*
 * Makes the character jump on a repeating timer. Awake caches the character, controller and jump
 * components and starts the countdown at JumpTime. Update subtracts frame time and, once the
 * countdown goes below zero, restarts it and calls Jump. Jump sets the prepare-jump value to 0 and
 * starts the jump through the jump component.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{

    public class AIFroggo : MonoBehaviour
    {
        public GameObject StompCollider;
        public float JumpTime = 10;
        protected BGCharacter _character;
        protected BGCorgiController _controller;
        protected BGCharacterJump _characterJump;

        // Internals
        public float _timer;


        protected void Awake()
        {
            _character = GetComponent<BGCharacter>();
            _controller = GetComponent<BGCorgiController>();
            _characterJump = GetComponent<BGCharacterJump>();

            _timer = JumpTime;
        }

        protected void Update()
        {
            _timer -= Time.deltaTime;
            // With JumpTime 10, the jump fires on the first frame after ten seconds. The countdown
            // is set back to exactly 10, so any overshoot is dropped rather than carried into the
            // next interval.
            if (_timer < 0)
            {
                _timer = JumpTime;
                Jump();
            }
        }

        public void Jump()
        {
            Debug.Log("JUMP");
            _characterJump.SetPrepareJumpAnimationFinished(0);
            _characterJump.JumpStart();
        }

        public void FixJumpAnimationPosition1()
        {
            Vector3 pos = transform.localPosition;
            pos.x += 0.1f;
            _characterJump.SetPrepareJumpAnimationFinished(1);
        }

        public void FixJumpAnimationPosition2()
        {
            Vector3 pos = transform.localPosition;
            pos.x += 0.3f;
        }

        public void FixJumpAnimationPosition()
        {

            Vector3 pos = transform.localPosition;
            pos.x += 0f;
        }
    }
}
