using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// This action stops the character's horizontal movement immediately
	/// </summary>
	public class AIActionHorizontalMoveStopImmediately : AIAction
	{
	    /// <summary>
	    /// All three components are expected on this GameObject; a missing one makes StopMovement
	    /// throw.
	    /// </summary>
	    protected BGCorgiController _controller;

        protected BGCharacter _character;

        protected BGCharacterHorizontalMovement _characterHorizontalMovement;

        protected float _timerJump;
	    

		/// <summary>
		/// On init we grab the controller, character and horizontal movement components and store them
		/// </summary>
		protected override void Initialization()
		{
            _controller = this.GetComponent<BGCorgiController>();
            _character = this.GetComponent<BGCharacter>();
            _characterHorizontalMovement = this.GetComponent<BGCharacterHorizontalMovement>();
		}

		/// <summary>
		/// Stops the horizontal movement
		/// </summary>
		public override void PerformAction()
		{
            StopMovement();
            base.PerformAction();
		}

	    /// <summary>
	    /// Clears both the movement input and the controller's current horizontal force, so neither
	    /// can keep the character moving after this call.
	    /// </summary>
	    protected void StopMovement()
	    {
            _characterHorizontalMovement.SetHorizontalMove(0f);
            _controller.SetHorizontalForce(0f);
	    }
	}
}
