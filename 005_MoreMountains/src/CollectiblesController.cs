/*
 * Tracks the unlocked and newly unlocked state of every collectible entry, grouped by category,
 * and mirrors it on entry graphics, category headers and a tab-level news icon. Start builds
 * lookup dictionaries from the inspector lists. Each LevelReady engine event then rebuilds all
 * state from UnlockablesManager, and UnlockablesEvents update it incrementally afterwards. When
 * selected, entries call back into PopulateContent and PopulateDefaultLockedContent, and they send
 * MarkAsSeen events that this class consumes to clear the new markers. Unlocking also shows a HUD
 * message and checks two achievement sets.
 */
using System.Collections.Generic;
using UnityEngine;
using Doozy.Engine.Extensions;
using MoreMountains.Tools;
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.CorgiEngine;
using Assets.SimpleLocalization;

public class CollectiblesController : Singleton<CollectiblesController>, MMEventListener<UnlockablesEvent>, MMEventListener<CorgiEngineEvent>
{
    /// <summary>
    /// Inspector pairing of a category with the container its entries sit under and the header item
    /// that shows the category's locked and new state.
    /// </summary>
    [System.Serializable]
    public struct CategoriesContainer
    {
        public RectTransform Container;
        public CollectiblesCategories Category;
        public ExpandableListItem Item;

    }

    [Header("Collectibles database")]
    [SerializeField] private CollectiblesUnlockablesDataBase _collectiblesUnlockablesDB;

    [Space]
    [Header("Collectibles categories")]
    [SerializeField] private List<CategoriesContainer> _categoriesList;


    [Space]
    [SerializeField] private CollectiblesEntry _collectiblesEntryPrefab;
    [SerializeField] private CollectiblesContentController _collectiblesContent;
    [SerializeField] private GameObject _collectiblesTabNewsIcon;


    [SerializeField] private List<CollectiblesEntry> _collectiblesEntriesList; //Since we are reusing the same prefab for all categories using a collection that holds all entries is enough. There is no need of using different collections for each category.


    /// <summary>
    /// Keyed by ContentID. A duplicate ContentID in the entries list makes Dictionary.Add throw
    /// during Start.
    /// </summary>
    private Dictionary<string,CollectiblesEntry> _collectiblesEntriesDictionary;
    private Dictionary<CollectiblesCategories, RectTransform> _categoriesContainersDictionary;
    private Dictionary<CollectiblesCategories, ExpandableListItem> _expandableCategoriesItemDictionary; //This is the "name" of the category, it is the one that expands or collapses the whole category.
    private Dictionary<CollectiblesCategories, Dictionary<string, CollectiblesEntry>> _newlyUnlockedEntriesDictionary; //A dictionary inside a dictionary. It keeps track of wich category has newly unlocked items. Just the items.

    /// <summary>
    /// Categories are registered before entries. The handlers subscribed in OnEnable read these
    /// dictionaries, so they depend on Start having run first.
    /// </summary>
    void Start()
    {
        _collectiblesEntriesDictionary = new Dictionary<string, CollectiblesEntry>();
        _categoriesContainersDictionary = new Dictionary<CollectiblesCategories, RectTransform>();
        _expandableCategoriesItemDictionary = new Dictionary<CollectiblesCategories, ExpandableListItem>();
        _newlyUnlockedEntriesDictionary = new Dictionary<CollectiblesCategories, Dictionary<string, CollectiblesEntry>>();

        CollectiblesCategoriesInitialization();
        CollectiblesEntriesInitialization();
    }

    //This method is suppossed to execute after every category and entry has been initialized.
    private void Initialize()
    {
        // Rebuilds all state from scratch. The new-unlock sets and category markers are cleared
        // first so nothing from a previous level survives, then each entry is set from
        // UnlockablesManager. Example: a category whose entries are A (locked) and B (unlocked and
        // still new) ends with B in its new set, its header unlocked and marked new, and the tab
        // icon on.
        HashSet<CollectiblesCategories> categoriesFoundSet = new HashSet<CollectiblesCategories>();

        foreach (CollectiblesCategories category in _newlyUnlockedEntriesDictionary.Keys)
        {
            _newlyUnlockedEntriesDictionary[category].Clear();
        }

        foreach (ExpandableListItem item in _expandableCategoriesItemDictionary.Values)
        {
            item.SetNewUnlock(false);
        }

        foreach (KeyValuePair<string, CollectiblesEntry> entry in _collectiblesEntriesDictionary)
        {

            // Entry keys are ContentIDs, so the unlock state is looked up by the same ID the
            // database uses.
            if (UnlockablesManager.CheckUnlocked(entry.Key))
            {
                // The category comes from the database record for this ID, not from the entry
                // itself.
                CollectiblesUnlockableContent content = FindContentByID(entry.Value.ContentID);

                entry.Value.SetUnlocked(true);
                categoriesFoundSet.Add(content.Category);

                if (UnlockablesManager.CheckNewlyUnlocked(entry.Key))
                {
                    entry.Value.SetNewUnlock(true);
                    _expandableCategoriesItemDictionary[content.Category].SetNewUnlock(true);
                    _newlyUnlockedEntriesDictionary[content.Category].Add(entry.Key, entry.Value);
                }

            }
            else
            {
                // Locked entries always have their new marker cleared.
                entry.Value.SetUnlocked(false);
                entry.Value.SetNewUnlock(false);
            }
        }

        CheckNewsIconVisibilidy();

        // All headers are locked first and then unlocked only for categories that had at least one
        // unlocked entry, so a category with none stays locked.
        foreach(ExpandableListItem item in _expandableCategoriesItemDictionary.Values)
        {
            item.SetUnlocked(false);
        }

        foreach (CollectiblesCategories category in categoriesFoundSet)
        {
            _expandableCategoriesItemDictionary[category].SetUnlocked(true);
        }
    }
    private void OnEnable()
    {
        this.MMEventStartListening<UnlockablesEvent>();
        this.MMEventStartListening<CorgiEngineEvent>();
    }

    private void OnDisable()
    {
        this.MMEventStopListening<UnlockablesEvent>();
        this.MMEventStopListening<CorgiEngineEvent>();
    }

    /// <summary>
    /// Because of the ContainsKey guards, a category listed twice keeps its first container and
    /// header, and later duplicates are ignored.
    /// </summary>
    private void CollectiblesCategoriesInitialization()
    {
        for (int i = 0; i < _categoriesList.Count; i++)
        {
            if (!_categoriesContainersDictionary.ContainsKey(_categoriesList[i].Category))
            {
                _categoriesContainersDictionary.Add(_categoriesList[i].Category, _categoriesList[i].Container);
            }

            if (!_newlyUnlockedEntriesDictionary.ContainsKey(_categoriesList[i].Category))
            {
                _newlyUnlockedEntriesDictionary.Add(_categoriesList[i].Category, new Dictionary<string, CollectiblesEntry>());
            }

            if (!_expandableCategoriesItemDictionary.ContainsKey(_categoriesList[i].Category))
            {
                _expandableCategoriesItemDictionary.Add(_categoriesList[i].Category, _categoriesList[i].Item);
            }
        }
    }

    private void CollectiblesEntriesInitialization()
    {
            for (int ind = 0; ind < _collectiblesEntriesList.Count; ind++)
            {
                // Each entry gets a reference back to this controller before it is registered; its
                // selection handlers need that reference.
                _collectiblesEntriesList[ind].Initialize(this);              
                _collectiblesEntriesDictionary.Add(_collectiblesEntriesList[ind].ContentID, _collectiblesEntriesList[ind]);
            }
    }

    /// <summary>
    /// The tab icon is shown when any category's new-unlock set is non-empty and hidden otherwise.
    /// With no categories it is hidden.
    /// </summary>
    private void CheckNewsIconVisibilidy()
    {
        bool newly = false;
        foreach (CollectiblesCategories category in _newlyUnlockedEntriesDictionary.Keys)
        {
            if (_newlyUnlockedEntriesDictionary[category].Count != 0)
            {
                newly = true;
            }
        }

        if (newly)
        {
            _collectiblesTabNewsIcon.SetActive(true);
        }
        else
        {
            _collectiblesTabNewsIcon.SetActive(false);
        }
    }

    public void OnMMEvent(UnlockablesEvent unlockableEvent)
    {

        if (!_collectiblesEntriesDictionary.ContainsKey(unlockableEvent.UnlockableID))
        {
            return; //We skip any unlockable event that does not belong to this particular collectible entries.
        }
            

        // The category is resolved once up front and used by both branches below.
        CollectiblesUnlockableContent unlockableContent = FindContentByID(_collectiblesEntriesDictionary[unlockableEvent.UnlockableID].ContentID);

        // An unlock marks the entry and its category header as unlocked and new, persists the new
        // flag through UnlockablesManager, and turns the tab icon on directly without a recount.
        if (unlockableEvent.Type == UnlockableEventType.Unlocked && _collectiblesEntriesDictionary.ContainsKey(unlockableEvent.UnlockableID))
        {
            _collectiblesEntriesDictionary[unlockableEvent.UnlockableID].SetUnlocked(true);
            _collectiblesEntriesDictionary[unlockableEvent.UnlockableID].SetNewUnlock(true);
            UnlockablesManager.MarkUnlockableAsNewUnlocked(unlockableEvent.UnlockableID, true);
            _expandableCategoriesItemDictionary[unlockableContent.Category].SetUnlocked(true);
            _expandableCategoriesItemDictionary[unlockableContent.Category].SetNewUnlock(true);
            _collectiblesTabNewsIcon.SetActive(true);
            _newlyUnlockedEntriesDictionary[unlockableContent.Category].Add(unlockableEvent.UnlockableID, _collectiblesEntriesDictionary[unlockableEvent.UnlockableID]);
            // The HUD message joins the localized unlock prefix and the entry's localized name
            // with a single space.
            PersistentSingleton<HUDController>.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.UnlockedUnlockable, LocalizationManager.Localize("GAMETEXT.CollectibleUnlocked") + " " + LocalizationManager.Localize(FindContentByID(unlockableEvent.UnlockableID).EntryNameLocalizationKey), "");

            // Both set checks run on every collectible unlock and report progress 1 whenever their
            // whole set is unlocked at that moment.
            if (CheckAllJournalEntriesCollected())
            {
                AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.LOREMISTRESS, 1);
            }
            if (CheckArtifactsCollected())
            {
                AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.RELICS_OF_THE_ANCIENT_WORLD, 1);
            }
        }


        // Seen events only act on entries still in their category's new set. The header marker
        // clears once that set is empty, and the tab icon is recomputed either way.
        if (unlockableEvent.Type == UnlockableEventType.MarkAsSeen && _collectiblesEntriesDictionary.ContainsKey(unlockableEvent.UnlockableID))
        {
            if (_newlyUnlockedEntriesDictionary[unlockableContent.Category].ContainsKey(unlockableEvent.UnlockableID))
            {
                // Clearing the persisted flag means Initialize, which reads CheckNewlyUnlocked, no
                // longer marks this entry as new.
                UnlockablesManager.MarkUnlockableAsNewUnlocked(unlockableEvent.UnlockableID, false);
                _collectiblesEntriesDictionary[unlockableEvent.UnlockableID].SetNewUnlock(false);

                _newlyUnlockedEntriesDictionary[unlockableContent.Category].Remove(unlockableEvent.UnlockableID);

                if (_newlyUnlockedEntriesDictionary[unlockableContent.Category].Count == 0)
                {
                    _expandableCategoriesItemDictionary[unlockableContent.Category].SetNewUnlock(false);
                }
            }

            CheckNewsIconVisibilidy();
        }
    }

    public void OnMMEvent(CorgiEngineEvent corgieEngineEvent)
    {
        // Only LevelReady rebuilds state; all other engine events are ignored.
        if (corgieEngineEvent.EventType == CorgiEngineEventTypes.LevelReady)
        {
            Initialize();
        }
    }
    /// <summary>
    /// Called by an entry when a locked entry is selected.
    /// </summary>
    public void PopulateDefaultLockedContent()
    {
        _collectiblesContent.PopulateDefaultLocked();
    }
    /// <summary>
    /// Looks up the database record and hands its sprite, text key, animator controller and
    /// animator parameter to the detail panel.
    /// </summary>
    public void PopulateContent(string ID)
    {
        CollectiblesUnlockableContent content = FindContentByID(ID);
        _collectiblesContent.Populate(content.Sprite, content.TextContentLocalizationKey, content.Controller, content.AnimatorParameter);



    }
    /// <summary>
    /// Linear search over the database list that returns the first record whose ID matches. When
    /// none matches, it logs an error and returns null.
    /// </summary>
    public CollectiblesUnlockableContent FindContentByID(string ID)
    {
        for (int i = 0; i < _collectiblesUnlockablesDB.CollectiblesUnlockableContentList.Count; i++)
        {
            if (_collectiblesUnlockablesDB.CollectiblesUnlockableContentList[i].ID == ID)
            {
                return _collectiblesUnlockablesDB.CollectiblesUnlockableContentList[i];
            }              
        }

        Debug.LogError("The ID " + ID + " couldn't be found in the collectibles unlockables data base!");

        return null;
    }

    /// <summary>
    /// An ID counts as unlocked only if it is also a registered entry here, whatever
    /// UnlockablesManager reports for it.
    /// </summary>
    public bool IsCollectibleUnlocked(string ID)
    {
        if (_collectiblesEntriesDictionary.ContainsKey(ID))
        {
            return UnlockablesManager.CheckUnlocked(ID);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True only when all nine Artifact IDs are registered entries and unlocked. The check stops at
    /// the first one that is not.
    /// </summary>
    public bool CheckArtifactsCollected()
    {
        if (!IsCollectibleUnlocked("Artifact1"))
        {
            return false;
        }        
        if (!IsCollectibleUnlocked("Artifact2"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Artifact3"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Artifact4"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Artifact5"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Artifact6"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Artifact7"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Artifact8"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Artifact9"))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same pattern for the sixteen Creation IDs, which feed the journal achievement.
    /// </summary>
    public bool CheckAllJournalEntriesCollected()
    {
        if (!IsCollectibleUnlocked("Creation1"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation2"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation3"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation4"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation5"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation6"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation7"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation8"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation9"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation10"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation11"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation12"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation13"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation14"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation15"))
        {
            return false;
        }
        if (!IsCollectibleUnlocked("Creation16"))
        {
            return false;
        }
        return true;
    }
}
