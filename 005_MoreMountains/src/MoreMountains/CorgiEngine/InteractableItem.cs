/*
 * Extends ButtonActivated into an item the player activates by pressing a button.
 * TriggerButtonAction checks the remaining uses, Enabled and the event before it invokes the event
 * hooks, marks the zone as activated, and plays the sound and particle. The trigger callbacks
 * ignore contacts until the level has started, and they remember the last BGCharacter that
 * entered. Subclasses override CallEventOnTriggerButtonAction, CustomEventOnTriggerButtonAction or
 * CustomEventOnTriggerExit to change the behaviour.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
	public class InteractableItem : ButtonActivated
	{
		[Header("Interactable Item")]
		public bool Enabled = true;
		public UnityEvent EventOnActivation;

		protected Sprite _iconPrompt;
		protected BGCharacter _player;

		public override void TriggerButtonAction()
		{
			// Reads the use count before it checks Enabled or the event. Any of the three checks
			// failing ends the action with no effects at all.
			var hasUsesLeft = CheckNumberOfUses();
			bool isEnabled = Enabled;
			var hasNoEvent = EventOnActivation == null;

			if (!hasUsesLeft)
				return;
			if (!isEnabled)
				return;

			if (hasNoEvent)
				return;

			// Runs the custom hooks and invokes the event before ZoneActivated, and before the
			// sound and particle play.
			CallEventOnTriggerButtonAction();

			ZoneActivated();
			
			SoundManager.Instance.PlaySound(ActivationSfxName, gameObject);
			Helpers.PlayParticle(Effect, gameObject, false, false, EffectOffset);
		}

		public virtual void CallEventOnTriggerButtonAction()
		{
			// The freeze and input-disabling hook runs before the UnityEvent listeners.
			CustomEventOnTriggerButtonAction();
			if (EventOnActivation != null)
				EventOnActivation.Invoke();
		}

		public virtual void CustomEventOnTriggerButtonAction()
		{
			if (FreezeCharacters)
			{
				BGLevelManager.Instance.FreezeAllCharacters();
			}

			if (DisableInputDetection)
			{
				BGInputManager.Instance.DisablePlayerInput();
				// Turns off detection in both BGInputManager and InputManager. This code does not
				// re-enable it.
				InputManager.Instance.InputDetectionActive = false;
			}
		}

		/// <summary>
		/// Triggered when something collides with the trigger zone
		/// </summary>
		/// <param name="collider">Other.</param>
		protected override void OnTriggerEnter2D(Collider2D collider)
		{
			// Items with limited activations stop reacting to entries once their count falls below
			// 1.
			if (!UnimitedActivations && _numberOfActivationsLeft < 1)
				return;

			if (!BGLevelManager.Instance.IsLevelStarted)
				return;

			if (Enabled)
			{
				if (collider.GetComponent<BGCharacter>() != null)
				{
					// Only overwrites _player when the collider carries a BGCharacter, so other
					// colliders leave the last player in place.
					_player = collider.GetComponent<BGCharacter>();
				}
				base.OnTriggerEnter2D(collider);
			}
		}

		/// <summary>
		/// Triggered when something exits the trigger zone
		/// </summary>
		/// <param name="collider">Other.</param>
		protected override void OnTriggerExit2D(Collider2D collider)
		{
			if (!BGLevelManager.Instance.IsLevelStarted)
				return;
			// The exit hook runs before the base exit handling.
			CustomEventOnTriggerExit();

			base.OnTriggerExit2D(collider);
		}

		public virtual void CustomEventOnTriggerExit()
		{
		} 
		
		public virtual void EnableCollider()
		{
			GetComponent<Collider2D>().enabled = true;
		} 
		
		public virtual void DisableCollider()
		{
			GetComponent<Collider2D>().enabled = false;
		}

		/// <summary>
		/// A null character fails only when RequiresPlayerCharacter is set. Otherwise, only the
		/// presence of the button-activation ability is checked.
		/// </summary>
		protected override bool CheckConditions(Character character, CharacterButtonActivation characterButtonActivation, bool onEnter)
		{
			if (RequiresPlayerCharacter)
			{
				if (character == null)
				{
					return false;
				}
				if (character.CharacterType != Character.CharacterTypes.Player)
				{
					return false;
				}
			}

			if (RequiresButtonActivationAbility && (characterButtonActivation == null))
			{
				return false;
			}
			return true;
		}
	}
}
