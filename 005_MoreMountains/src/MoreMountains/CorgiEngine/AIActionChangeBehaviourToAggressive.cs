using UnityEngine; 
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Tell an AI brain to switch to its aggressive behaviour
	/// </summary>
	public class AIActionChangeBehaviourToAggressive : AIAction
	{
		/// <summary>
		/// On PerformAction we switch our brain to aggressive behaviour
		/// </summary>
		public override void PerformAction()
		{
			// Delegates to the brain; the aggressive behaviour itself is decided there, not here.
			_brain.ChangeBehaviourToAggressive();
			base.PerformAction();
		}
	}
}
