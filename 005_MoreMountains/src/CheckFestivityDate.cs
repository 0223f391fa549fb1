/*
 * Shows or hides every object tagged Xmas, depending on whether the festivities manager reports
 * Christmas as enabled. The choice is re-applied whenever the manager's setting-changed event
 * fires while this component is enabled. The tagged objects are gathered once in Awake, so objects
 * tagged later are not affected.
 */
using System;
using Assets.SimpleLocalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Object = UnityEngine.Object;

public class CheckFestivityDate : MonoBehaviour
{
    private GameObject[] _christmasObjects;

    private void Awake()
    {
       // Awake runs before OnEnable, so this array is filled before the change event can call
       // SetFestivitiesDecorations.
       _christmasObjects = Helpers.FindObjectsByTag("Xmas");
       SetFestivitiesDecorations();
    }

    private void OnEnable()
    {
        Singleton<FestivitiesDatesManager>.Instance.ChangedFestivityDecorationsSettingEvent += OnFestivityDecorationsChange;
    }

    private void OnDisable()
    {
        Singleton<FestivitiesDatesManager>.Instance.ChangedFestivityDecorationsSettingEvent -= OnFestivityDecorationsChange;
    }

    private void OnFestivityDecorationsChange()
    {
        SetFestivitiesDecorations();
    }
    
    public void SetFestivitiesDecorations()
    {
        if (Singleton<FestivitiesDatesManager>.Instance.IsChristmasEnabled())
        {
            for (int i = 0; i < _christmasObjects.Length; i++)
            {
                _christmasObjects[i].SetActive(true);
            }

            // The sign-in handler that opens the announcement dialog is added only while
            // FirstTimePopup is false. Setting the flag right after keeps later refreshes from
            // adding another handler.
            if (!PersistentSingleton<GameManager>.Instance.FirstTimePopup)
            {
                UserSignIn.OnUserSignIn += () =>
                {
                    PersistentSingleton<UIController>.Instance.OpenConfirmationDialogPanel(
                        LocalizationManager.Localize("MENUS.Announcements.XmasDecorationsTitle"),
                        LocalizationManager.Localize("MENUS.Announcements.XmasDecorationsContent"), null, null, true, true);
                };
                PersistentSingleton<GameManager>.Instance.FirstTimePopup = true;
            }
        }
        else
        {
            for (int i = 0; i < _christmasObjects.Length; i++)
            {
                _christmasObjects[i]
                    .SetActive(false);
            }
        }
    }
}
