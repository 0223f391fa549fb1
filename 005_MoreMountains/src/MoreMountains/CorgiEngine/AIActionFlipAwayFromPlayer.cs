using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Tell an AI character to flip away from the player
	/// </summary>
	public class AIActionFlipAwayFromPlayer : AIAction
	{
        protected BGCharacter _character;
        protected BGCharacter _player;

        /// <summary>
        /// On init we grab our character and the player
        /// </summary>
		protected override void Initialization()
		{
			_character = this.GetComponent<BGCharacter>();
			// The player is cached once from Players[0]; a player swapped in later is not seen.
			_player = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
		}

        /// <summary>
        /// On PerformAction we flip
        /// </summary>
		public override void PerformAction()
		{
			FlipAwayFromPlayer();
			base.PerformAction();
		}

		protected void FlipAwayFromPlayer()
		{
			// Flips only when facing the player: right of it while facing left, or left of it
			// while facing right. At equal x nothing happens.
			if ((this.transform.position.x < _player.transform.position.x) && (_character.IsFacingRight) 
			    || (this.transform.position.x > _player.transform.position.x) && (!_character.IsFacingRight))
			{
				_character.Flip();
			}
		}
	}
}
