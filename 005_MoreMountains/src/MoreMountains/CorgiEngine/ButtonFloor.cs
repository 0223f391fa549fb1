/*
 * A floor button driven only by calls: the three trigger overrides are empty, so touching it does
 * nothing directly. Awake puts it in On. TurnOn fires its events and effects and moves it to Off.
 * SetStateOff disables and parks the moving part, and Restart re-enables it.
 */
using MoreMountains.Tools;
using Rewired.Integration.UnityUI;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class ButtonFloor : ButtonInteractable
	{
		public GameObject MovingPart;
		public GameObject Light;
		public bool InvokeEventOffOnSetState;

		#region BEHAVIOUR
		public override void Awake()
		{
			base.Awake();

			State.ChangeState(ButtonInteractable.States.On);
		}

		protected override void OnTriggerEnter2D(Collider2D collider) { }

		protected override void OnTriggerExit2D(Collider2D collider) { }

		protected override void OnTriggerStay2D(Collider2D collider) { }

		public void ActivateButtonMovement()
		{
			MovingPart.GetComponent<ButtonFloorMovingPart>().AuthorizeMovement();
		}

		public override void TurnOn()
		{
			// && binds tighter than ||, so this runs when the current state is not the enum's zero
			// value, or whenever CheckOnStayInTrigger is set.
			if (State != null && State.CurrentState != 0 || CheckOnStayInTrigger)
			{
				if (_animator)
				{
					Helpers.ResetParameters(_animator);
					_animator.SetTrigger("TurnOn");
				}

				State.ChangeState(States.Off);
				
				if (_stateComponent)
				{
					// Also moves the state component to 0 and turns the light off, so that look
					// matches Off.
					_stateComponent.SetState(0);
				}

				InvokeEventOn();
				TurnOnCustomEvent();
				OnEffects();

				if (Light != null)
				{
					Light.SetActive(false);
				}
			}
		}

		public void Restart()
		{
			// Re-enables the moving part and its collider, which SetStateOff disabled, and plays
			// the TurnOff animation.
			MovingPart.GetComponent<ButtonFloorMovingPart>().Restart();
			MovingPart.GetComponent<BoxCollider2D>().enabled = true;

			if (_animator)
			{
				Helpers.ResetParameters(_animator);
				_animator.SetTrigger("TurnOff");
			}
		}

		public override void SetStateOn()
		{
			InitStateOn();
			if (Light != null)
			{
				Light.SetActive(true);
			}
		}

		public override void SetStateOff()
		{
		    base.SetStateOff();
		    MovingPart.GetComponent<ButtonFloorMovingPart>().SetDisabled();
		    MovingPart.GetComponent<ButtonFloorMovingPart>().SetOnEnd();
			MovingPart.GetComponent<ButtonFloorMovingPart>().ForbidMovement();
			MovingPart.GetComponent<Collider2D>().enabled = false;
			// The Off event is raised only when InvokeEventOffOnSetState is set, so restoring a
			// saved state can stay silent.
			if (InvokeEventOffOnSetState)
			{
				InvokeEventOff();
			}
			if (Light != null)
			{
				Light.SetActive(false);
			}
		}
		#endregion
	}
}
