/*
 * Builds and maintains the journal: entries keyed by content ID, category containers, expandable
 * category items, and per-category sets of entries not yet seen. On every LevelReady engine event,
 * Initialize rebuilds locked, unlocked and new states from UnlockablesManager. Unlockable events
 * then update single entries as they unlock, are marked seen or are locked. Entries call back into
 * PopulateContent or PopulateDefaultLockedContent when selected, and content text comes from a
 * linear search of the journal database. The tab news icon shows while any category still holds an
 * unseen entry.
 */
using UnityEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using Assets.SimpleLocalization;
using MoreMountains.CorgiEngine;

public class JournalController : MonoBehaviour, MMEventListener<UnlockablesEvent>, MMEventListener<CorgiEngineEvent>
{
    [Header("Journal database")]
    [SerializeField]
    private JournalUnlockablesDataBase _journalUnlockablesDB;

    [Space]
    [Header("Journal categories")]
    [SerializeField]
    private List<CategoriesContainer> _categoriesList;

    [Space]
    [SerializeField]
    private JournalEntry _JournalEntryPrefab;

    [SerializeField]
    private JournalContentController _journalContent;

    [SerializeField]
    private GameObject _journalTabNewsIcon;

    [SerializeField]
    private List<JournalEntry> _journalEntriesList;

    /// <summary>
    /// Keyed by each entry's ContentID, which unlockable events and UnlockablesManager queries use
    /// as the same ID.
    /// </summary>
    private Dictionary<string, JournalEntry> _journalEntriesDictionary;
    private Dictionary<JournalCategories, RectTransform> _categoriesContainersDictionary;
    private Dictionary<JournalCategories, ExpandableListItem> _expandableCategoriesItemDictionary;
    /// <summary>
    /// Per category, the entries unlocked but not yet viewed. An empty inner dictionary means the
    /// category's new marker can be cleared.
    /// </summary>
    private Dictionary<JournalCategories, Dictionary<string, JournalEntry>> _newlyUnlockedEntriesDictionary;

    // Start is called before the first frame update
    void Start()
    {
        // The dictionaries are created here, so Initialize and the event handlers only work once
        // Start has run.
        _journalEntriesDictionary = new Dictionary<string, JournalEntry>();
        _categoriesContainersDictionary = new Dictionary<JournalCategories, RectTransform>();
        _expandableCategoriesItemDictionary = new Dictionary<JournalCategories, ExpandableListItem>();
        _newlyUnlockedEntriesDictionary = new Dictionary<JournalCategories, Dictionary<string, JournalEntry>>();

        EncylopediaCategoriesInitialization();
        JournalEntriesInitialization();
    }

    /// <summary>
    /// sets all entries and categories to their appropriate state based on the unlockables
    /// </summary>
    private void Initialize()
    {
        // Collects the categories that own at least one unlocked entry. Only those categories'
        // items are shown at the end.
        var validCategories = new HashSet<JournalCategories>();

        // New-unlock state is rebuilt from scratch: the sets are emptied and category markers
        // cleared before the entries are scanned again.
        foreach (JournalCategories category in _newlyUnlockedEntriesDictionary.Keys)
        {
            _newlyUnlockedEntriesDictionary[category].Clear();
        }

        foreach (var item in _expandableCategoriesItemDictionary.Values)
        {
            item.SetNewUnlock(false);
        }

        // Example: A1 and A2 unlocked in category A with A2 new, and B1 locked. Category A is
        // shown with its new marker and holds A2, B has no unlocked entries, and the tab icon
        // turns on. Each unlocked entry's category must be registered from _categoriesList, or the
        // indexers throw.
        foreach (var entry in _journalEntriesDictionary)
        {
            JournalUnlockableContent content = FindContentByID(entry.Value.ContentID);

            if (UnlockablesManager.CheckUnlocked(entry.Key))
            {
                entry.Value.SetUnlocked(true);
                validCategories.Add(content.Category);

                if (UnlockablesManager.CheckNewlyUnlocked(entry.Key))
                {
                    entry.Value.SetNewUnlock(true);
                    _expandableCategoriesItemDictionary[content.Category].SetNewUnlock(true);
                    _newlyUnlockedEntriesDictionary[content.Category].Add(entry.Key, entry.Value);
                }
            }
            else
            {
                entry.Value.SetUnlocked(false);
                entry.Value.SetNewUnlock(false);
            }
        }

        CheckNewsIconVisibilidy();

        // Every category item is hidden first, then only the valid ones are shown, so a category
        // with no unlocked entry stays hidden.
        foreach (var item in _expandableCategoriesItemDictionary.Values)
        {
            item.SetUnlocked(false);
        }

        foreach (var category in validCategories)
        {
            _expandableCategoriesItemDictionary[category].SetUnlocked(true);
        }
    }

    // Start listening for events
    private void OnEnable()
    {
        this.MMEventStartListening<UnlockablesEvent>();
        this.MMEventStartListening<CorgiEngineEvent>();
    }

    // Stop listening for events
    private void OnDisable()
    {
        this.MMEventStopListening<UnlockablesEvent>();
        this.MMEventStopListening<CorgiEngineEvent>();
    }

    /// <summary>
    /// Initializes the category containers and the totals for each category type.
    /// </summary>
    private void EncylopediaCategoriesInitialization()
    {
        // When a category appears more than once in the list, its first container and item are
        // kept and later ones are ignored.
        for (int i = 0; i < _categoriesList.Count; i++)
        {
            if (!_categoriesContainersDictionary.ContainsKey(_categoriesList[i].Category))
            {
                _categoriesContainersDictionary.Add(_categoriesList[i].Category, _categoriesList[i].Container);
            }

            if (!_newlyUnlockedEntriesDictionary.ContainsKey(_categoriesList[i].Category))
            {
                _newlyUnlockedEntriesDictionary.Add(_categoriesList[i].Category, new Dictionary<string, JournalEntry>());
            }

            if (!_expandableCategoriesItemDictionary.ContainsKey(_categoriesList[i].Category))
            {
                _expandableCategoriesItemDictionary.Add(_categoriesList[i].Category, _categoriesList[i].Item);
            }
        }
    }

    /// <summary>
    /// Initializes all the generic entries from their respective list dictionaries
    /// </summary>
    private void JournalEntriesInitialization()
    {
        // ContentID values must be unique across the list, since Dictionary.Add throws on a
        // duplicate key.
        for (int i = 0; i < _journalEntriesList.Count; i++)
        {
            _journalEntriesList[i].Initialize(this);
            _journalEntriesDictionary.Add(_journalEntriesList[i].ContentID, _journalEntriesList[i]);
        }
    }

    /// <summary>
    /// The icon is on if any category has at least one unseen entry, and off when all are empty,
    /// including when no categories exist.
    /// </summary>
    private void CheckNewsIconVisibilidy()
    {
        bool newsIconVisible = false;

        foreach (JournalCategories category in _newlyUnlockedEntriesDictionary.Keys)
        {
            if (_newlyUnlockedEntriesDictionary[category].Count != 0)
            {
                newsIconVisible = true;
            }
        }

        if (newsIconVisible)
        {
            _journalTabNewsIcon.SetActive(true);
        }
        else
        {
            _journalTabNewsIcon.SetActive(false);
        }
    }

    public void OnMMEvent(UnlockablesEvent unlockableEvent)
    {
        // Events for IDs with no journal entry are ignored, so other unlockable kinds pass through
        // harmlessly.
        if (!_journalEntriesDictionary.ContainsKey(unlockableEvent.UnlockableID))
        {
            return;
        }

        JournalUnlockableContent journalUnlockableContent = FindContentByID(_journalEntriesDictionary[unlockableEvent.UnlockableID].ContentID);

        // An unlock shows the entry and its category as new, saves the new flag in
        // UnlockablesManager, turns on the tab icon and posts a HUD message with the localized
        // entry name.
        if (unlockableEvent.Type == UnlockableEventType.Unlocked)
        {
            if (_journalEntriesDictionary.ContainsKey(unlockableEvent.UnlockableID))
            {
                _journalEntriesDictionary[unlockableEvent.UnlockableID].SetUnlocked(true);
                _journalEntriesDictionary[unlockableEvent.UnlockableID].SetNewUnlock(true);
                UnlockablesManager.MarkUnlockableAsNewUnlocked(unlockableEvent.UnlockableID, true);

                _expandableCategoriesItemDictionary[journalUnlockableContent.Category].SetUnlocked(true);
                _expandableCategoriesItemDictionary[journalUnlockableContent.Category].SetNewUnlock(true);
                _journalTabNewsIcon.SetActive(true);

                _newlyUnlockedEntriesDictionary[journalUnlockableContent.Category].Add(unlockableEvent.UnlockableID, _journalEntriesDictionary[unlockableEvent.UnlockableID]);

                PersistentSingleton<HUDController>.Instance.HUDMessagesController
                                                  .ShowMessage(HUDMessagesTypes.UnlockedUnlockable, LocalizationManager.Localize("GAMETEXT.JournalUnlocked") + " " + LocalizationManager.Localize(FindContentByID(unlockableEvent.UnlockableID).EntryNameLocalizationKey), "");
            }
        }

        // Seeing an entry clears its saved and shown new flag and removes it from its category
        // set. The category marker clears only when that set becomes empty, and the tab icon is
        // then re-evaluated.
        if (unlockableEvent.Type == UnlockableEventType.MarkAsSeen)
        {
            if (_journalEntriesDictionary.ContainsKey(unlockableEvent.UnlockableID))
            {
                if (_newlyUnlockedEntriesDictionary[journalUnlockableContent.Category].ContainsKey(unlockableEvent.UnlockableID))
                {
                    UnlockablesManager.MarkUnlockableAsNewUnlocked(unlockableEvent.UnlockableID, false);
                    _journalEntriesDictionary[unlockableEvent.UnlockableID].SetNewUnlock(false);
                    _newlyUnlockedEntriesDictionary[journalUnlockableContent.Category].Remove(unlockableEvent.UnlockableID);

                    if (_newlyUnlockedEntriesDictionary[journalUnlockableContent.Category].Count == 0)
                    {
                        _expandableCategoriesItemDictionary[journalUnlockableContent.Category].SetNewUnlock(false);
                    }
                }

                CheckNewsIconVisibilidy();
            }
        }

        // Locking hides the entry's whole GameObject rather than switching it to its locked
        // graphic as Initialize does.
        if (unlockableEvent.Type == UnlockableEventType.Locked)
        {
            if (_journalEntriesDictionary.ContainsKey(unlockableEvent.UnlockableID))
            {
                _journalEntriesDictionary[unlockableEvent.UnlockableID].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// LevelReady is the only engine event handled; it resyncs the whole journal with saved unlock
    /// state.
    /// </summary>
    public void OnMMEvent(CorgiEngineEvent corgieEngineEvent)
    {
        if (corgieEngineEvent.EventType == CorgiEngineEventTypes.LevelReady)
        {
            Initialize();
        }
    }

    public void PopulateDefaultLockedContent()
    { 
        _journalContent.PopulateDefaultLocked();
    }

    /// <summary>
    /// This is the most important function and is directly access from the UI buttons when interacting with the journal entries
    /// </summary>
    /// <param name="ID">The ID of the content</param>
    public void PopulateContent(string ID)
    {
        JournalUnlockableContent journalUnlockableContent = FindContentByID(ID);

        _journalContent.Populate(journalUnlockableContent.TextContentLocalizationKey);
    }

    /// <summary>
    /// Linear search that returns the first match. If no content matches, it logs an error and
    /// returns null.
    /// </summary>
    public JournalUnlockableContent FindContentByID(string ID)
    {
        for (int i = 0; i < _journalUnlockablesDB.JournalUnlockableContentList.Count; i++)
        {
            if (_journalUnlockablesDB.JournalUnlockableContentList[i].ID == ID)
            {
                return _journalUnlockablesDB.JournalUnlockableContentList[i];
            }
        }
        Debug.LogError("The ID " + ID + " couldn't be found in the journal unlockables data base!");
        return null;
    }

    // Holds a container and signifier for the type and UI of that category
    [System.Serializable]
    public struct CategoriesContainer
    {
        /// <summary>
        /// One inspector row that ties a category to its layout container and the expandable item
        /// that shows its state.
        /// </summary>
        public RectTransform Container;

        public JournalCategories Category;

        public ExpandableListItem Item;
    }
}
