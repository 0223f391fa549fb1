// Stand-in for Corgi Engine CharacterJumpOverride (game's modified kit): a zone that gives a character other jump values
// while it is inside.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// A zone that gives a character entering it other jump values, and gives the old ones back
    /// when it leaves.
    /// </summary>
    public class CharacterJumpOverride : MonoBehaviour
    {
        public int NumberOfJumps = 1;
        public float JumpHeight = 3f;

        protected int _previousNumberOfJumps;
        protected float _previousJumpHeight;

        protected virtual void OnTriggerEnter2D(Collider2D collider)
        {
            SetOnEnter(collider.gameObject);
        }

        protected virtual void OnTriggerExit2D(Collider2D collider)
        {
            SetOnExit(collider.gameObject);
        }

        protected virtual void SetOnEnter(GameObject target)
        {
            BGCharacterJump jump = target.GetComponent<BGCharacterJump>();
            if (jump == null)
            {
                return;
            }
            _previousNumberOfJumps = jump.NumberOfJumps;
            _previousJumpHeight = jump.JumpHeight;
            jump.NumberOfJumps = NumberOfJumps;
            jump.JumpHeight = JumpHeight;
            jump.ResetNumberOfJumps();
        }

        protected virtual void SetOnExit(GameObject target)
        {
            BGCharacterJump jump = target.GetComponent<BGCharacterJump>();
            if (jump == null)
            {
                return;
            }
            jump.NumberOfJumps = _previousNumberOfJumps;
            jump.JumpHeight = _previousJumpHeight;
        }
    }
}
