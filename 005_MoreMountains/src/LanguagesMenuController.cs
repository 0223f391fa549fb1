/*
 * Lets the player pick a language from a dropdown whose options line up index-for-index with
 * _languagesKeys. Showing the view selects the option for the current language. A change runs a
 * coroutine that shows the loading node, applies the language and returns to the language menu.
 * Hiding the view pushes the language to the flowchart localisation and saves the settings.
 */
using Assets.SimpleLocalization;
using Doozy.Engine;
using Doozy.Engine.UI;
using MoreMountains.Tools;
using System.Collections;
using TMPro;
using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// i.  sets language using UIContoller and dropdown
/// </summary>
public class LanguagesMenuController : MonoBehaviour
{
    [SerializeField] TMP_Dropdown   _languageDropdown;

    [SerializeField] UIView         _uiView;

    [Tooltip("Language keys have to match the number and order of options in dropdown")]
    [SerializeField] string[]       _languagesKeys;

    private void        Awake()
    {
        Initialize();
    }
    public void         Initialize()
    {
        _uiView.ShowBehavior.OnStart.Event.RemoveAllListeners();
        _uiView.ShowBehavior.OnStart.Event.AddListener(OnOpen);

        _uiView.HideBehavior.OnFinished.Event.RemoveAllListeners();
        _uiView.HideBehavior.OnFinished.Event.AddListener(OnClose);

        _languageDropdown.onValueChanged.RemoveAllListeners();
        _languageDropdown.onValueChanged.AddListener(SetLanguage);
    }

    private void        SetLanguage(int index)
    {
        // The coroutine is started on the persistent events singleton instead of this component,
        // so it does not depend on this menu's GameObject staying active while the UI moves to the
        // loading node. WaitForSecondsRealtime keeps the one-second wait running even when the
        // time scale is zero.
        MonoBehaviourSingletonPersistent<StaticMonoBehaviourEvents>.Instance.StartCoroutine(ProcessSetLanguage());

        IEnumerator     ProcessSetLanguage()
        {
            PersistentSingleton<UIController>.Instance.GoToNode("OpenLoading");

            yield return new WaitForSecondsRealtime(1);

            SettingsManager.SetLanguage(_languagesKeys[index]);

            yield return null;
            PersistentSingleton<UIController>.Instance.GoToNode("OpenLanguageMenu");
        }
    }

    private void        OnOpen()
    {
        for (int index = 0; index < _languageDropdown.options.Count; index++)
        {
            if (_languagesKeys[index] == LocalizationManager.Language)
            {
                // SetValueWithoutNotify has already set the same index, so the assignment that
                // follows does not raise onValueChanged, and opening the menu does not reapply the
                // language.
                _languageDropdown.SetValueWithoutNotify(index);
                _languageDropdown.value = index;
                _languageDropdown.RefreshShownValue();
            }
        }
    }

    private void        OnClose()
    {
        // update flowchart to changed language
        if(PersistentSingleton<GameManager>.Instance.FlowchartLocalisation != null)
        {
            PersistentSingleton<GameManager>.Instance.FlowchartLocalisation.ClearLocalizeableCache();
            PersistentSingleton<GameManager>.Instance.FlowchartLocalisation.SetActiveLanguage(LocalizationManager.Language, true);
        }

        UIView.UnityEventSystem.SetSelectedGameObject(null);
        // save settings
        SettingsManager.SaveSettings();
        Debug.Log("Save settings");
    }
}
