/*
 * Loads the localization CSV files when the component wakes, and offers context-menu commands to
 * switch language while debugging.
 */
using Assets.SimpleLocalization;
using Lean.Localization;
using UnityEngine;

public class LocalizationInitializer : MonoBehaviour
{
    private string _pathToLocalizationFilesFolder = "LocalizationTool/LocalizationCSV/";
    [SerializeField]
    [FilteredStringInList(typeof(ListPropertyDrawersHelper), "LocalizationLanguagesConstants")]
    private string _selectedLanguageAtStart = default;

    public void Awake()
    {
        // Reading in Awake makes the tables available before any Start method runs.
        LocalizationManager.Read(_pathToLocalizationFilesFolder, false);
    }

    [ContextMenu("DebugChangeLanguageSpanish")]
    public void ChangeLanguageES()
    {
        // The Spanish and English commands set the language in both localization libraries. The
        // Slovak, French and Chinese commands set it only in LocalizationManager.
        LocalizationManager.Language = "Spanish";
        LeanLocalization.CurrentLanguage = "Spanish";
    }

    [ContextMenu("DebugChangeLanguageSlovak")]
    public void ChangeLanguageSK()
    {
        LocalizationManager.Language = "Slovak";
    }

    [ContextMenu("DebugChangeLanguageFrench")]
    public void ChangeLanguageFR()
    {
        LocalizationManager.Language = "French";
    }

    [ContextMenu("DebugChangeLanguageEnglish")]
    public void ChangeLanguageENG()
    {
        LocalizationManager.Language = "English";
        LeanLocalization.CurrentLanguage = "English";
    }

    [ContextMenu("DebugChangeLanguageChinese")]
    public void ChangeLanguageCH()
    {
        // The language name must match the table's language name exactly, including the
        // "(Simplified)" suffix.
        LocalizationManager.Language = "Chinese (Simplified)";
    }

}
