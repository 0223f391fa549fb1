using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this action to an AI behavior (and to a Character object) to have it jump on demand
	/// </summary>
	public class AIActionJump : AIAction
	{
		/// the maximum number of jumps we can perform on state enter
		public int NumberOfJumps = 1;

	    protected BGCharacterJump _characterJump;

	    protected int _numberOfJumps;

		protected override void Initialization()
		{
            _characterJump = base.gameObject.GetComponent<BGCharacterJump>();
		}

		/// <summary>
		/// On PerformAction we jump
		/// </summary>
		public override void PerformAction()
		{
			Jump();
            base.PerformAction();
		}

		/// <summary>
		/// If we haven't reached our max number of jumps, we perform one
		/// </summary>
		protected virtual void Jump()
		{
			// The counter resets only in OnEnterState, so at most NumberOfJumps jumps start per
			// state visit and later calls do nothing.
			if (_numberOfJumps<NumberOfJumps)
			{
                _characterJump.JumpStart();
				_numberOfJumps++;
			}
		}

        /// <summary>
        /// Zeroing on entry allows a new batch of jumps each time the state is entered.
        /// </summary>
        public override void OnEnterState()
        {
			base.OnEnterState ();
			_numberOfJumps=0;
		}
		
	}
}
