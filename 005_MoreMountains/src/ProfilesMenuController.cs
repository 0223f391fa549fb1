/*
 * Drives the three-slot profile menu. Each slot button sets GameManager.ProfileId to its index and
 * refreshes the saved checkpoint info. Labels are refreshed at startup and every time the view
 * starts showing. CheckSaveGames switches ProfileId to each index in turn before querying
 * SaveLoad, so each slot is labelled from its own save. The loop leaves ProfileId at the last
 * index until a slot is chosen.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Doozy.Engine.UI;
using MoreMountains.Tools;
using Assets.SimpleLocalization;

public class ProfilesMenuController : MonoBehaviour
{
    [SerializeField] private UIButton _buttonProfile1;
    [SerializeField] private UIButton _buttonProfile2;
    [SerializeField] private UIButton _buttonProfile3;
    [SerializeField] private UIView _UIView;
    [SerializeField] private List<ProfilesButton> _profileButtonsList;

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        // Clearing listeners first lets Initialize be called again without one click selecting a
        // slot several times.
        _buttonProfile1.OnClick.OnTrigger.Event.RemoveAllListeners();
        _buttonProfile1.OnClick.OnTrigger.Event.AddListener(() => SelectProfileSlot(0));

        _buttonProfile2.OnClick.OnTrigger.Event.RemoveAllListeners();
        _buttonProfile2.OnClick.OnTrigger.Event.AddListener(() => SelectProfileSlot(1));

        _buttonProfile3.OnClick.OnTrigger.Event.RemoveAllListeners();
        _buttonProfile3.OnClick.OnTrigger.Event.AddListener(() => SelectProfileSlot(2));

        // Refreshes the slot labels each time the view opens, so saves made since the last visit
        // appear.
        _UIView.ShowBehavior.OnStart.Event.AddListener(CheckSaveGames);
        CheckSaveGames();
    }

    private void CheckSaveGames()
    {
        // Walks the display list, not the three buttons. With 3 entries, ProfileId takes the
        // values 0, 1, 2 and ends at 2.
        for (var i = 0; i <= _profileButtonsList.Count - 1; i++)
        {
            GameManager.Instance.ProfileId = i;
            if (SaveLoad.DoesSaveGameExists())
            {
                PlayerData savedData = SaveLoad.GetSavedCheckpointInfoFromSave();
                // An empty checkpoint name stays empty, which makes ProfilesButton hide the
                // location line. Otherwise the name is used as a localization key.
                var locationName = savedData.CheckpointLocationName == "" ? "" : LocalizationManager.Localize(savedData.CheckpointLocationName);
                // Slot labels are one-based: index 0 shows the localized profile word followed by
                // 1.
                _profileButtonsList[i].SetText($"{LocalizationManager.Localize("MENUS.ProfilesMenu.Profile")} {i + 1}", locationName);
            }
            else
            {
                _profileButtonsList[i].SetText(LocalizationManager.Localize("MENUS.ProfilesMenu.EmptySlot"), "");
            }
        }
    }

    private void SelectProfileSlot(int profileSlot)
    {
        GameManager.Instance.ProfileId = profileSlot;
        GameManager.Instance.RefreshSavedCheckpointInfo();
    }
}
