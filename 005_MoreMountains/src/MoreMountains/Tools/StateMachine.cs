/*
 * Tracks an enum-like state value together with its previous state and the state recorded at the
 * last frame mark. When TriggerEvents is on, ChangeState and RestorePreviousState broadcast an
 * MMStateChangeEvent through MMEventManager.
 */
using UnityEngine;
using System;

namespace MoreMountains.Tools
{
	/// <summary>
	/// A simple event to trigger when a state machine state changes
	/// </summary>
	public struct MMStateChangeEvent<T> where T:struct,IComparable,IConvertible,IFormattable 
	{
		public GameObject Target;
		public MMStateMachine<T> TargetStateMachine;
		public T NewState;
		public T PreviousState;
		public T PreviousFrameState;

		/// <summary>
		/// Copies the machine's values at construction, so listeners see the states as they were
		/// when the event was raised.
		/// </summary>
		public MMStateChangeEvent(MMStateMachine<T> stateMachine)
		{
			Target = stateMachine.Target;
			TargetStateMachine = stateMachine;
			NewState = stateMachine.CurrentState;
			PreviousState = stateMachine.PreviousState;
			PreviousFrameState = stateMachine.PreviousFrameState;
		}
	}

	/// <summary>
	/// A simple state machine class.
	/// </summary>
	public class MMStateMachine<T> : MMIStateMachine where T:struct, IComparable, IConvertible, IFormattable
	{					
		public GameObject Target;
		public bool TriggerEvents { get; set;}
		public T CurrentState { get; protected set; }
		public T PreviousState { get; protected set; }
		public T PreviousFrameState { get; protected set; }

		public MMStateMachine(GameObject target, bool triggerEvents)
		{
			Target = target;
			TriggerEvents = triggerEvents;
		}

		public virtual void UpdatePreviousFrameState()
		{
			PreviousFrameState = CurrentState;
		}

		public virtual void ChangeState(T newState)
		{
			// Asking for the current state is a no-op: PreviousState keeps its value and no event
			// fires.
			if (newState.Equals(CurrentState))
			{
				return;
			}
			PreviousState = CurrentState;
			CurrentState = newState;

			if (TriggerEvents)
			{
				MMEventManager.TriggerEvent (new MMStateChangeEvent<T>(this));
			}
		}

		public virtual void RestorePreviousState()
		{
			// PreviousState is left as is, so after a change from A to B followed by a restore,
			// both CurrentState and PreviousState are A; an event fires even if nothing changed.
			CurrentState = PreviousState;

			if (TriggerEvents)
			{
				MMEventManager.TriggerEvent (new MMStateChangeEvent<T>(this));
			}
		}
	}
}
