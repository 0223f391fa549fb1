/*
 * Fills the status tab of the in-game menu from live game state each time the tab opens.
 * OpenContent runs RefreshStatus, which returns early unless both LevelManager and BGLevelManager
 * exist. It then updates location, portrait, hearts, crystals, heart pieces, shards, the pet
 * counter and abilities from the first player's components and inventory, the saved checkpoint
 * data and GameManager. Two helper objects created once in Initialize handle the objectives list
 * and ability buttons; the objectives helper listens for events itself, so this tab only resets it
 * and stops its listening on destroy.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Assets.SimpleLocalization;

/// <summary>
/// i.  refreshes status values on status tab
/// ii. display status values on current player input
/// </summary>
public class StatusMenuController : InGameMenuTabContent
{
    [Header("status indicators fields")]
    [SerializeField] private GameObject                             _crystalsInfoContainer;

    [SerializeField] private GameObject                             _shardsInfoContainer;

    [SerializeField] private GameObject                             _livesInfoContainer;

    [SerializeField] private List<HeartIndicator>                   _heartsIndicatorContainer   = new List<HeartIndicator>();

    [SerializeField] private GameObject                             _yuiPortraitFuture;

    [SerializeField] private GameObject                             _yuiPortraitPast;

    [SerializeField] private TextMeshProUGUI                        _crystalsCountText;

    [SerializeField] private TextMeshProUGUI                        _heartPiecesCountText;

    [SerializeField] private GameObject[]                           _heartPiecesIcons;

    [SerializeField] private TextMeshProUGUI                        _shardsCountText;

    [SerializeField] private TextMeshProUGUI                        _currentLocationText;

    [SerializeField] private TextMeshProUGUI                        _petsCounterText;

    [SerializeField] private TextMeshProUGUI                        _abilityDescriptionText;

    [Header("Objectives fields")]
    [SerializeField] private RectTransform                          _objectiveEntriesParent;

    [SerializeField] private ObjectivesEntry                        _objectiveEntryPrefab;

    [Header("Abilities fields")]
    [SerializeField] private List<AbilityDisplay>                   _abilityDisplayButtons      = new List<AbilityDisplay>();


    // ----- private fields -----
    private ObjectivesDisplayController                             _objectivesDisplayController;
    private AbilitiesDisplayController                              _abilitiesDisplayController;

    /// <summary>
    /// Guards Initialize so that Awake and a RefreshStatus call made before Awake create the
    /// helpers only once; a second ObjectivesDisplayController would register a second listener and
    /// add a duplicate entry for every objective.
    /// </summary>
    private bool                                                    _initialized                = false;
    // --------------------------


    // ----- Initialization -----
    public void     Awake()
    {
        Initialize();
    }

    public void     Initialize()
    {
        if (_initialized) return;
        _initialized = true;

        _objectivesDisplayController = new ObjectivesDisplayController(_objectiveEntriesParent, _objectiveEntryPrefab);
        _abilitiesDisplayController  = new AbilitiesDisplayController(this, _abilityDisplayButtons);
    }

    public void     OnDestroy()
    {
        // The objectives helper also unregisters in its finalizer, but that runs at an
        // unpredictable time, so listening is stopped here when the tab is destroyed.
        EventRegister.MMEventStopListening<ObjectiveEvent>(_objectivesDisplayController);
    }

    public override void    Reset()
    {
        _objectivesDisplayController.Reset();
    }
    // --------------------------

    public override void    OpenContent()
    {
        RefreshStatus();
        base.OpenContent();
    }


    // ----- Description feature methods -----
    public void         DisplayAbilityDescription(string descriptionText)
    {
        _abilityDescriptionText.gameObject.SetActive(true);
        _abilityDescriptionText.text = descriptionText;
    }
    // --------------------------


    // ----- refresh display methods -----
    private void        RefreshCrystalsCount()
    {
        if (LevelManager.Instance.Players[0] != null && LevelManager.Instance.Players[0]?.gameObject) 
        {
            GameObject playerObject = LevelManager.Instance.Players[0].gameObject;
            AncientInterfaceCrystalCollector crystalCollector = playerObject.GetComponent<AncientInterfaceCrystalCollector>();

            // A crystal collector with zero capacity hides both the crystal and shard containers;
            // any positive capacity shows both and writes the inventory's Crystal count.
            if (crystalCollector.GetCurrentCapacity() > 0) 
            {
                _crystalsInfoContainer.SetActive(true);
                _shardsInfoContainer.SetActive(true);

                _crystalsCountText.text = GetCrystalsCount().ToString();
            }
            else
            {
                _crystalsInfoContainer.SetActive(false);
                _shardsInfoContainer.SetActive(false);
            }
        }
    }
    
    private void        RefreshPetCounter()
    {
        _petsCounterText.text = PersistentSingleton<GameManager>.Instance.AnimalsPetCounter + "/" + 44;
    }
    
    private void        RefreshHeartPiecesCount()
    {
        int heartPiecesInInventory = LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>().MainInventory.GetQuantity("HeartPiece");

        // The loop always checks three icons, so _heartPiecesIcons needs at least three elements.
        // With 2 pieces in the inventory, icons 0 and 1 are shown and icon 2 is hidden; any count
        // of 3 or more shows all three.
        for (int index = 0; index < 3; index++) 
        {
            if (index < heartPiecesInInventory)
                _heartPiecesIcons[index].SetActive(true);
            else
                _heartPiecesIcons[index].SetActive(false);
        }
    }

    private void        RefreshShardsCount()
    {
        int shardsInInventory = LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>().MainInventory.GetQuantity("MonolithShard");

        _shardsCountText.text = shardsInInventory.ToString();
    }
    
    private void        RefreshStatus()
    {
        if (!_initialized)
            Initialize();

        // Every refresh step below reads Players[0], so the first player must exist once both
        // managers do.
        if (LevelManager.Instance == null || BGLevelManager.Instance == null)
            return;

        RefreshCurrentLocationText();
        RefreshPortrait();
        RefreshCurrentHealth();
        RefreshCrystalsCount();
        RefreshHeartPiecesCount();
        RefreshShardsCount();
        RefreshPetCounter();

        _abilitiesDisplayController.RefreshAbilitiesDisplay();
    }

    private void        RefreshCurrentLocationText()
    {
        PlayerData  checkpoint = SaveLoad.GetSavedCheckpointInfoFromSave();
        // An empty saved location name gives empty text instead of being passed to Localize.
        _currentLocationText.text = checkpoint.CheckpointLocationName != "" ? LocalizationManager.Localize(checkpoint.CheckpointLocationName) : "";
    }

    private void        RefreshPortrait()
    {
        if (BGLevelManager.Instance.IsFuture)
        {
            _yuiPortraitPast.SetActive(false);
            _yuiPortraitFuture.SetActive(true);
        }
        else
        {
            _yuiPortraitPast.SetActive(true);
            _yuiPortraitFuture.SetActive(false);
        }
    }

    private void        RefreshCurrentHealth()
    {

        float currentHealth = LevelManager.Instance.Players[0].gameObject.GetComponent<BGHealth>().CurrentHealth;
        float maxHealtоh = LevelManager.Instance.Players[0].gameObject.GetComponent<BGHealth>().MaximumHealth;

        // All hearts are hidden first, so a drop in maximum health leaves no icons left over from
        // a previous refresh.
        for (int index = 0; index < _heartsIndicatorContainer.Count; index++)
        {
            _heartsIndicatorContainer[index].Background.SetActive(false);
            _heartsIndicatorContainer[index].Filled.SetActive(false);
        }

        // Maximum health is truncated to an int, and the list needs that many entries. Heart i is
        // filled while i <= currentHealth - 1: with current health 2.5 and maximum 4, backgrounds
        // 0 to 3 show and hearts 0 and 1 fill, so a partial point shows as empty.
        for (int index = 0; index < (int)maxHealtоh; index++)
        {
            _heartsIndicatorContainer[index].Background.SetActive(true);

            if (index <= currentHealth - 1)
                _heartsIndicatorContainer[index].Filled.SetActive(true);
        }
    }

    private int         GetCrystalsCount()
    {
        var counter = LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>().MainInventory;

        return counter.GetQuantity("Crystal");
    }
    // --------------------------
}
