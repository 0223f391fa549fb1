/*
 * Drives a pushable block's sounds from its BGCorgiController. A landing sound plays each time the
 * block just got grounded, and a looped moving sound is started or stopped on every second
 * FixedUpdate depending on horizontal movement while grounded. _loopSfxId is 0 when no loop is
 * playing; PlaySound starts one only then, and StopSound, which OnDisable also calls, resets it to
 * 0.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class PushableBlock : MonoBehaviour
    {
        protected BGCorgiController _controller;
        protected uint _loopSfxId;
        protected int frameCheck;
        [Header("Sounds")]
        public string TouchTheGroundSfxName;
        public string MovingSfxName;
        protected float _prevHorizonalPos;
        protected const int CheckFrameCounter = 2;
        
        private void Start()
        {
            _controller = GetComponent<BGCorgiController>();
            _prevHorizonalPos = transform.position.x;
        }

        private void FixedUpdate()
        {
            if (_controller.State.JustGotGrounded)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(TouchTheGroundSfxName, gameObject);
            }
            
            frameCheck++;
            if (frameCheck < CheckFrameCounter)
            {
                return;
            }
            frameCheck = 0;
            
            // While airborne neither branch runs, so the loop keeps its current state.
            if (_controller.State.IsGrounded)
            {
                // The stored position updates only when the block moves, so slow pushes add up
                // until they exceed 0.015 units.
                if (Mathf.Abs(_prevHorizonalPos - transform.position.x) > 0.015f)
                {
                    PlaySound();
                    _prevHorizonalPos = transform.position.x;
                }
                else
                {
                    StopSound();
                }
            }
        }

        private void PlaySound()
        {
            if (_loopSfxId == 0 && MovingSfxName != "")
            {
                _loopSfxId = PersistentSingleton<SoundManager>.Instance.PlayLoopedSound(MovingSfxName, _loopSfxId, gameObject, false);
            }
        }

        private void StopSound()
        {
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.StopLoopedSound(_loopSfxId);
            }
            
            _loopSfxId = 0;
        }

        private void OnDisable()
        {
            StopSound();
        }
    }
}
