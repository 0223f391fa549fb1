/*
 * A counted objective and its save form. Progress builds up through UpdateObjectiveProgress. Each
 * update checks the target and, once it is reached, raises an ObjectiveCompleted event. Listeners
 * then call UpdateObjectiveCompleted, because this class never sets its own completion flag.
 * SerializedObjective copies the runtime fields for saving, and the Objective constructor restores
 * a subset of them.
 */
using System;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
[Serializable]
public class Objective
{
	[SerializeField] private string                            _objectiveMarkerID;
	[SerializeField] private int                               _currentProgress;
	[SerializeField] private int                               _targetProgress;
	[SerializeField] private bool                              _countProgress;
	[SerializeField] private bool _isCompleted;
	[SerializeField] private bool _hasLinkedID;
	[SerializeField] private string _linkedID;
	public                   string ObjectiveID;
	[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
	public string               ObjectiveText;
	[FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
	public string               SubObjectiveText;

	public string ObjectiveMarker    => _objectiveMarkerID;
	public int CurrentProgress => _currentProgress;
	public int TargetProgress => _targetProgress;
	public bool CountProgress => _countProgress;
	public bool IsCompleted   => _isCompleted;
	public bool HasLinkedID   => _hasLinkedID;
	public string LinkedID      => _linkedID;


	/// <summary>
	/// Restores only the ID, current progress, target and CountProgress. Completion, marker, link
	/// and text fields keep their defaults, so _isCompleted is false after loading.
	/// </summary>
	public Objective(SerializedObjective serializedObjective)
	{
		ObjectiveID = serializedObjective.ObjectiveID;
		_currentProgress = serializedObjective.ProgressCurrent;
		_targetProgress = serializedObjective.ProgressTarget;
		_countProgress = serializedObjective.CountProgress;
	}

	/// <summary>
	/// Clears progress and completion but keeps the target and ID.
	/// </summary>
	public void Reset()
	{
		_currentProgress = 0;
		_isCompleted = false;
	}

	/// <summary>
	/// Fires whenever progress is at or above the target, and fires again on every later check. For
	/// example, with a target of 3 and progress at 2, one more update makes 3 and fires. A target
	/// of 0 fires on any check.
	/// </summary>
	public void CheckObjectiveCondition()
	{
		if (_currentProgress >= _targetProgress)
		{
			MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.ObjectiveCompleted, ObjectiveID, false));
		}
		
	}

	/// <summary>
	/// The default step is 1. Negative steps are not rejected.
	/// </summary>
	public void UpdateObjectiveProgress(int progress = 1)
	{
		_currentProgress += progress;

		CheckObjectiveCondition();
	}

	public void UpdateObjectiveCompleted()
	{
		_isCompleted = true;
	}

	/// <summary>
	/// Thin static wrappers around the two copy constructors.
	/// </summary>
	public static Objective DeserializeObjective(SerializedObjective serializedObjective) => new (serializedObjective);

	public static SerializedObjective SerializeObjective(Objective objective) => new (objective);
}

/// <summary>
/// Plain save form of an Objective, holding only the progress-related fields.
/// </summary>
[Serializable]
public class SerializedObjective
{
	public string ObjectiveID;
	public int    ProgressCurrent;
	public int    ProgressTarget;
	public bool CountProgress;
	public bool IsCompleted;
	
	public SerializedObjective(Objective objective)
	{
		ObjectiveID = objective.ObjectiveID;
		ProgressCurrent = objective.CurrentProgress;
		ProgressTarget = objective.TargetProgress;
		CountProgress = objective.CountProgress;
		IsCompleted = objective.IsCompleted;
	}
}
