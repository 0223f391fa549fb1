/*
 * Tells an AI brain whether its character is turned toward the first player in LevelManager.
 * Initialization caches both BGCharacter components. Each Decide compares their x positions with
 * IsFacingRight and copies the answer into Result.
 */
using JALVIBEX;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class AIDecisionAIFacingPlayer : AIDecision
    {
        protected BGCharacter _player;
        protected BGCharacter _character;

        public override void Initialization()
        {
            base.Initialization();
            _player = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
            _character = this.gameObject.GetComponent<BGCharacter>();
        }

        public override bool Decide()
        {
            return EvaluateFacingDirection();
        }

        protected virtual bool EvaluateFacingDirection()
        {
            // Without a brain target the answer is false, even if the player stands in front.
            if (_brain.Target == null)
            {
                Result = false;
                return false;
            }

            if (_player != null && _character != null)
            {
                // A player to the right while facing right, or to the left while facing left,
                // counts as faced; equal x values match neither test and end false.
                if (this.transform.position.x < _player.transform.position.x && _character.IsFacingRight)
                {
                    Result = true;
                    return true;
                }
                if (this.transform.position.x > _player.transform.position.x && !_character.IsFacingRight)
                {
                    Result = true;
                    return true;
                }
            }
            Result = false;
            return false;
        }
    }
}
