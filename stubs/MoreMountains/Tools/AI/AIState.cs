// Stand-in for MoreMountains Tools' AI state (AIState, AITransition): a named state with actions and decision-driven transitions.
using System;
using System.Collections.Generic;

namespace MoreMountains.Tools
{
	/// <summary>A transition: when Decision decides true the brain goes to TrueState, otherwise to FalseState (an empty name means stay).</summary>
	[Serializable]
	public class AITransition
	{
		public AIDecision Decision;
		public string TrueState;
		public string FalseState;
	}

	/// <summary>A state of an AIBrain: its actions run every frame, then its transitions are evaluated.</summary>
	[Serializable]
	public class AIState
	{
		public string StateName;
		public List<AIAction> Actions = new List<AIAction>();
		public List<AITransition> Transitions = new List<AITransition>();

		protected AIBrain _brain;

		public AIState() { }

		public AIState(string stateName)
		{
			StateName = stateName;
		}

		public virtual void SetBrain(AIBrain brain)
		{
			_brain = brain;
		}

		public virtual void EnterState()
		{
			foreach (AIAction action in Actions)
			{
				if (action != null) action.OnEnterState();
			}
			foreach (AITransition transition in Transitions)
			{
				if (transition.Decision != null) transition.Decision.OnEnterState();
			}
		}

		public virtual void ExitState()
		{
			foreach (AIAction action in Actions)
			{
				if (action != null) action.OnExitState();
			}
			foreach (AITransition transition in Transitions)
			{
				if (transition.Decision != null) transition.Decision.OnExitState();
			}
		}

		public virtual void PerformActions()
		{
			for (int i = 0; i < Actions.Count; i++)
			{
				if (Actions[i] != null)
				{
					Actions[i].PerformAction();
				}
			}
		}

		/// <summary>Evaluates the transitions in order; the first one that names a target state moves the brain there.</summary>
		public virtual void EvaluateTransitions()
		{
			for (int i = 0; i < Transitions.Count; i++)
			{
				AITransition transition = Transitions[i];
				if (transition.Decision == null)
				{
					continue;
				}
				string target = transition.Decision.Decide() ? transition.TrueState : transition.FalseState;
				if (!string.IsNullOrEmpty(target))
				{
					_brain.TransitionToState(target);
					break;
				}
			}
		}
	}
}
