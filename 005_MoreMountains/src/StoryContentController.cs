/*
 * Builds the story list from a database asset and shows only unlocked entries. Awake clears the
 * container and creates one StoryContent per database entry, keyed by its ID. When a level becomes
 * ready, every entry's visibility is synced with UnlockablesManager. Between syncs, unlock and
 * lock events toggle single entries. Events are received only while this component is enabled.
 */
using System.Collections.Generic;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Assets.SimpleLocalization;

public class StoryContentController : MonoBehaviour, MMEventListener<UnlockablesEvent>, MMEventListener<CorgiEngineEvent>
{
    [SerializeField] private StoryUnlockablesDataBase _storyUnlockablesDB;
    [SerializeField] private StoryContent _storyContentPrefab;
    [SerializeField] private RectTransform _contentContainer;
    /// <summary>
    /// Maps unlockable ID to its spawned entry. It is filled once in Awake, so entries added to the
    /// database later need a new Awake.
    /// </summary>
    private Dictionary<string, StoryContent> _storyContentDictionary;

    private void Awake()
    { 
        _storyContentDictionary = new Dictionary<string, StoryContent>();

        // Removes placeholder children; Unity destroys them at the end of the frame, after the new
        // entries are created alongside.
        foreach (Transform child in _contentContainer)
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < _storyUnlockablesDB.StoryUnlockableContentList.Count; i++)
        {
            StoryContent storyContent = Instantiate(_storyContentPrefab, _contentContainer);
            // Dictionary.Add throws on a repeated ID, so every ID in the database must be unique.
            _storyContentDictionary.Add(_storyUnlockablesDB.StoryUnlockableContentList[i].ID, storyContent);
            storyContent.Initialize(_storyUnlockablesDB.StoryUnlockableContentList[i].TextContent);
        }
    }

    /// <summary>
    /// Resyncs all entries, since events missed while disabled leave their visibility stale.
    /// </summary>
    private void Initialize()
    {
        foreach (KeyValuePair<string, StoryContent> storyContent in _storyContentDictionary)
        {
            if (!UnlockablesManager.CheckUnlocked(storyContent.Key))
            {
                storyContent.Value.gameObject.SetActive(false);
            }
            else
            {
                storyContent.Value.gameObject.SetActive(true);
            }
        }
    }

    void OnEnable()
    {
        this.MMEventStartListening<UnlockablesEvent>();
        this.MMEventStartListening<CorgiEngineEvent>();
    }

    void OnDisable()
    {
        this.MMEventStopListening<UnlockablesEvent>();
        this.MMEventStopListening<CorgiEngineEvent>();
    }

    public void OnMMEvent(UnlockablesEvent unlockableEvent)
    {
        if (unlockableEvent.Type == UnlockableEventType.Unlocked)
        {
            // Events for IDs not in this database are ignored, so other unlockable types share the
            // same event channel safely.
            if (_storyContentDictionary.ContainsKey(unlockableEvent.UnlockableID))
            {
                _storyContentDictionary[unlockableEvent.UnlockableID].gameObject.SetActive(true);
                // The HUD message appends the raw unlockable ID after the localized text. It is
                // shown only for story entries, and only on unlock.
                PersistentSingleton<HUDController>.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.UnlockedUnlockable, 
                    LocalizationManager.Localize("GAMETEXT.StoryUnlocked") + " " + unlockableEvent.UnlockableID, "");
            }
        }
        if (unlockableEvent.Type == UnlockableEventType.Locked)
        {
            if (_storyContentDictionary.ContainsKey(unlockableEvent.UnlockableID))
            {
                _storyContentDictionary[unlockableEvent.UnlockableID].gameObject.SetActive(false);
            }
        }
    }

    public void OnMMEvent(CorgiEngineEvent corgieEngineEvent)
    {
        if (corgieEngineEvent.EventType == CorgiEngineEventTypes.LevelReady)
        {
            Initialize();
        }
    }
}
