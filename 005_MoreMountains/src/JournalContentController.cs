/*
 * Shows one journal entry's text. Populate scrolls back to the top, shows both objects, sets the
 * localization key and writes the localized text at once, then switches to the populated lock
 * view. PopulateDefaultLocked only swaps the two lock views and leaves visibility and text
 * unchanged.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization;


public class JournalContentController : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _text;

    [SerializeField]
    private ScrollRect _scrollRect;

    [SerializeField]
    private LocalizedTextMeshProUGUI _localizedText;

    [SerializeField]
    private GameObject _JournalContentGameObject;

    [SerializeField]
    private GameObject _defaultLockedContent;

    [SerializeField]
    private GameObject _populatedLockedContent;

    public void Populate(string localizationKey)
    {
        // A normalized position of 1 is the top of the scroll area, so each entry starts reading
        // from its beginning.
        _scrollRect.verticalNormalizedPosition = 1;

        Show();

        _localizedText.SetLocalizationKey(localizationKey);
        _text.text = LocalizationManager.Localize(localizationKey);

        _populatedLockedContent.SetActive(true);
        _defaultLockedContent.SetActive(false);
    }

    public void PopulateDefaultLocked()
    { 
        _populatedLockedContent.SetActive(false);
        _defaultLockedContent.SetActive(true);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        _JournalContentGameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        _JournalContentGameObject.SetActive(false);
    }
}
