using UnityEngine;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// An interactable lever, able to turn other objects on or off
	/// </summary>
	public class Lever : InteractableItem, Saveable
	{
		/// <summary>
		/// TurnedOff is 0 and TurnedOn is 1. GetState and SetState pass these ints, so reordering
		/// changes saved meaning.
		/// </summary>
		public enum States { TurnedOff, TurnedOn }
		public UnityEvent EventOnInactivation;

		public States State;
		public Sprite StateOnSprite;
		public Sprite StateOffSprite;
		public GameObject StateOnEffect;
		public GameObject StateOffEffect;

		public virtual void Awake()
		{
			InitState();
		}

		/// <summary>
		/// On Start(), we turn our lever on or off based on its state
		/// </summary>
		public void InitState()
		{
			// Lock and Unlock only set state and sprite here, without events or effects.
			if (State == States.TurnedOff)
			{
				Lock();
			}
			else if (State == States.TurnedOn)
			{
				Unlock();
			}
			return;
		}

		/// <summary>
		/// Turns the lever off
		/// </summary>
		public virtual void Lock()
		{
			State = States.TurnedOff;
			SetSprite(false);
		}

		/// <summary>
		/// Turns the lever on
		/// </summary>
		public virtual void Unlock()
		{
			State = States.TurnedOn;
			SetSprite(false);
		}

		/// <summary>
		/// Replaces the base call. Toggles the state and fires only the event matching the new
		/// state, then spawns that state's effect, then runs freeze and input handling.
		/// </summary>
		public override void CallEventOnTriggerButtonAction()
		{
			if (State == States.TurnedOff)
			{
				Unlock();
				if (EventOnActivation != null)
					EventOnActivation.Invoke();
			}
			else if (State == States.TurnedOn)
			{
				Lock();
				if (EventOnInactivation != null)
					EventOnInactivation.Invoke();
			}

			SetSprite(true);
			CustomEventOnTriggerButtonAction();
		}

		/// <summary>
		/// Sends the lever's current state
		/// </summary>
		/// <returns>The lever's state.</returns>
		public int GetState()
		{
			return (int)State;
		}

		/// <summary>
		/// Sets the state of the lever
		/// </summary>
		/// <param name="state">State.</param>
		public void SetState(int state)
		{
			// The int is cast without a range check, and the sprite is not refreshed.
			State = (States)state;
		}

		/// <summary>
		/// Sets the sprite corresponding to the lever's state
		/// </summary>
		protected void SetSprite(bool showEffect)
		{
			// A missing sprite leaves the current one. Effects spawn as separate objects at the
			// lever's position and rotation.
			if (State == States.TurnedOn)
			{
				if (StateOnSprite != null)
				{
					GetComponent<SpriteRenderer>().sprite = StateOnSprite;
				}
				if (showEffect && StateOnEffect != null)
				{
					Instantiate(StateOnEffect,transform.position,transform.rotation);
				}
			}
			else
			{
				if (StateOffSprite != null)
				{
					GetComponent<SpriteRenderer>().sprite = StateOffSprite;
				}
				if (showEffect && StateOffEffect != null)
				{
					Instantiate(StateOffEffect,transform.position,transform.rotation);
				}
			}
		}
	}
}
