// Stand-in for MoreMountains Tools' AIBrain (the game's version): runs the current state's actions and transitions each frame, plus the game's behaviour types, time-freeze events and everlight pause.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MoreMountains.CorgiEngine;

namespace MoreMountains.Tools
{
	public class AIBrain : MonoBehaviour
	{
		public enum BehaviourTypes { Normal, Aggressive }

		/// <summary>The states; the first one is entered on Start. Unity fills them from the inspector, here they are set by code.</summary>
		public List<AIState> States = new List<AIState>();
		public bool BrainActive = true;
		public AIState CurrentState { get; protected set; }
		public string PreviousStateName { get; protected set; }
		public float TimeInThisState;
		public Transform Target;
		/// <summary>Where the brain's object stood when the brain started.</summary>
		public Vector3 StartingPosition;

		[Header("Behaviour")]
		public BehaviourTypes CurrentBehaviourType = BehaviourTypes.Normal;
		public UnityEvent EventOnSetNormalBehaviour = new UnityEvent();
		public UnityEvent EventOnSetAggressiveBehaviour = new UnityEvent();

		[Header("Time freeze")]
		public UnityEvent EventOnTimeFreezeStart = new UnityEvent();
		public UnityEvent EventOnTimeFreezeEnd = new UnityEvent();

		/// <summary>When true, Start (and each later enable) makes the level's first player the target.</summary>
		public bool SetPlayerAsTargetOnStart;

		[Header("Everlight")]
		/// <summary>How long IsWaitingAfterEverlightCollision stays true after SetAfterEverlightCollision.</summary>
		public float WaitAfterEverlightCollisionDuration = 1f;
		/// <summary>Invoked by SetAfterEverlightCollision (the inspector wires the AI script's own SetAfterEverlightCollision here).</summary>
		public UnityEvent EventOnEverlightCollision = new UnityEvent();

		protected AIAction[] _actions;
		protected AIDecision[] _decisions;
		protected float _everlightCollisionTime = float.NegativeInfinity;
		protected bool _started;

		protected virtual void Awake()
		{
			foreach (AIState state in States)
			{
				state.SetBrain(this);
			}
		}

		protected virtual void Start()
		{
			StartingPosition = transform.position;
			SetPlayerAsTargetIfNeeded();
			ResetBrain();
			_started = true;
		}

		/// <summary>A pooled brain re-enabled later takes the player as target again if asked to.</summary>
		protected virtual void OnEnable()
		{
			if (_started)
			{
				SetPlayerAsTargetIfNeeded();
			}
		}

		protected virtual void SetPlayerAsTargetIfNeeded()
		{
			if (!SetPlayerAsTargetOnStart)
			{
				return;
			}
			LevelManager levelManager = LevelManager.Instance;
			if (levelManager != null && levelManager.Players != null && levelManager.Players.Count > 0 && levelManager.Players[0] != null)
			{
				Target = levelManager.Players[0].transform;
			}
		}

		/// <summary>Hands the brain to every action and decision of this object and of the states (initializing them), then enters the first state.</summary>
		public virtual void ResetBrain()
		{
			_actions = this.gameObject.GetComponents<AIAction>();
			_decisions = this.gameObject.GetComponents<AIDecision>();
			foreach (AIAction action in _actions) action.SetBrain(this);
			foreach (AIDecision decision in _decisions) decision.SetBrain(this);
			foreach (AIState state in States)
			{
				state.SetBrain(this);
				foreach (AIAction action in state.Actions)
				{
					if (action != null) action.SetBrain(this);
				}
				foreach (AITransition transition in state.Transitions)
				{
					if (transition.Decision != null) transition.Decision.SetBrain(this);
				}
			}

			if (CurrentState != null)
			{
				CurrentState.ExitState();
				OnExitState();
			}
			if (States.Count > 0)
			{
				CurrentState = States[0];
				CurrentState.EnterState();
			}
		}

		protected virtual void Update()
		{
			if (!BrainActive || CurrentState == null || Time.timeScale == 0f)
			{
				return;
			}
			CurrentState.PerformActions();
			CurrentState.EvaluateTransitions();
			TimeInThisState += Time.deltaTime;
		}

		/// <summary>Leaves the current state (OnExitState on its actions and decisions) and enters the named one; same name or unknown name: nothing happens.</summary>
		public virtual void TransitionToState(string newStateName)
		{
			AIState newState = FindState(newStateName);
			if (newState == null)
			{
				return;
			}
			if (CurrentState != null)
			{
				if (newStateName == CurrentState.StateName)
				{
					return;
				}
				CurrentState.ExitState();
				OnExitState();
			}
			CurrentState = newState;
			CurrentState.EnterState();
		}

		protected virtual void OnExitState()
		{
			PreviousStateName = CurrentState.StateName;
			TimeInThisState = 0f;
		}

		protected virtual AIState FindState(string stateName)
		{
			foreach (AIState state in States)
			{
				if (state.StateName == stateName)
				{
					return state;
				}
			}
			if (!string.IsNullOrEmpty(stateName))
			{
				Debug.LogWarning("[AIBrain] " + gameObject.name + ": no state named " + stateName);
			}
			return null;
		}

		public virtual void SetBrainActive()
		{
			BrainActive = true;
		}

		public virtual void SetBrainInactive()
		{
			BrainActive = false;
		}

		public virtual void ChangeBehaviourToAggressive()
		{
			CurrentBehaviourType = BehaviourTypes.Aggressive;
			InvokeEventOnSetAggressiveBehaviour();
		}

		public virtual void ChangeBehaviourToNormal()
		{
			CurrentBehaviourType = BehaviourTypes.Normal;
			InvokeEventOnSetNormalBehaviour();
		}

		public virtual void InvokeEventOnSetAggressiveBehaviour()
		{
			if (EventOnSetAggressiveBehaviour != null) EventOnSetAggressiveBehaviour.Invoke();
		}

		public virtual void InvokeEventOnSetNormalBehaviour()
		{
			if (EventOnSetNormalBehaviour != null) EventOnSetNormalBehaviour.Invoke();
		}

		/// <summary>Starts the pause after an everlight hit: IsWaitingAfterEverlightCollision is true for WaitAfterEverlightCollisionDuration seconds.</summary>
		public virtual void SetAfterEverlightCollision()
		{
			_everlightCollisionTime = Time.time;
			if (EventOnEverlightCollision != null) EventOnEverlightCollision.Invoke();
		}

		public virtual bool IsWaitingAfterEverlightCollision()
		{
			return Time.time < _everlightCollisionTime + WaitAfterEverlightCollisionDuration;
		}
	}
}
