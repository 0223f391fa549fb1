// Stand-in for Fungus (Flowchart, Block, Command): blocks run their commands as coroutines on the Unity stand-in's frame loop; variables are kept by name.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
	public enum ExecutionState { Idle, Executing }

	/// <summary>
	/// Holds the variables and finds the blocks (Block components on the same GameObject, found by BlockName).
	/// OnCompleteAction is this game's addition: it runs whenever a block of this flowchart finishes or is stopped.
	/// </summary>
	public class Flowchart : MonoBehaviour
	{
		public Action OnCompleteAction;

		protected readonly Dictionary<string, object> variables = new Dictionary<string, object>();

		public virtual Block FindBlock(string blockName)
		{
			foreach (Block block in GetComponents<Block>())
			{
				if (block.BlockName == blockName)
				{
					return block;
				}
			}
			return null;
		}

		public virtual bool ExecuteBlock(string blockName)
		{
			Block block = FindBlock(blockName);
			if (block == null)
			{
				Debug.LogError("Block " + blockName + " does not exist");
				return false;
			}
			if (!ExecuteBlock(block))
			{
				Debug.LogWarning("Block " + blockName + " failed to execute");
				return false;
			}
			return true;
		}

		public virtual bool ExecuteBlock(Block block, int commandIndex = 0, Action onComplete = null)
		{
			if (block == null)
			{
				Debug.LogError("Block must not be null");
				return false;
			}
			if (block.IsExecuting())
			{
				Debug.LogWarning("Block " + block.BlockName + " is already executing");
				return false;
			}
			StartCoroutine(block.Execute(commandIndex, onComplete));
			return true;
		}

		public virtual void StopAllBlocks()
		{
			foreach (Block block in GetComponents<Block>())
			{
				if (block.IsExecuting())
				{
					block.Stop();
				}
			}
		}

		public virtual bool GetBooleanVariable(string key) { return GetVariable<bool>(key); }
		public virtual void SetBooleanVariable(string key, bool value) { SetVariable(key, value); }
		public virtual int GetIntegerVariable(string key) { return GetVariable<int>(key); }
		public virtual void SetIntegerVariable(string key, int value) { SetVariable(key, value); }

		/// <summary>A missing variable logs a warning and reads as the default value, as in Fungus.</summary>
		protected T GetVariable<T>(string key)
		{
			object value;
			if (variables.TryGetValue(key, out value) && value is T)
			{
				return (T)value;
			}
			Debug.LogWarning("Variable " + key + " not found.");
			return default(T);
		}

		protected void SetVariable<T>(string key, T value)
		{
			variables[key] = value;
		}

		/// <summary>Called by a block when it has finished (also after a stop).</summary>
		public virtual void BlockFinished(Block block)
		{
			if (OnCompleteAction != null)
			{
				OnCompleteAction();
			}
		}
	}

	/// <summary>
	/// A named sequence of commands. Commands are the CommandList entries; OnExecute, when set, runs first.
	/// A command ends when it calls Continue().
	/// </summary>
	public class Block : MonoBehaviour
	{
		public string BlockName = "New Block";
		public List<Command> CommandList = new List<Command>();
		public Action OnExecute;

		protected ExecutionState executionState = ExecutionState.Idle;
		protected bool stopRequested;

		public virtual Command ActiveCommand { get; protected set; }

		public virtual Flowchart GetFlowchart() { return GetComponent<Flowchart>(); }

		public virtual bool IsExecuting() { return executionState == ExecutionState.Executing; }

		/// <summary>
		/// Runs the commands in order. As in Fungus, a stopped block leaves its loop and completes too
		/// (onComplete, then the flowchart's OnCompleteAction).
		/// </summary>
		public virtual IEnumerator Execute(int commandIndex = 0, Action onComplete = null)
		{
			if (executionState != ExecutionState.Idle)
			{
				Debug.LogWarning(BlockName + " cannot be called again as it hasn't finished executing yet.");
				if (onComplete != null)
				{
					onComplete();
				}
				yield break;
			}

			executionState = ExecutionState.Executing;
			stopRequested = false;

			if (OnExecute != null)
			{
				OnExecute();
			}

			for (int i = commandIndex; i < CommandList.Count && !stopRequested; i++)
			{
				Command command = CommandList[i];
				if (command == null || !command.enabled)
				{
					continue;
				}
				ActiveCommand = command;
				command.IsExecuting = true;
				command.OnEnter();
				while (command.IsExecuting && !stopRequested)
				{
					yield return null;
				}
				command.IsExecuting = false;
			}

			executionState = ExecutionState.Idle;
			stopRequested = false;
			ActiveCommand = null;

			if (onComplete != null)
			{
				onComplete();
			}
			Flowchart flowchart = GetFlowchart();
			if (flowchart != null)
			{
				flowchart.BlockFinished(this);
			}
		}

		public virtual void Stop()
		{
			if (ActiveCommand != null)
			{
				ActiveCommand.IsExecuting = false;
				ActiveCommand.OnStopExecuting();
			}
			if (executionState == ExecutionState.Executing)
			{
				stopRequested = true;
			}
		}
	}

	/// <summary>One step of a block. The default OnEnter continues at once.</summary>
	public abstract class Command : MonoBehaviour
	{
		public virtual bool IsExecuting { get; set; }

		public virtual void OnEnter() { Continue(); }
		public virtual void Continue() { IsExecuting = false; }
		public virtual void OnStopExecuting() { }
	}
}
