/*
 * Singleton that owns the map menu. It indexes entries by content ID and island categories by
 * island, and keeps per-island sets of newly unlocked entries. It keeps the new badges on entries,
 * categories and the map tab in step with UnlockablesManager. Start builds the dictionaries from
 * serialized lists, and a LevelReady engine event then rebuilds unlocked and new state from the
 * manager. Unlocked and MarkAsSeen events update the same state incrementally; an unlock also
 * shows a HUD message and runs achievement checks. Entries call back to fill the content panel,
 * and MapView uses the island completion checks.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization;
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;


public class MapMenuController : Singleton<MapMenuController>, MMEventListener<UnlockablesEvent>, MMEventListener<CorgiEngineEvent>
	{
		#region Map categories
		[System.Serializable]
		public class MapIslandCategory
		{
			public MapIslandsEnum IslandCategory;
			public RectTransform Container;
			public ExpandableListItem Item;
		}
		#endregion
		#region Map entries
		
		[Header("Map pieces database")]
		[SerializeField]
		private MapUnlockablesDataBase _mapUnlockablesDB;
		[Space(10)]
		[Header("Islands categories")]
		[SerializeField]
		private List<MapIslandCategory> _mapIslandsCategoriesList;
		[Space(10)]
		[SerializeField]
		private GameObject _mapTabNewsIcon;
		[SerializeField]
		private MapContentController _mapContentController;
		[SerializeField]
		private List<MapEntry> _mapEntriesList;
		private Dictionary<MapIslandsEnum, RectTransform> _categoriesContainersDictionary;
		private Dictionary<string, MapEntry> _mapEntryDictionary;
		private Dictionary<MapIslandsEnum, GameObject> _mapIslandContainersDictionary;
		/// <summary>
		/// Per island, the entries still marked new, keyed by content ID. An island's category
		/// badge and the map tab icon depend on whether these sets are empty. Only islands in
		/// _mapIslandsCategoriesList get a set, and lookups index it directly, so every island used
		/// by map content must be listed there.
		/// </summary>
		private Dictionary<MapIslandsEnum, Dictionary<string, MapEntry>> _newlyUnlockedEntries;
		private Dictionary<MapIslandsEnum, ExpandableListItem> _expandableCategoriesItemDictionary;
		#endregion
		

		#region Unity Methods
		/// <summary>
		/// Order matters: the dictionaries must exist before categories and entries are added to
		/// them, and entries are initialized with this controller before any event arrives.
		/// </summary>
		private void Start()
		{
			InitializeDictionaries();
			MapCategoriesInitialization();
			MapEntriesInitialization();
		}
		/// <summary>
		/// Listening is tied to the enabled state, so unlockable and engine events raised while
		/// this object is disabled are not received.
		/// </summary>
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
		#endregion
		/// <summary>
		/// Rebuilds all badge state from scratch. It empties every island's new set and clears
		/// every category badge, then sets each entry from the manager's unlocked and newly
		/// unlocked flags. Last, it sets the category badge of each island with at least one
		/// unlocked entry.
		/// </summary>
		private void Initialize()
		{
			HashSet<MapIslandsEnum> islandsToOpen = new HashSet<MapIslandsEnum>();
			foreach (MapIslandsEnum island in _newlyUnlockedEntries.Keys)
			{
				_newlyUnlockedEntries[island].Clear();
			}

			foreach (ExpandableListItem item in _expandableCategoriesItemDictionary.Values)
			{
				 item.SetNewUnlock(false);
			}

			foreach (KeyValuePair<string, MapEntry> entryItem in _mapEntryDictionary)
			{
				MapUnlockableContent content = FindContentByID(entryItem.Value.ContentID);
				// Dictionary keys are the entries' ContentIDs, so the key goes straight to the
				// manager.
				if (UnlockablesManager.CheckUnlocked(entryItem.Key))
				{
					entryItem.Value.SetUnlocked(true);
					islandsToOpen.Add(content.Island);
				}
				else
				{
					entryItem.Value.SetUnlocked(false);
					entryItem.Value.SetNewUnlock(false);
				}
				// Runs after the unlocked branch, so a true result turns the badge back on even
				// when the else branch has just cleared it.
				if (UnlockablesManager.CheckNewlyUnlocked(entryItem.Key))
				{
					entryItem.Value.SetNewUnlock(true);
					// The sets were emptied above and dictionary keys are unique, so each ID is
					// added at most once per call.
					_newlyUnlockedEntries[content.Island].Add(entryItem.Key, entryItem.Value);
				}

			}

			foreach (MapIslandsEnum island in islandsToOpen)
			{
				// Only islands with an unlocked entry are revisited. For example, Forest with two
				// unlocked entries, one of them new, gets its badge on; an island with nothing
				// unlocked keeps the cleared badge.
				_expandableCategoriesItemDictionary[island].SetNewUnlock(_newlyUnlockedEntries[island].Count != 0);
			}

			CheckNewsIconVisibility();
		}

		private void InitializeDictionaries()
		{
			_newlyUnlockedEntries =new Dictionary<MapIslandsEnum, Dictionary<string, MapEntry>>();
			_mapEntryDictionary = new Dictionary<string, MapEntry>();
			_expandableCategoriesItemDictionary =new Dictionary<MapIslandsEnum, ExpandableListItem>();
			_categoriesContainersDictionary = new Dictionary<MapIslandsEnum, RectTransform>();
			_mapIslandContainersDictionary = new Dictionary<MapIslandsEnum, GameObject>();
		}

		private void MapCategoriesInitialization()
		{
			 
			for (int i = 0; i < _mapIslandsCategoriesList.Count; i++)
			{
				// The ContainsKey guards keep the first category listed for an island when the
				// list repeats an island.
				if (!_categoriesContainersDictionary.ContainsKey(_mapIslandsCategoriesList[i].IslandCategory))
				{
					_categoriesContainersDictionary.Add(_mapIslandsCategoriesList[i].IslandCategory, _mapIslandsCategoriesList[i].Container);
				}

				if (!_newlyUnlockedEntries.ContainsKey(_mapIslandsCategoriesList[i].IslandCategory))
				{
					_newlyUnlockedEntries.Add(_mapIslandsCategoriesList[i].IslandCategory, new Dictionary<string, MapEntry>());
				}

				if (!_expandableCategoriesItemDictionary.ContainsKey(_mapIslandsCategoriesList[i].IslandCategory))
				{
					_expandableCategoriesItemDictionary.Add(_mapIslandsCategoriesList[i].IslandCategory, _mapIslandsCategoriesList[i].Item);
				}
			}

		}

		private void MapEntriesInitialization()
		{
			for (int i = 0; i < _mapEntriesList.Count; i++)
			{
				_mapEntriesList[i].Initialize(this);
				// Add rejects a repeated key, so every entry in the list needs a distinct
				// ContentID.
				_mapEntryDictionary.Add(_mapEntriesList[i].ContentID, _mapEntriesList[i]);
			}
		}

 

		#region Alert icon
		/// <summary>
		/// Shows the tab icon when any island's new set is non-empty and hides it otherwise.
		/// </summary>
		private void CheckNewsIconVisibility()
		{
			bool bankVisibility = false;
			foreach (MapIslandsEnum island in _newlyUnlockedEntries.Keys)
			{
				if (_newlyUnlockedEntries[island].Count!=0)
				{
					bankVisibility = true;
				}
			}

			if (bankVisibility)
			{
				_mapTabNewsIcon.SetActive(true);
			}
			else
			{
				_mapTabNewsIcon.SetActive(false);
			}
		}
		#endregion

		public void OnMMEvent(UnlockablesEvent unlockableEvent)
		{
			// Events for IDs with no map entry are ignored, so other kinds of unlockables pass
			// through untouched.
			if (!_mapEntryDictionary.ContainsKey(unlockableEvent.UnlockableID))
			{
				return;
			}
			
			MapUnlockableContent content = FindContentByID(_mapEntryDictionary[unlockableEvent.UnlockableID].ContentID);
			if (unlockableEvent.Type == UnlockableEventType.Unlocked && _mapEntryDictionary.ContainsKey(unlockableEvent.UnlockableID))
			{
				_mapEntryDictionary[unlockableEvent.UnlockableID].SetUnlocked(true);
				_mapEntryDictionary[unlockableEvent.UnlockableID].SetNewUnlock(true);
				// Setting the manager flag means the next Initialize also reports this entry as
				// new.
				UnlockablesManager.MarkUnlockableAsNewUnlocked(unlockableEvent.UnlockableID, true);
				_mapTabNewsIcon.SetActive(true);
				_newlyUnlockedEntries[content.Island].Add(unlockableEvent.UnlockableID, _mapEntryDictionary[unlockableEvent.UnlockableID]);
				_expandableCategoriesItemDictionary[content.Island].SetUnlocked(true);
				_expandableCategoriesItemDictionary[content.Island].SetNewUnlock(true);

				// Show a message
				HUDController.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.UnlockedUnlockable, LocalizationManager.Localize("GAMETEXT.MapFragmentUnlocked")+" "+LocalizationManager.Localize(FindContentByID(unlockableEvent.UnlockableID).localizationKey) ,"");
				// Runs after the entry is marked unlocked, so the just-unlocked rune counts toward
				// the all-collected check; GameManager's island completion checks follow.
				if (CheckAllMapRunesCollected())
				{
					 AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.RUNIC_CARTOGRAPHY);
				}
				GameManager.Instance.CheckForestCompleteAchievement();
				GameManager.Instance.CheckDesertCompleteAchievement();
				GameManager.Instance.CheckIceCompleteAchievement();

			}
			if (unlockableEvent.Type == UnlockableEventType.MarkAsSeen && _mapEntryDictionary.ContainsKey(unlockableEvent.UnlockableID))
			{
				// Only entries still in the new set are cleared. An island's badge turns off when
				// its last new entry is seen: with two new, seeing one leaves one and the badge
				// stays, and seeing the second empties the set and turns it off.
				if (_newlyUnlockedEntries[content.Island].ContainsKey(unlockableEvent.UnlockableID))
				{
					UnlockablesManager.MarkUnlockableAsNewUnlocked(unlockableEvent.UnlockableID, false);

					_mapEntryDictionary[unlockableEvent.UnlockableID].SetNewUnlock(false);
					_newlyUnlockedEntries[content.Island].Remove(unlockableEvent.UnlockableID);
					if (_newlyUnlockedEntries[content.Island].Count==0)
					{
						_expandableCategoriesItemDictionary[content.Island].SetNewUnlock(false);
					}
				}

				// The tab icon is recomputed even when the ID wasn't in the new set.
				CheckNewsIconVisibility();
			}
		}
		
		public void OnMMEvent(CorgiEngineEvent corgieEngineEvent)
		{
			if (corgieEngineEvent.EventType == CorgiEngineEventTypes.LevelReady)
			{// Initialize UI
				Initialize();
			}
		}
		
	public void PopulateDefaultLockedContent()
	{
		_mapContentController.PopulateDefaultLocked();
	}
	public void PopulateContent(string ID)
	{
		MapUnlockableContent content = FindContentByID(ID);
		// Argument order matches Populate: body text key, location name key, then sprite.
		_mapContentController.Populate(content.TextContentLocalizationKey, content.localizationKey, content.Sprite);
	}
	/// <summary>
	/// Linear search of the database list where the first ID match wins. A missing ID logs an error
	/// and returns null, so callers that read the result need the ID to be present.
	/// </summary>
	public MapUnlockableContent FindContentByID(string ID)
	{
		for (int i = 0; i < _mapUnlockablesDB.MapUnlockableContentList.Count; i++)
		{
			if (_mapUnlockablesDB.MapUnlockableContentList[i].ID == ID)
			{
				return _mapUnlockablesDB.MapUnlockableContentList[i];
			}
		}
		
		Debug.LogError("The ID " + ID + " couldn't be found in the map unlockables data base!");
		return null;
	}

	/// <summary>
	/// True only when every entry in _mapEntriesList is unlocked; an empty list gives true.
	/// </summary>
	public bool CheckAllMapRunesCollected()
	{
		for (int i = 0; i < _mapEntriesList.Count; i++)
		{
			if (!IsMapRuneUnlocked(_mapEntriesList[i].ContentID))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Checks a fixed list of nine forest IDs and stops at the first locked one; the desert, ice
	/// and clocktower checks below work the same way with their own ID lists.
	/// </summary>
	public bool CheckForestMapCompleted()
	{
		if (!IsMapRuneUnlocked("ForestIslandMap1"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("ForestIslandMap2"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("ForestIslandMap3"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("ForestIslandMap4"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("ForestIslandMap5"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("ForestIslandMap6"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("ForestIslandMap7"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("ForestIslandMap8"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("ForestIslandMap9"))
		{
			return false;
		}
		return true;
	}
	
	public bool CheckDesertMapCompleted()
	{
		if (!IsMapRuneUnlocked("Desert1"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Desert2"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Desert3"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Desert4"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Desert5"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Desert6"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Desert7"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Desert8"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Desert9"))
		{
			return false;
		}
		return true;
	}
	public bool CheckIceMapCompleted()
	{
		if (!IsMapRuneUnlocked("Ice1"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Ice2"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Ice3"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Ice4"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Ice5"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Ice6"))
		{
			return false;
		}
		return true;
	}
	public bool CheckClocktowerMapCompleted()
	{
		if (!IsMapRuneUnlocked("Clockwork1"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Clockwork2"))
		{
			return false;
		}
		if (!IsMapRuneUnlocked("Clockwork3"))
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// An ID counts only if this menu has an entry for it and the manager reports it unlocked, so
	/// an ID in the completion lists that has no entry keeps that check false.
	/// </summary>
	public bool IsMapRuneUnlocked(string ID)
	{
		return _mapEntryDictionary.ContainsKey(ID) && UnlockablesManager.CheckUnlocked(ID);
	}

}
