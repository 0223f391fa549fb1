/*
 * Shows the localized boss name as a BossName message on the HUD. The inspector context menu entry
 * "TEST" runs this without needing the encounter.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class ShowBossName : MonoBehaviour
{
    [Space(10)]
    [FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationStringsConstanst")]
    [SerializeField] public string NameLocalizedString;

    [ContextMenu("TEST")]
    public void ShowText()
    {
        // The key is localized before it is sent, and the third argument is left empty.
        PersistentSingleton<HUDController>.Instance.HUDMessagesController.ShowMessage(HUDMessagesTypes.BossName, Assets.SimpleLocalization.LocalizationManager.Localize(NameLocalizedString), "");
    }
}
