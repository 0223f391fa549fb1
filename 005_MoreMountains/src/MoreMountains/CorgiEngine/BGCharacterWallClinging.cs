using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// The game's wall clinging: Corgi's, plus the clinging animation variant a wall jump resets.
    /// </summary>
    public class BGCharacterWallClinging : CharacterWallClinging
    {
        protected int _animationId;

        public void ResetAnimationId()
        {
            _animationId = 0;
            MMAnimator.UpdateAnimatorInteger(_animator, "WallClingingAnimationId", _animationId, _character._animatorParameters);
        }
    }
}
