using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Add this class to a caracter and it'll be able to interact with items (and characters) that implement ButtonActivated.
	/// This is used for example for NPCs that you can talk to, using the (by default) Interact button.
	/// </summary>
	[AddComponentMenu("Corgi Engine/Character/Abilities/BG Character Button Activation")]
	public class BGCharacterButtonActivation : CharacterButtonActivation 
	{
		protected Vector2 _activationThreshold = new Vector2(0.3f, 0.5f);
		
		protected override void HandleInput()
		{
			// if player is in a button activation zone and we press the interact button...
			if (InButtonActivatedZone && ButtonActivatedZone != null && ((Component)ButtonActivatedZone).gameObject.activeInHierarchy)
			{
				// Zones with a FungusInteractable only activate while idle, running or walking;
				// other zones activate on any press.
				bool isInteractable = (((Component)ButtonActivatedZone).GetComponent<FungusInteractable>() != null);

				if (isInteractable && _inputManager.InteractButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
				{
					if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Idle || _character.MovementState.CurrentState == CharacterStates.MovementStates.Running ||
						_character.MovementState.CurrentState == CharacterStates.MovementStates.Walking)
					{
						ButtonActivation();
					}
				}

				if (_inputManager.InteractButton.State.CurrentState == MMInput.ButtonStates.ButtonDown && !isInteractable)
				{
					ButtonActivation();
				}
			}

			// The toggles below are checked every frame, whether or not a zone is nearby.
			if (_inputManager.GodModeButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
			{
				PersistentSingleton<GameManager>.Instance.ToggleGodMode();
			}

			if (_inputManager.MinimapButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
			{
	            Helpers.ToggleMinimap();
			}

			if (_inputManager.WhiteboxButton.State.CurrentState == MMInput.ButtonStates.ButtonDown)
			{
				Helpers.ToggleWhitebox();
			}

			// Ignored in cutscene mode. The time is switched first so graphics, player and colours
			// refresh from the new state.
			if (_inputManager.HintButton.State.CurrentState == MMInput.ButtonStates.ButtonDown && !PersistentSingleton<BGInputManager>.Instance.IsCutsceneMode)
			{
				Singleton<BGLevelManager>.Instance.ToggleFuturePast();
				Singleton<BGLevelManager>.Instance.SetLevelGraphicsBasedOnTime();
				Singleton<BGLevelManager>.Instance.SetPlayerBasedOnTime();
				Singleton<BGLevelManager>.Instance.DayNightManager.UpdateColors();
			}
		}
	}
}
