using System;
using System.Collections.Generic;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;
	
#region unlockableEvents

/// <summary>
/// An event type used to trigger updates to unlockable items such as unlocking new content
/// or updating progress on collectible items.
/// </summary>
public struct UnlockablesEvent
{
	/// <summary>
	/// The unique identifier for the specific unlockable being affected.
	/// </summary>
	public string UnlockableID;
	
	/// <summary>
	/// The type of unlockable event that occurred (e.g., unlock, progress update).
	/// </summary>
	public UnlockableEventType Type;
	
	/// <summary>
	/// Whether the unlockable should be unlocked as a result of this event.
	/// </summary>
	public bool Unlock;

	/// <summary>
	/// The amount of progress to add to the unlockable (used for multi-step unlockables).
	/// </summary>
	public int Progress;

	/// <summary>
	/// Creates a new UnlockablesEvent with the specified parameters.
	/// </summary>
	/// <param name="unlockableID">The ID of the unlockable to affect</param>
	/// <param name="type">The type of event occurring</param>
	/// <param name="unlock">Whether to unlock the unlockable</param>
	/// <param name="progress">The amount of progress to add (defaults to 1)</param>
	public UnlockablesEvent(string unlockableID, UnlockableEventType type = UnlockableEventType.Simple, bool unlock = true, int progress = 1)
	{
		UnlockableID = unlockableID;
		Type = type;
		Unlock = unlock;
		Progress = progress;
	}
}

/// <summary>
/// An event triggered when a player banishes a shadow from an infected creature.
/// </summary>
public struct BanishedShadowEvent
{
	/// <summary>
	/// The ID of the creature that was infected with a shadow.
	/// </summary>
	public string InfectedCreatureID;
	
	/// <summary>
	/// Creates a new BanishedShadowEvent with the specified creature ID.
	/// </summary>
	/// <param name="creatureID">The ID of the creature that was infected</param>
	public BanishedShadowEvent(string creatureID)
	{
		InfectedCreatureID = creatureID;
	}
}

/// <summary>
/// An event triggered when the player kills a specific creature.
/// </summary>
public struct KilledCreatureEvent
{
	/// <summary>
	/// The unique identifier of the creature that was killed.
	/// </summary>
	public string CreatureID;
	
	/// <summary>
	/// Creates a new KilledCreatureEvent with the specified creature ID.
	/// </summary>
	/// <param name="shadowID">The ID of the creature that was killed</param>
	public KilledCreatureEvent(string shadowID)
	{
		CreatureID = shadowID;
	}
}
	
#endregion

/// <summary>
/// Manages all unlockable content in the game including items, abilities, collectibles, and progress-based unlockables.
/// This static manager handles the unlocking progression system, linking various game events to unlock rewards.
/// </summary>
public static class UnlockablesManager
{
	/// <summary>
	/// List of all unlockable items in the game database.
	/// </summary>
	private static List<Unlockable> _unlockablesList;

	///<summary>
	/// All unlockables in the game in dictionary format, used for efficient lookup by ID.
	/// </summary>
	private static Dictionary<string, Unlockable> _unlockables;

	/// <summary>
	/// Dictionary mapping linked IDs (items, creatures) to unlockable IDs for linked unlockables.
	/// </summary>
	private static Dictionary<string, string> _linkedIDsDictionary;
	
	/// <summary>
	/// Gets the complete list of unlockables in the game database.
	/// </summary>
	public static List<Unlockable> UnlockablesList => _unlockablesList;
	
	/// <summary>
	/// Gets the dictionary containing all unlockables mapped by their unique ID.
	/// </summary>
	public static Dictionary<string, Unlockable> Unlockables => _unlockables;
	
	/// <summary>
	/// Gets the dictionary mapping linked IDs to unlockable IDs for linked unlockables.
	/// </summary>
	public static Dictionary<string, string> LinkedIDsDictionary => _linkedIDsDictionary;
	
	/// <summary>
	/// Default filename for saving and loading unlockables data.
	/// </summary>
	private const string _defaultFileName = "Unlockables";
	
	/// <summary>
	/// Used to store Unlockables
	/// </summary>
	private const string SAVE_FILE_FOLDER = "Unlockables/";
	
	/// <summary>
	/// The extention for saved Unlockables file
	/// </summary>
	private const string SAVE_FILE_EXTENSION = ".Unlockables";
	
	/// <summary>
	///  Saved game for this manager, just one
	/// </summary>
	private static string SAVE_FILE_NAME = "UnlockablesDataBase";
	
	/// <summary>
	/// the path to the unlockables on the saved data
	/// </summary>
	private static string _listID;

	/// <summary>
	/// Set only after the asset loads. If the asset is missing it stays false, so
	/// ResetAllUnlockables does nothing and SaveUnlockablesData tries loading again.
	/// </summary>
	private static bool _initializedDB = false;

	/// <summary>
	/// Name of the unlockables database. This is the important part since it's the one that gets saved to the save file.
	/// I left it a constant so i can't accidentally mistake something.
	/// </summary>
	private const string UNLOCKABLES_DATABASE_NAME = "UnlockablesDataBase";
	
	/// <summary>
	/// This function initialize the database dictionary using the database on the resources.
	/// If it is not executed then the database will be empty.
	/// </summary>
	public static void InitializeUnlockablesDataBase()
	{ 
		// New collections on every call, so running this again (LoadUnlockablesData always does)
		// throws away earlier runtime state instead of merging into it.
		_unlockablesList = new List<Unlockable>();
		_unlockables = new Dictionary<string, Unlockable>();
		_linkedIDsDictionary = new Dictionary<string, string>();
		
		// Loads "Unlockables/UnlockablesDataBase" from a Resources folder. The explicit cast
		// throws InvalidCastException if an asset of a different type sits at that path.
		UnlockablesDataBase unlockablesDataBase = (UnlockablesDataBase)Resources.Load(_defaultFileName+ "/" + UNLOCKABLES_DATABASE_NAME);
		
		// On this early return the collections are empty but not null, so later lookups log
		// warnings instead of throwing.
		if (unlockablesDataBase == null)
		{
			Debug.LogError("the unlockables data base with the name " + UNLOCKABLES_DATABASE_NAME + " couldnt be found");
			return;
		}
		
		// Unlockable is a class, so the dictionaries hold the same objects as the asset's list.
		// All runtime state is written into the loaded asset instance. Locking here first clears
		// anything left from an earlier session.
		unlockablesDataBase.ResetUnlockables();
		
		for (var i = 0; i < unlockablesDataBase.unlockables.Count; i++)
		{
			// Dictionary.Add throws on a duplicate or null ID. That aborts the loop and leaves
			// _initializedDB false.
			_unlockables.Add(unlockablesDataBase.unlockables[i].ID, unlockablesDataBase.unlockables[i]);
			_unlockablesList.Add(unlockablesDataBase.unlockables[i]);

			// Only the first unlockable for a given LinkID is registered. Later entries sharing
			// that LinkID can't be reached through UnlockFromLinkedID.
			if (unlockablesDataBase.unlockables[i].LinkedToAnotherID && !_linkedIDsDictionary.ContainsKey(unlockablesDataBase.unlockables[i].LinkID))
			{
				_linkedIDsDictionary.Add(unlockablesDataBase.unlockables[i].LinkID, unlockablesDataBase.unlockables[i].ID);
			}
		}

		_initializedDB = true;
	}

	/// <summary>
	/// This function check if the unlockable with the id passed as a parameter is unlocked or not
	/// </summary>
	/// <param name="id">The id of the unlockable to be checked</param>
	/// <returns>True if the unlockable is unlocked and false if not</returns>
	public static bool CheckUnlocked(string id)
	{
		// Needs InitializeUnlockablesDataBase or LoadUnlockablesData to have run first, or
		// _unlockables is null and this throws. Unknown IDs return false.
		if (!_unlockables.ContainsKey(id))
		{
			Debug.LogWarning("The unlockables data base doesn't containt the id " + id + ". the data base" +
			                 " could have changed since last saved game or you are trying to find a wrong unlockable");
			return false;
		}

		return _unlockables[id].UnlockedStatus;
	}

	/// <summary>
	/// This function check if the unlockable with the id passed as a parameter is new or not.
	/// It can be used to check if something is new for example
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public static bool CheckNewlyUnlocked(string id)
	{
		if (!_unlockables.ContainsKey(id))
		{
			Debug.LogWarning("The unlockables data base doesn't containt the id " + id + ". the data base" +
			                 " could have changed since last saved game or you are trying to find a wrong unlockable");
			return false;
		}

		return _unlockables[id].NewlyUnlocked;
	}

	/// <summary>
	/// This function unlock something that it is linked to another thing.
	/// </summary>
	/// <param name="itemID"></param>
	public static void UnlockFromLinkedID(string itemID)
	{
		// Item IDs, infected creature IDs and killed creature IDs all share this one key space. An
		// ID with no link is ignored without a warning.
		if (_linkedIDsDictionary.ContainsKey(itemID))
		{
			UnlockUnlockable(_linkedIDsDictionary[itemID]);
		}
	}

	/// <summary>
	/// This function unlock the unlockable with the id passed as a parameter
	/// </summary>
	/// <param name="id">The id of the unlockable to unlock</param>
	public static void UnlockUnlockable(string id)
	{
		if (!_unlockables.ContainsKey(id))
		{
			Debug.LogWarning("The unlockables data base doesn't containt the id " + id + ". the data base" +
			                 " could have changed since last saved game or you are trying to find a wrong unlockable");
			return;
		}

		// OneTime unlocks at once. Multiple moves exactly 1 step toward its target. Any other type
		// is left unchanged.
		if (_unlockables[id].UnlockableType == UnlockableTypes.OneTime)
		{
			_unlockables[id].Unlock();
		}

		if (_unlockables[id].UnlockableType == UnlockableTypes.Multiple)
		{
			_unlockables[id].AddProgress(1);
		}

	}

	/// <summary>
	/// This function marks the unlockable with the id passed as a parameter with the new given status 
	/// </summary>
	/// <param name="id">the if of the unlockable to be marked</param>
	/// <param name="isNew">the new status to be assigned to the unlockable</param>
	public static void MarkUnlockableAsNewUnlocked(string id, bool isNew)
	{
		if (!_unlockables.ContainsKey(id))
		{
			Debug.LogWarning("The unlockables data base doesn't containt the id " + id + ". the data base" +
			                 " could have changed since last saved game or you are trying to find a wrong unlockable");
			return;
		}

		_unlockables[id].MarkAsNewUnlocked(isNew);
	}
	
	/// <summary>
	/// This function locks the unlockable with the id passed as a parameter
	/// </summary>
	/// <param name="id">the id of the unlockable to lock</param>
	public static void LockUnlockable(string id)
	{
		if (!_unlockables.ContainsKey(id))
		{
			Debug.LogWarning("The unlockables data base doesn't containt the id " + id + ". the data base" +
			                 " could have changed since last saved game or you are trying to find a wrong unlockable");
			return;
		}

		_unlockables[id].Lock();
	}

	/// <summary>
	/// This function sets the current progress of the unlockable with the id passed as the first parameter with 
	/// the an amount passed as the second parameter
	/// </summary>
	/// <param name="id">The id of the unlockable</param>
	/// <param name="newProgress">The new progress to be assigned to this unlockable</param>
	public static void SetProgress(string id, int newProgress)
	{
		if (!_unlockables.ContainsKey(id))
		{
			Debug.LogWarning("The unlockables data base doesn't containt the id " + id + ". the data base" +
			                 " could have changed since last saved game or you are trying to find a wrong unlockable");
			return;
		}

		// Unlike AddProgress this value isn't clamped to the target. Reaching the target unlocks,
		// but lowering progress never locks again.
		_unlockables[id].SetProgress(newProgress);
	}

	/// <summary>
	/// This function add a new progress with the specified amount to the unlockable with the specified id
	/// </summary>
	/// <param name="id">The id of the unlockable</param>
	/// <param name="newProgress">The new progress to be added to this unlockable</param>
	public static void AddProgress(string id, int newProgress)
	{
		if (!_unlockables.ContainsKey(id))
		{
			Debug.LogWarning("The unlockables data base doesn't containt the id " + id + ". the data base" +
			                 " could have changed since last saved game or you are trying to find a wrong unlockable");
			return;
		}

		_unlockables[id].AddProgress(newProgress);
	}

	/// <summary>
	/// This function resets all the unlockables on this manager
	/// </summary>
	public static void ResetAllUnlockables()
	{
		if (!_initializedDB)
		{
			return;
		}
		
		foreach (var unlockable in _unlockables.Values)
		{
			unlockable.Reset();
		}
	}


	/// <summary>
	/// this function loads al the unlockables data on the serialized unlockables list to the manager dictionary.
	/// </summary>
	/// <param name="serializedUnlockablesList"></param>
	public static void LoadUnlockablesData(SerializedUnlockablesDatabase serializedUnlockablesList)
	{
		// Always rebuilds from the asset first. Entries missing from the save keep their locked
		// defaults, and a null save gives a fresh database.
		InitializeUnlockablesDataBase();

		if (serializedUnlockablesList is null)
		{
			return;
		}

		for (int i = 0; i < serializedUnlockablesList.Unlockables.Length; i++)
		{
			
			if (!_unlockables.ContainsKey(serializedUnlockablesList.Unlockables[i].ID))
			{
				Debug.LogWarning("The unlockable with ID " + serializedUnlockablesList.Unlockables[i].ID + 
				              " is not in the unlockables database, probably because the data base was modified " +
				              "since the last time the file was saved");
				// Saved entries whose ID is no longer in the asset are skipped, so stale saves
				// still load.
				continue;
			}
			
			// Writes the saved values directly without calling EvaluateProgress or raising
			// UnlockablesEvent, so loading never replays unlock notifications.
			_unlockables[serializedUnlockablesList.Unlockables[i].ID].SetStatus(
				serializedUnlockablesList.Unlockables[i].UnlockedStatus,
				serializedUnlockablesList.Unlockables[i].ProgressCurrent,
				serializedUnlockablesList.Unlockables[i].NewlyUnlocked);
            
		}
	}
	
	/// <summary>
	/// This function saved all the unlockables data on this manager passed to the serialized unlockables list
	/// </summary>
	/// <param name="serializedUnlockablesList">The list of serialized unlockables ready to save</param>
	public static void SaveUnlockablesData(SerializedUnlockablesDatabase serializedUnlockablesList)
	{
		// If the asset is still missing after this, the save gets an empty array.
		if (!_initializedDB)
		{
			InitializeUnlockablesDataBase();
		}
		
		// Array length matches the dictionary count. Order follows dictionary enumeration, which
		// doesn't matter because loading matches by ID.
		serializedUnlockablesList.Unlockables = new SerializedUnlockable[_unlockables.Count];
		
		var number = 0;
		foreach (var unlockable in _unlockables.Values)
		{
			var serializedUnlockable = new SerializedUnlockable(unlockable);
			serializedUnlockablesList.Unlockables[number] = serializedUnlockable;
			
			number++;
		}
	}

}
