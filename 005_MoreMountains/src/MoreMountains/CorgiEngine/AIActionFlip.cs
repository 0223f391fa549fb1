using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Tell an AI character to flip
	/// </summary>
	public class AIActionFlip : AIAction
	{
        protected BGCharacter _character;

        /// <summary>
        /// On init we grab our character
        /// </summary>
		protected override void Initialization()
		{
			_character = this.gameObject.GetComponent<BGCharacter>();
			base.Initialization();
		}

        /// <summary>
        /// On PerformAction we flip
        /// </summary>
		public override void PerformAction()
		{
			// Flips on every call, so a character that stays in this state keeps flipping back and
			// forth.
			_character.Flip();
			base.PerformAction();
		}

        public override void OnExitState()
        {
            base.OnExitState();
        }
	}
}
