using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This decision will return true if the player is looking in the brain's direction
	/// </summary>
	public class AIDecisionTargetFacingPlayer : AIDecision
	{
		protected Character _targetCharacter;

		public override bool Decide()
		{
			return EvaluateTargetFacingDirection();
		}

		/// <summary>
		/// Returns true if the player is in the brain's direction
		/// </summary>
		/// <returns></returns>
		protected virtual bool EvaluateTargetFacingDirection() 
		{
			// Target only gates the check; the facing test below uses the first registered player.
			if (_brain.Target == null)
			{
				return false;
			}

			// Needs at least one player in LevelManager. Equal x positions give false.
			_targetCharacter = LevelManager.Instance.Players[0];

            if (_targetCharacter != null)
            {
                if (_targetCharacter.IsFacingRight && (transform.position.x > _targetCharacter.transform.position.x))
                {
                    return true;
                }

                if (!_targetCharacter.IsFacingRight && (transform.position.x < _targetCharacter.transform.position.x))
                {
                    return true;
                }
            }

            return false;
		}
	}	
}
