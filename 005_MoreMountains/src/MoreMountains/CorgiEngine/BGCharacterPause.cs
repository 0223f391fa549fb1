using UnityEngine;
using UnityEngine.Serialization;
using MoreMountains.Tools;
using Doozy.Engine;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this component to a character and it'll be able to pause the game
	/// </summary>
	[AddComponentMenu("Corgi Engine/Character/Abilities/Character Pause")]
	public class BGCharacterPause : CharacterAbility 
	{
		/// <summary>
		/// Describes the ability in the inspector
		/// </summary>
		/// <returns>The help box text.</returns>
		public override string HelpBoxText() { return "Allows this character (and the player controlling it) to press the pause button to pause the game."; }
		
		/// <summary>
		/// Every frame, we check if the pause button has been pressed
		/// </summary>
		protected override void HandleInput()
		{
            // Both buttons are checked in the same frame, pause first.
            if (_inputManager.PauseButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
            {
                TriggerPause();
            }
            if (_inputManager.InGameMenuButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
            {
                TriggerInGameMenu();
            }
        }

		/// <summary>
		/// Toggles: resumes if the game is paused, otherwise pauses unless the character's
		/// condition is already Paused.
		/// </summary>
		protected virtual void TriggerPause()
        {
            // Ignored outside gameplay or when the character is dead.
            if (!AbilityPermitted || !PersistentSingleton<GameManager>.Instance.IsIngame || _condition.CurrentState == CharacterStates.CharacterConditions.Dead)
                return;

            if (PersistentSingleton<GameManager>.Instance.Paused)
            {
                // we close the pause menu and resume the game
                GameEventMessage.SendEvent("ClosePauseMenu");
                PersistentSingleton<GameManager>.Instance.InvokeResumeGame();
            }
            else
            {
                if (_condition.CurrentState != CharacterStates.CharacterConditions.Paused) // if the character isn't already paused
                {
                    // we pause the game and open the pause menu
                    PersistentSingleton<GameManager>.Instance.InvokePauseGame();
                    GameEventMessage.SendEvent("OpenPauseMenu"); // via gameobject with a GameEventListner component attached
                }
            }
        }

        /// <summary>
        /// This button only opens the menu; it does nothing while the game is already paused.
        /// </summary>
        protected virtual void TriggerInGameMenu()
        {
            if (!AbilityPermitted || !PersistentSingleton<GameManager>.Instance.IsIngame || _condition.CurrentState == CharacterStates.CharacterConditions.Dead || _condition.CurrentState == CharacterStates.CharacterConditions.Paused)
        		return;

            if (!PersistentSingleton<GameManager>.Instance.Paused)
            {
                GameEventMessage.SendEvent("OpenInGameMenu");
                PersistentSingleton<GameManager>.Instance.InvokePauseGame();
            }
        }
		
		/// <summary>
		/// Pauses the character, preventing him from moving.
		/// </summary>
		public void PauseCharacter()
		{
			
			// Dead and ControlledMovement keep their condition, but all movement is still zeroed.
			if ((_condition.CurrentState != CharacterStates.CharacterConditions.Dead) && (_condition.CurrentState != CharacterStates.CharacterConditions.ControlledMovement))
			{
				_condition.ChangeState (CharacterStates.CharacterConditions.Paused) ;
			}
			_characterBasicMovement.SetHorizontalMove(0f);
			_controller.SetHorizontalForce(0f);
			_controller.SetVerticalForce(0f);
			// Gravity stays on during ControlledMovement.
			if (_condition.CurrentState != CharacterStates.CharacterConditions.ControlledMovement)
			{
				_controller.GravityActive(false);
			}
		}
		
		
		/// <summary>
		/// Unpauses the character.
		/// </summary>
		public void UnPauseCharacter()
		{
			// Does nothing unless the condition is Paused, so repeated calls are harmless.
			if (_condition.CurrentState == CharacterStates.CharacterConditions.Paused)
			{
				_condition.RestorePreviousState();
				// The restored condition decides gravity; ControlledMovement leaves it as it is.
				if (_condition.CurrentState != CharacterStates.CharacterConditions.ControlledMovement)
				{
					_controller.GravityActive(true);
				}		
			}
		}
		
	}
}
