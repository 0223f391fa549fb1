/*
 * ScriptableObject that holds the objective list, with static helpers that wrap the list for
 * serialization and unwrap it again.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ObjectivesDB", menuName = "ScriptableObjects/Create Objectives Database", order = 1)]
public class ObjectivesDatabase : ScriptableObject
{
	[SerializeField]
	private List<Objective> _objectivesList;

	public List<Objective> ObjectivesList
	{
		set => _objectivesList = value;
		get => _objectivesList;
	}

	/// <summary>
	/// Calls Reset on every objective. Targets stay as they are.
	/// </summary>
	public void ResetAll()
	{
		for (int i = 0; i < _objectivesList.Count; i++)
		{
			_objectivesList[i].Reset();
		}
	}
	
	/// <summary>
	/// Puts the database's own list reference into the wrapper without copying it, so the saved
	/// object shares the same Objective instances.
	/// </summary>
	public static SerializedObjectivesDataBase Serialize(ObjectivesDatabase database)
	{
		return new SerializedObjectivesDataBase
		{
			ObjectivesList = database.ObjectivesList
		};
	}
	
	/// <summary>
	/// Returns the stored list as it is, with no rebuilding.
	/// </summary>
	public static List<Objective> Deserialize(SerializedObjectivesDataBase serialized)
	{
		return serialized.ObjectivesList;
	}
}

[System.Serializable]
public class SerializedObjectivesDataBase
{
	public List<Objective> ObjectivesList;
}
