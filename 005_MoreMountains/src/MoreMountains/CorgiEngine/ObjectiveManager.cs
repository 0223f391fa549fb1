/*
 * Keeps the list of objectives and which ones are current, and reacts to game events to advance
 * and complete them. ResetObjectives (run from Awake) resets the ObjectivesDatabase and takes its
 * list; InitializeLoadedObjectives swaps in a loaded list instead. Initialize then builds lookup
 * dictionaries keyed by objective ID, linked ID, marker ID and completed-entry ID. ObjectiveEvents
 * set or complete objectives, inventory Pick events add progress to the objective linked to the
 * picked item, and the start-from-main-menu engine event rebuilds everything. Each current
 * objective has its marker shown, and completing one hides the marker and unlocks its completed
 * entry.
 */
using System.Collections.Generic;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Serialization;

namespace MoreMountains.CorgiEngine
{
    public class ObjectiveManager : Singleton<ObjectiveManager>, MMEventListener<ObjectiveEvent>, MMEventListener<MMInventoryEvent>, MMEventListener<CorgiEngineEvent>
    {
        [SerializeField]
        private ObjectivesDatabase objectivesDatabase;

        /// <summary>
        /// Scene markers and completed-objective entries; Initialize indexes them by MarkerID and
        /// ObjectiveID respectively.
        /// </summary>
        [SerializeField]
        private List<ObjectiveMarker> _objectivesMarkersList;
        [SerializeField]
        private List<CompletedObjectiveEntry> _completedObjectivesList;
        private List<Objective> _objectivesList;
        
        /// <summary>
        /// Returns the live list, the same instance taken from the database or the loaded save, not
        /// a copy.
        /// </summary>
        public List<Objective> ObjectiveList
        {
            get
            {
                 return _objectivesList;
            }
        }
        public List<string> CurrentObjectivesID
        {
            get
            {
                return _currentObjectivesID;
            }
        }

        private List<string> _currentObjectivesID = new List<string>();
        private Dictionary<string, Objective> _objectivesDictionary = new Dictionary<string, Objective>();
        private Dictionary<string, ObjectiveMarker> _objectivesMarkerDictionary = new Dictionary<string, ObjectiveMarker>();
        private Dictionary<string, CompletedObjectiveEntry> _completedObjectivesEntriesDictionary = new Dictionary<string, CompletedObjectiveEntry>();
        /// <summary>
        /// Maps a linked ID, compared against picked item IDs, to an objective ID. Unlike the other
        /// dictionaries, Initialize does not recreate it; it only overwrites keys, so a mapping
        /// from an earlier list stays until the same linked ID is reassigned.
        /// </summary>
        private Dictionary<string, string> _linkedIDsObjectivesDictionary = new Dictionary<string, string>();

        protected override void Awake()
        {
            base.Awake();
            ResetObjectives();
        }
        
        protected void OnEnable()
        {
            // Subscriptions pair with the unsubscriptions in OnDisable, so events reach this
            // object only while it is enabled.
            this.MMEventStartListening<ObjectiveEvent>();
            this.MMEventStartListening<MMInventoryEvent>();
            this.MMEventStartListening<CorgiEngineEvent>();
        }
        
        protected void OnDisable()
        {
            this.MMEventStopListening<ObjectiveEvent>();
            this.MMEventStopListening<MMInventoryEvent>();
            this.MMEventStopListening<CorgiEngineEvent>();
        }

        public void OnMMEvent(ObjectiveEvent objectiveEvent)
        {
            switch (objectiveEvent.EventType)
            {
                case ObjectiveEventTypes.SetNewObjective:
                {
                    // An objective already completed is never made current again and shows no
                    // message.
                    if (GetObjective(objectiveEvent.ObjectiveID).IsCompleted)
                    {
                        return;
                    }
                    SetCurrentObjective(objectiveEvent.ObjectiveID, objectiveEvent.removePreviousObjectives);
                    ShowObjectiveMessage(objectiveEvent.ObjectiveID);
                    break;
                }
                case ObjectiveEventTypes.ObjectiveCompleted:
                {
                    CompletedObjective(objectiveEvent.ObjectiveID);
                    break;
                }
            }
        }
        
        public void OnMMEvent(MMInventoryEvent inventoryEvent)
        {
            if(inventoryEvent.InventoryEventType == MMInventoryEventType.Pick)
            {
                // The picked item's ItemID is looked up as a linked ID; items tied to no objective
                // are ignored.
                Objective currentObjective = GetObjectiveFromLinkedID(inventoryEvent.EventItem.ItemID);

                if (currentObjective == null)
                {
                    return;
                }
                
                // Each pick adds 1; picking three matching items advances progress by 3. The
                // text-update event carries the LinkedID, not the ObjectiveID.
                currentObjective.UpdateObjectiveProgress(1);
                MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.UpdateObjectiveText, currentObjective.LinkedID, false));
            }
        }
        
        public void OnMMEvent(CorgiEngineEvent corgieEngineEvent)
        {
            if (corgieEngineEvent.EventType == CorgiEngineEventTypes.StarGameFromMainMenu)
            {
                Initialize();
            }
        }

        public void Initialize()
        {
            // Lookups and current objectives start empty each time; with duplicate objective IDs,
            // the later objective in the list wins.
            _objectivesDictionary = new Dictionary<string, Objective>();
            _currentObjectivesID.Clear();

            foreach (Objective objective in _objectivesList)
            {
                _objectivesDictionary[objective.ObjectiveID] = objective;
                if (objective.HasLinkedID)
                {
                    _linkedIDsObjectivesDictionary[objective.LinkedID] = objective.ObjectiveID;
                }
            }

            _objectivesMarkerDictionary = new Dictionary<string, ObjectiveMarker>();
            foreach (ObjectiveMarker objectiveMarker in _objectivesMarkersList)   
            {
                // Every marker is hidden and every entry locked before indexing;
                // UpdateCompletedObjectives then re-unlocks the entries of objectives already
                // completed, such as those restored from a save.
                objectiveMarker.SetActiveMarker(false);
                _objectivesMarkerDictionary[objectiveMarker.MarkerID] = objectiveMarker;
            }

            _completedObjectivesEntriesDictionary = new Dictionary<string, CompletedObjectiveEntry>();
            foreach (CompletedObjectiveEntry completedObjectiveEntry in _completedObjectivesList)
            {
                completedObjectiveEntry.SetUnlocked(false);
                _completedObjectivesEntriesDictionary[completedObjectiveEntry.ObjectiveID] = completedObjectiveEntry;
            }
            
            UpdateCompletedObjectives();
        }

        /// <summary>
        /// Returns null for an ID not in the dictionary, so it only finds objectives after
        /// Initialize has run.
        /// </summary>
        public Objective GetObjective(string objectiveID)
        {
            if(!_objectivesDictionary.ContainsKey(objectiveID))
            {
                Debug.Log("ERROR HERE");
            }
            if (!_objectivesDictionary.ContainsKey(objectiveID))
            {
                return null;
            }
            return _objectivesDictionary[objectiveID];
        }
        
        public Objective GetObjectiveFromLinkedID(string linkedID)
        {
            if (_linkedIDsObjectivesDictionary.ContainsKey(linkedID))
            {
                // Resolves in two steps, linked ID to objective ID to objective.
                return _objectivesDictionary[_linkedIDsObjectivesDictionary[linkedID]];
            }
            return null;
        }

        public void InitializeLoadedObjectives(List<Objective> objectivesList)
        {
            _objectivesList = objectivesList;
            Initialize();
        }

        public void SetCurrentObjective(string objectiveID, bool removePreviousObjectives)
        {
            if (removePreviousObjectives)
            {
                // Hides the marker of each current objective before the list is cleared, so no
                // marker stays lit for an objective that is no longer current.
                foreach (string objective in _currentObjectivesID)
                {
                    _objectivesMarkerDictionary[_objectivesDictionary[objective].ObjectiveMarker].SetActiveMarker(false);
                }
                _currentObjectivesID.Clear();
            }

            // Adding an ID already current is a no-op: no second text event and no marker change.
            if (_currentObjectivesID.Contains(objectiveID))
            {
                return;
            }
            
            _currentObjectivesID.Add(objectiveID);
            // removePreviousObjectives is passed on so listeners of the text event can replace the
            // shown text instead of appending.
            SetObjectiveTextToIngame(objectiveID, removePreviousObjectives);
            // The objective's ObjectiveMarker must be a key in the marker dictionary, or the
            // indexer throws.
            _objectivesMarkerDictionary[_objectivesDictionary[objectiveID].ObjectiveMarker].SetActiveMarker(true);
        }

        public void UpdateCompletedObjectives()
        {
            foreach (Objective objective in _objectivesList)
            {
                if (objective.IsCompleted)
                {
                    if (_completedObjectivesEntriesDictionary.ContainsKey(objective.ObjectiveID))
                    {
                        _completedObjectivesEntriesDictionary[objective.ObjectiveID].SetUnlocked(true);
                    }
                }
            }
        }
        
        public void ResetObjectives()
        {
            // Only resets data and visuals; the lookup dictionaries are not rebuilt, so Initialize
            // must run again before events are handled.
            _currentObjectivesID.Clear();
            _currentObjectivesID = new List<string>();
            objectivesDatabase.ResetAll();
            _objectivesList = objectivesDatabase.ObjectivesList;
            
            foreach (ObjectiveMarker objectiveMarker in _objectivesMarkersList)
            {
                objectiveMarker.SetActiveMarker(false);
            }
            
            foreach (CompletedObjectiveEntry completedObjectiveEntry in _completedObjectivesList)
            {
                completedObjectiveEntry.SetUnlocked(false);
            }
            
            // Tells listeners to clear all objective texts; the empty ID is unused for this event
            // type.
            MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.ClearAllObjetives, "", false));
        }
        
        private void CompletedObjective(string objectiveID)
        {
            // Unlike UpdateCompletedObjectives, this does not check keys: the ID must exist in the
            // objective, marker and completed-entry dictionaries. Removing from the current list
            // does nothing if the objective was not current.
            _objectivesDictionary[objectiveID].UpdateObjectiveCompleted();
            _currentObjectivesID.Remove(objectiveID);
            _objectivesMarkerDictionary[_objectivesDictionary[objectiveID].ObjectiveMarker].SetActiveMarker(false);
            _completedObjectivesEntriesDictionary[objectiveID].SetUnlocked(true);
        }
        
        private void SetObjectiveTextToIngame(string objectiveID, bool removePrevious)
        {
            MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.SetIngameObjectiveText, objectiveID, removePrevious));
        }

        private void ShowObjectiveMessage(string objectiveID)
        {
            // The objective's ObjectiveText is treated as a localization key and translated before
            // the HUD shows it.
            PersistentSingleton<HUDController>.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.ObjectiveMessage, Assets.SimpleLocalization.LocalizationManager.Localize(GetObjective(objectiveID).ObjectiveText), "");
        }
    }
}
