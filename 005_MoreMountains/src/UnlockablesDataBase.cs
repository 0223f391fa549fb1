using System;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// This serializable class contains information about a single unlockable and its progress
/// </summary>
[Serializable]
public class Unlockable{

	public string ID;					// id of the unlockable
	/// <summary>
	/// Read only when LinkedToAnotherID is true. This is the item or creature ID that unlocks this
	/// entry through UnlockablesManager.UnlockFromLinkedID.
	/// </summary>
	public string LinkID;
	public bool LinkedToAnotherID;
	public UnlockableTypes UnlockableType;	//type of unlockable

	[SerializeField] private bool _unlockedStatus;	//status of the unlockable, locked or unlocked?

	[SerializeField] private int _progressCurrent;	//progress to track of the unlockable

	/// <summary>
	/// Authored data that no runtime method changes. With a target of 0 or less, the first
	/// AddProgress or SetProgress unlocks.
	/// </summary>
	[SerializeField] private int _progressTarget;	//progress to reach in order to unlock the unlockable

	[SerializeField] private bool _newlyUnlocked;	//variable to track if this unlockable was just unlocked by the player
	
	/// <summary>
	/// variable to know if an unlockable was unlocked by the player
	/// </summary>
	public bool UnlockedStatus => _unlockedStatus;
	
	/// <summary>
	/// Gets the current progress of this unlockable.
	/// </summary>
	public int ProgressCurrent => _progressCurrent;
	
	/// <summary>
	/// Gets the target progress needed to unlock this unlockable.
	/// </summary>
	public int ProgressTarget => _progressTarget;
	
	/// <summary>
	/// Gets whether this unlockable was newly unlocked (not checked by player yet).
	/// </summary>
	public bool NewlyUnlocked => _newlyUnlocked;

	/// <summary>
	/// This function reset all parameters to the ones needed for a new game or a new unlockable
	/// </summary>
	public void Reset()
	{
		// Clears the same three fields as Lock. _progressTarget stays as authored.
		_unlockedStatus = false;
		_newlyUnlocked = false;
		_progressCurrent = 0;
	}

	/// <summary>
	/// This function change the status of this unlockable with the given parameters
	/// </summary>
	/// <param name="unlocked"></param>
	/// <param name="progress"></param>
	/// <param name="newUnlock"></param>
	public void SetStatus(bool unlocked, int progress , bool newUnlock)
	{
		_unlockedStatus = unlocked;
		_progressCurrent = progress;
		_newlyUnlocked = newUnlock;
	}

	/// <summary>
	/// This functions change the _newlyUnlocked variable with the given value
	/// </summary>
	/// <param name="isNew"></param>
	public void MarkAsNewUnlocked(bool isNew)
	{
		_newlyUnlocked = isNew;
	}

	/// <summary>
	/// This function unlock this unlockable item
	/// </summary>
	public void Unlock()
	{
		// The event and the new flag only happen on the locked-to-unlocked change. Calling again
		// won't mark the entry as new a second time.
		if (_unlockedStatus)
		{
			return;
		}
		
		_unlockedStatus = true;
		_newlyUnlocked = true;
		// UnlockablesRules handles this event by calling UnlockUnlockable on the same ID. That
		// path ends at the guard above, so it doesn't loop.
		MMEventManager.TriggerEvent(new UnlockablesEvent(ID, UnlockableEventType.Unlocked, true));
	}
	
	/// <summary>
	/// Locks this unlockable item.
	/// </summary>
	public void Lock()
	{
		_unlockedStatus = false;
		_newlyUnlocked = false;
		_progressCurrent = 0;
	}

	/// <summary>
	/// Sets the progress of this unlockable to a specific value.
	/// </summary>
	/// <param name="newProgress">The new progress value to set</param>
	public void SetProgress(int newProgress)
	{
		_progressCurrent = newProgress;
		EvaluateProgress();
	}

	/// <summary>
	/// Adds progress to this unlockable.
	/// </summary>
	/// <param name="newProgress">The amount of progress to add</param>
	public void AddProgress(int newProgress)
	{
		_progressCurrent += newProgress;
		// Clamp example: target 5, current 4, add 3 gives 5. Negative amounts are not clamped at
		// zero.
		if (_progressCurrent > _progressTarget)
		{
			_progressCurrent = _progressTarget;
		}

		EvaluateProgress();
	}

	/// <summary>
	/// Evaluates whether this unlockable has reached its progress target.
	/// If so, it automatically unlocks this unlockable.
	/// </summary>
	public void EvaluateProgress()
	{
		if (_progressCurrent >= _progressTarget)
		{
			Unlock();
		}
	}
};

/// <summary>
/// This class represents a database that store every unlockable item in the game
/// </summary>
[CreateAssetMenu(fileName = "UnlockablesDataBase", menuName = "ScriptableObjects/Create Unlockables data base", order = 1)]
public class UnlockablesDataBase : ScriptableObject {

	public List<Unlockable> unlockables;	//list of unlockably items

	public string UnlockablesDataBaseID = "UnlockablesDataBase";
	
	//--METHODS--\\
	/// <summary>
	/// This function locks every unlockable in the unlockables list of the database,
	/// resetting them to their default values
	/// </summary>
	public void ResetUnlockables()
	{
		foreach (Unlockable unlockable in unlockables)
		{
			unlockable.Lock();
		}
	}

}
