/*
 * Keeps one instantiated ObjectivesEntry per objective ID under a parent transform, driven by
 * ObjectiveEvent messages. The constructor starts listening, and OnMMEvent dispatches by event
 * type. The add, refresh, complete and clear paths all read and update a dictionary keyed by
 * objective ID. Objective data is fetched from ObjectiveManager when an entry is added or
 * refreshed rather than kept here.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// i.  rgisters to ObjectiveEvents and modifies cache list of objectives and assigns proper data for 
///     each entry on the list ( only one entry per one objective ) and also deletes this entry if
///     objevtive is compleated
/// </summary>
public class ObjectivesDisplayController : MMEventListener<ObjectiveEvent>
{
    private RectTransform                       _objectiveEntriesParent;
    private ObjectivesEntry                     _objectiveEntryPrefab;

    private Dictionary<string, ObjectivesEntry> _currentObjectiveEntries;

    public          ObjectivesDisplayController(RectTransform objectiveEntriesParent, ObjectivesEntry objectiveEntryPrefab)
    {
        EventRegister.MMEventStartListening<ObjectiveEvent>(this);

        _objectiveEntriesParent = objectiveEntriesParent;
        _objectiveEntryPrefab   = objectiveEntryPrefab;

        _currentObjectiveEntries = new Dictionary<string, ObjectivesEntry>();
    }

    /// <summary>
    /// A finalizer runs only when the garbage collector reclaims the object, at no fixed time,
    /// which is why StatusMenuController also stops listening itself in OnDestroy.
    /// </summary>
    ~               ObjectivesDisplayController()
    {
        EventRegister.MMEventStopListening<ObjectiveEvent>(this);
    }

    public void     OnMMEvent(ObjectiveEvent eventType)
    {
        // These are separate ifs rather than else-if chains, but an event carries a single type,
        // so at most one branch runs.
        if (eventType.EventType == ObjectiveEventTypes.ClearAllObjetives)
            DisableAllObjectives();

        if (eventType.EventType == ObjectiveEventTypes.SetIngameObjectiveText)
            SetCurrentObjectiveText(ObjectiveManager.Instance.GetObjective(eventType.ObjectiveID), eventType.removePreviousObjectives);

        if (eventType.EventType == ObjectiveEventTypes.UpdateObjectiveText)
            UpdateCurrentObjectives();

        if (eventType.EventType == ObjectiveEventTypes.ObjectiveCompleted)
            CompletedObjective(eventType.ObjectiveID);
    }

    public void     Reset()
    {
        DisableAllObjectives();
    }

    private void    UpdateCurrentObjectives()
    {
        foreach (ObjectivesEntry objective in _currentObjectiveEntries.Values)
            objective.SetText(ObjectiveManager.Instance.GetObjective(objective.ObjectiveID));
    }
    private void    SetCurrentObjectiveText(Objective objective, bool removePrevious)
    {
        // With removePrevious, every current entry is destroyed and the dictionary is emptied
        // before the new entry is added. Without it, Dictionary.Add throws if the ID already has
        // an entry, so an objective can be shown only once until it is completed or cleared.
        if (removePrevious)
        {
            // Object.Destroy takes effect at the end of the frame, so the Clear that follows only
            // drops references to objects already scheduled for removal.
            foreach (ObjectivesEntry entry in _currentObjectiveEntries.Values)
                Object.Destroy(entry.gameObject);

            _currentObjectiveEntries.Clear();

            ObjectivesEntry newObjectiveEntry = Object.Instantiate(_objectiveEntryPrefab, _objectiveEntriesParent);
            _currentObjectiveEntries.Add(objective.ObjectiveID, newObjectiveEntry);
            newObjectiveEntry.SetText(objective);
        }
        else
        {
            ObjectivesEntry newObjectiveEntry = Object.Instantiate(_objectiveEntryPrefab, _objectiveEntriesParent);
            _currentObjectiveEntries.Add(objective.ObjectiveID, newObjectiveEntry);
            newObjectiveEntry.SetText(objective);
        }
    }
    private void    DisableAllObjectives()
    {
        foreach (ObjectivesEntry entry in _currentObjectiveEntries.Values)
            Object.Destroy(entry.gameObject);

        _currentObjectiveEntries.Clear();
    }
    private void    CompletedObjective(string objectiveID)
    {
        // Completing an ID that has no entry does nothing.
        if(_currentObjectiveEntries.ContainsKey(objectiveID))
        {
            Object.Destroy(_currentObjectiveEntries[objectiveID].gameObject);
            _currentObjectiveEntries.Remove(objectiveID);
        }
    }
}
