using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This decision will return true if the player is looking in the brain's direction
	/// </summary>
	public class AIDecisionTargetFacingAI : AIDecision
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
			if (_brain.Target == null)
			{
				Result=false;
				return false;
			}

			// The target must carry a Character; otherwise the result is false.
			_targetCharacter = _brain.Target.gameObject.GetComponentNoAlloc<Character>();
			if (_targetCharacter!=null)
			{
				// This tests whether the target faces toward this object. Equal x positions count
				// as not facing in either branch.
				if (_targetCharacter.IsFacingRight && (transform.position.x > _targetCharacter.transform.position.x)) 
				{
					Result=true;
					return true;
				}
				if (!_targetCharacter.IsFacingRight && (transform.position.x < _targetCharacter.transform.position.x)) 
				{
					Result=true;
					return true;
				}	
			}
			
            Result=false;
            return false;
		}
	}	
}
