using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// The game's jump: Corgi's jump that tells double jumps apart (the hair hides during one,
    /// GameManager records the first use) and keeps the prepare-jump animation flag.
    /// </summary>
    public class BGCharacterJump : CharacterJump
    {
        /// <summary>
        /// True in the frame a jump starts.
        /// </summary>
        public bool IsFirstFrameOfjump { get { return JumpHappenedThisFrame; } }

        protected int _prepareJumpAnimationFinished;

        public override void JumpStart()
        {
            base.JumpStart();
            if (JumpHappenedThisFrame && _doubleJumping && _character.CharacterType == Character.CharacterTypes.Player)
            {
                PersistentSingleton<GameManager>.Instance.DoubleJumpUsed = true;
                PersistentSingleton<GameManager>.Instance.CheckAllAbilitiesUsedAchivement();
            }
        }

        public bool IsDoubleJumping()
        {
            return _doubleJumping;
        }

        public void DoubleJumpFinished()
        {
            _doubleJumping = false;
        }

        /// <summary>
        /// 0 while the prepare-jump animation plays, 1 once it has finished.
        /// </summary>
        public void SetPrepareJumpAnimationFinished(int finished)
        {
            _prepareJumpAnimationFinished = finished;
            MMAnimator.UpdateAnimatorInteger(_animator, "PrepareJumpAnimationFinished", finished, _character._animatorParameters);
        }
    }
}
