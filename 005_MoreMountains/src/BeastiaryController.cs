/*
 * Keeps the bestiary list's entries, category headers and tab news icon in step with
 * UnlockablesManager's unlock state. Start builds lookups from the inspector lists. Each
 * LevelReady engine event runs a full resync from saved state, and UnlockablesEvents update single
 * entries as they unlock, are seen or lock. An entry's ContentID is also its unlockable ID.
 * Per-category sets of newly unlocked entries drive the category "new" markers and the news icon.
 * The same lookups answer the area-completion checks.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class BeastiaryController : Singleton<BeastiaryController>, MMEventListener<UnlockablesEvent>, MMEventListener<CorgiEngineEvent>
{
    /// <summary>
    /// Inspector row tying a category to its list container and expandable header.
    /// BeastiaryCategoriesInitialization spreads these rows into three lookups.
    /// </summary>
    [System.Serializable]
    public struct CategoriesContainer
    {
        public RectTransform Container;
        public BeastiaryCategories Category;
        public ExpandableListItem Item;
    }

    [Header("Beastiary database")]
    [SerializeField] private BeastiaryUnlockablesDataBase _beastiaryUnlockablesDB;

    [Space]
    [Header("Beastiary categories")]
    [SerializeField] private List<CategoriesContainer> _categoriesList;

    [Space]
    [SerializeField] private BeastiaryEntry _beastiaryEntryPrefab;

    [SerializeField] private BeastiaryContentController _beastiaryContent;

    [SerializeField] private GameObject _bestiaryTabNewsIcon;

    /// <summary>
    /// Entries already placed in the scene. Each ContentID must be unique, because Dictionary.Add
    /// throws on a repeated key.
    /// </summary>
    [SerializeField] private List<BeastiaryEntry> _beastiaryEntriesList;

    private Dictionary<string, BeastiaryEntry> _beastiaryEntriesDictionary;
    private Dictionary<BeastiaryCategories, RectTransform> _categoriesContainersDictionary;
    private Dictionary<BeastiaryCategories, ExpandableListItem> _expandableCategoriesItemDictionary;
    /// <summary>
    /// Per category, the entries currently flagged as newly unlocked. A non-empty inner dictionary
    /// keeps that category's new marker and the tab news icon on.
    /// </summary>
    private Dictionary<BeastiaryCategories, Dictionary<string, BeastiaryEntry>> _newlyUnlockedEntriesDictionary;

    /// <summary>
    /// Builds the lookups once. Initialize and both event handlers index them, so they must exist
    /// before any LevelReady or unlockable event is handled.
    /// </summary>
    private void Start()
    {
        _beastiaryEntriesDictionary = new Dictionary<string, BeastiaryEntry>();
        _categoriesContainersDictionary = new Dictionary<BeastiaryCategories, RectTransform>();
        _expandableCategoriesItemDictionary = new Dictionary<BeastiaryCategories, ExpandableListItem>();
        _newlyUnlockedEntriesDictionary = new Dictionary<BeastiaryCategories, Dictionary<string, BeastiaryEntry>>();

        BeastiaryCategoriesInitialization();
        BeastiaryEntriesInitialization();
    }

    /// <summary>
    /// Rebuilds all flags from UnlockablesManager. It clears the new-unlock sets and category new
    /// markers. For each entry it then sets the unlocked and new flags and records the entry's
    /// category. It then refreshes the icon and unlocks only the recorded categories. Example: a
    /// single unlocked, not-new entry leaves its category unlocked with no new marker, and the icon
    /// hidden.
    /// </summary>
    private void Initialize()
    {
        var a_UnlockedCategories = new HashSet<BeastiaryCategories>();

        foreach (var cat in _newlyUnlockedEntriesDictionary.Keys)
        {
            _newlyUnlockedEntriesDictionary[cat].Clear();
        }

        foreach (var categoryDictionary in _newlyUnlockedEntriesDictionary.Values)
        {
            categoryDictionary.Clear();
        }

        foreach (var category in _expandableCategoriesItemDictionary.Values)
        {
            category.SetNewUnlock(false);
        }

        foreach (var item in _beastiaryEntriesDictionary)
        {
            if (UnlockablesManager.CheckUnlocked(item.Key))
            {
                var content = FindContentByID(item.Value.ContentID);
                item.Value.SetUnlocked(true);
                a_UnlockedCategories.Add(content.Category);

                if (UnlockablesManager.CheckNewlyUnlocked(item.Key))
                {
                    item.Value.SetNewUnlock(true);
                    _expandableCategoriesItemDictionary[content.Category].SetNewUnlock(true);
                    _newlyUnlockedEntriesDictionary[content.Category].Add(item.Key, item.Value);
                }
            }
            else
            {
                item.Value.SetUnlocked(false);
                item.Value.SetNewUnlock(false);
            }
        }

        CheckNewsIconVisibilidy();

        // Every category is reset to locked first and re-unlocked from the collected set, so a
        // category whose entries are all locked ends up locked.
        foreach (var category in _expandableCategoriesItemDictionary.Values)
        {
            category.SetUnlocked(false);
        }

        foreach (var category in a_UnlockedCategories)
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
    /// When several rows name the same category, only the first row's container and item are kept.
    /// </summary>
    private void BeastiaryCategoriesInitialization()
    {
        for (int i = 0; i < _categoriesList.Count; i++)
        {
            if (!_categoriesContainersDictionary.ContainsKey(_categoriesList[i].Category))
            {
                _categoriesContainersDictionary.Add(_categoriesList[i].Category, _categoriesList[i].Container);
            }

            if (!_newlyUnlockedEntriesDictionary.ContainsKey(_categoriesList[i].Category))
            {
                _newlyUnlockedEntriesDictionary.Add(_categoriesList[i].Category, new Dictionary<string, BeastiaryEntry>());
            }

            if (!_expandableCategoriesItemDictionary.ContainsKey(_categoriesList[i].Category))
            {
                _expandableCategoriesItemDictionary.Add(_categoriesList[i].Category, _categoriesList[i].Item);
            }
        }
    }

    private void BeastiaryEntriesInitialization()
    {
        for (int i = 0; i < _beastiaryEntriesList.Count; i++)
        {
            // Each entry gets a reference back to this controller before being registered under
            // its ContentID.
            _beastiaryEntriesList[i].Initialize(this);
            _beastiaryEntriesDictionary.Add(_beastiaryEntriesList[i].ContentID, _beastiaryEntriesList[i]);
        }
    }

    /// <summary>
    /// Shows the tab icon if any category still holds a newly unlocked entry. With no categories
    /// configured, the icon is hidden.
    /// </summary>
    private void CheckNewsIconVisibilidy()
    {
        var a_IconVisible = false;

        foreach (var category in _newlyUnlockedEntriesDictionary.Keys)
        {
            if (_newlyUnlockedEntriesDictionary[category].Count != 0)
            {
                a_IconVisible = true;
            }
        }

        if (a_IconVisible)
        {
            _bestiaryTabNewsIcon.SetActive(true);
        }
        else
        {
            _bestiaryTabNewsIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Events for IDs that are not bestiary entries are ignored. The content comes from the
    /// database by ContentID.
    /// </summary>
    public void OnMMEvent(UnlockablesEvent unlockableEvent)
    {
        if (!_beastiaryEntriesDictionary.ContainsKey(unlockableEvent.UnlockableID))
        {
            return;
        }

        var content = FindContentByID(_beastiaryEntriesDictionary[unlockableEvent.UnlockableID].ContentID);

        if (unlockableEvent.Type == UnlockableEventType.Unlocked && _beastiaryEntriesDictionary.ContainsKey(unlockableEvent.UnlockableID))
        {
            _beastiaryEntriesDictionary[unlockableEvent.UnlockableID].SetUnlocked(true);
            _beastiaryEntriesDictionary[unlockableEvent.UnlockableID].SetNewUnlock(true);

            // The new flag is also stored in UnlockablesManager, so the next Initialize restores
            // it through CheckNewlyUnlocked.
            UnlockablesManager.MarkUnlockableAsNewUnlocked(unlockableEvent.UnlockableID, true);

            _expandableCategoriesItemDictionary[content.Category].SetUnlocked(true);
            _expandableCategoriesItemDictionary[content.Category].SetNewUnlock(true);
            _bestiaryTabNewsIcon.SetActive(true);
            _newlyUnlockedEntriesDictionary[content.Category].Add(unlockableEvent.UnlockableID, _beastiaryEntriesDictionary[unlockableEvent.UnlockableID]);

            // The message is the localized unlocked prefix, a space, then the entry's localized
            // name.
            PersistentSingleton<HUDController>.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.UnlockedUnlockable, (LocalizationManager.Localize("GAMETEXT.BestiaryUnlocked") + " " + LocalizationManager.Localize(FindContentByID(unlockableEvent.UnlockableID).EntryNameLocalizationKey)));

            // All three area achievement checks run after each unlock, since the new entry may
            // complete any of them.
            PersistentSingleton<GameManager>.Instance.CheckForestCompleteAchievement();
            PersistentSingleton<GameManager>.Instance.CheckDesertCompleteAchievement();
            PersistentSingleton<GameManager>.Instance.CheckIceCompleteAchievement();
        }

        if (unlockableEvent.Type == UnlockableEventType.MarkAsSeen && _beastiaryEntriesDictionary.ContainsKey(unlockableEvent.UnlockableID))
        {
            // Only entries still flagged new are cleared. The category marker turns off when its
            // last new entry is seen, and the icon is rechecked either way.
            if (_newlyUnlockedEntriesDictionary[content.Category].ContainsKey(unlockableEvent.UnlockableID))
            {
                UnlockablesManager.MarkUnlockableAsNewUnlocked(unlockableEvent.UnlockableID, false);
                _beastiaryEntriesDictionary[unlockableEvent.UnlockableID].SetNewUnlock(false);

                _newlyUnlockedEntriesDictionary[content.Category].Remove(unlockableEvent.UnlockableID);

                if (_newlyUnlockedEntriesDictionary[content.Category].Count == 0)
                {
                    _expandableCategoriesItemDictionary[content.Category].SetNewUnlock(false);
                }
            }

            CheckNewsIconVisibilidy();
        }

        if (unlockableEvent.Type == UnlockableEventType.Locked && _beastiaryEntriesDictionary.ContainsKey(unlockableEvent.UnlockableID))
        {
            // A Locked event only hides the entry's GameObject; its flags and sets are left
            // unchanged.
            _beastiaryEntriesDictionary[unlockableEvent.UnlockableID].gameObject.SetActive(false);
        }
    }

    public void OnMMEvent(CorgiEngineEvent corgieEngineEvent)
    {
        // Only LevelReady triggers a full resync; other engine events are ignored.
        if (corgieEngineEvent.EventType == CorgiEngineEventTypes.LevelReady)
        {
            Initialize();
        }
    }

    public void PopulateDefaultLockedContent()
    {
        _beastiaryContent.PopulateDefaultLocked();
    }

    /// <summary>
    /// Looks up the entry in the database and forwards its sprite, text key, animator controller
    /// and parameter to the content panel.
    /// </summary>
    public void PopulateContent(string ID)
    {
        var unlockedContent = FindContentByID(ID);
        _beastiaryContent.Populate(unlockedContent.Sprite, unlockedContent.TextContentLocalizationKey, unlockedContent.Controller, unlockedContent.AnimatorParameter);
    }

    /// <summary>
    /// Linear search returning the first database content whose ID matches. If none matches, it
    /// logs an error and returns null.
    /// </summary>
    public BeastiaryUnlockableContent FindContentByID(string ID)
    {
        for (int i = 0; i < _beastiaryUnlockablesDB.BeastiaryUnlockableContentList.Count; i++)
        {
            if (_beastiaryUnlockablesDB.BeastiaryUnlockableContentList[i].ID == ID)
            {
                return _beastiaryUnlockablesDB.BeastiaryUnlockableContentList[i];
            }
        }

        Debug.LogError("The ID " + ID + " couldn't be found in the bestiary unlockables data base!");
        return null;
    }

    /// <summary>
    /// True only when all twelve listed IDs pass IsCollectibleUnlocked. It returns false at the
    /// first one that does not.
    /// </summary>
    public bool CheckForestCompleted()
    {
        if (!IsCollectibleUnlocked("GreenWorm"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("SpikedWorm"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("RollingWorm"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("Snake"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("SnakeTwins"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("SpiderSmall"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("BatSmall"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("MudGuy"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("BombardierFly"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("MeatFly"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("BullFrog"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("GiantWorm"))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True only when all twelve listed IDs are unlocked. It stops at the first locked or
    /// unregistered one.
    /// </summary>
    public bool CheckDesertCompleted()
    {
        if (!IsCollectibleUnlocked("Hornet"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("PanzerPunkBeetle"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("Crawler"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("AlphaCrawler"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("Wasp"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("DesertFrog"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("Crab"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("ShellCrab"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("CrusherCrab"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("PanzerRamBeetle"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("SandWorm"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("DesertDragon"))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True only when all nine listed IDs are unlocked. It stops at the first locked or
    /// unregistered one.
    /// </summary>
    public bool CheckIceCompleted()
    {
        if (!IsCollectibleUnlocked("IceMasonBeetle"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("IceHorn"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("ShrapnelBeetle"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("IceFrog"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("HermitCrabQueen"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("HermitCrabWorker"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("SnowballBeetle"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("Raven"))
        {
            return false;
        }

        if (!IsCollectibleUnlocked("IceRavenKing"))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The ID must be a registered bestiary entry and also unlocked in UnlockablesManager. An
    /// unknown ID yields false without querying the manager, because &amp;&amp; short-circuits.
    /// </summary>
    public bool IsCollectibleUnlocked(string ID)
    {
        bool a_unlocked = _beastiaryEntriesDictionary.ContainsKey(ID) && UnlockablesManager.CheckUnlocked(ID);

        return a_unlocked;
    }
}
