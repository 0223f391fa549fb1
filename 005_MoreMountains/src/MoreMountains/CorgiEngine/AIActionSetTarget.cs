using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// An action that will set the enemy's target
	/// </summary>
	public class AIActionSetTarget : AIAction
	{
		/// The target 
		public GameObject Target;
		public bool SetPlayerAsTarget;
		
		/// <summary>
		/// On perform action, sets the target
		/// </summary>
		public override void PerformAction()
		{
			if (SetPlayerAsTarget)
			{
                // Always the first registered player, so LevelManager must hold at least one.
                _brain.Target = LevelManager.Instance.Players[0].gameObject.transform;
			}
			else
			{
				// Target must be assigned whenever SetPlayerAsTarget is off.
				_brain.Target = Target.transform;
			}
			base.PerformAction();
		}
	}
}
