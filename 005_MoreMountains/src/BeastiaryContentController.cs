/*
 * Fills a bestiary detail panel with one entry's picture, localized text and optional animation,
 * or switches it to a default locked view. Populate makes the panel visible by calling Show.
 * PopulateDefaultLocked only swaps which of the two content objects is active.
 */
using Assets.SimpleLocalization;
using MoreMountains.CorgiEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BeastiaryContentController : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private ImageCanvasAnimator _imageCanvasAnimator;
    [SerializeField] private RandomIdle _randomIdle;
    [SerializeField] private ScrollRect _scrollRect;
    [SerializeField] private LocalizedTextMeshProUGUI _localizedText;
    [SerializeField] private GameObject _defaultLockedContent;
    [SerializeField] private GameObject _populatedLockedContent;

    public void Populate(Sprite sprite, string localizationKey, RuntimeAnimatorController controller, string AnimatorParamenter)
    {
        _populatedLockedContent.SetActive(true);
        _defaultLockedContent.SetActive(false);

        // A vertical normalized position of 1 is the top of a ScrollRect, so each newly shown
        // entry opens scrolled to its start.
        _scrollRect.verticalNormalizedPosition = 1;
        Show();

        _image.sprite = sprite;

        // The key is set on the localizing component, and the translated string is also written
        // directly, so the text is filled in during this call.
        _localizedText.SetLocalizationKey(localizationKey);
        _text.text = LocalizationManager.Localize(localizationKey);

        // Without a controller, both animation components are disabled, so animation left running
        // by an earlier entry is switched off for a sprite-only one.
        if (controller != null)
        {
            _imageCanvasAnimator.Controller = controller;
            _imageCanvasAnimator.AnimatorParameter = AnimatorParamenter;
            _imageCanvasAnimator.SetAnimatorParameter(true);
            _randomIdle.enabled = true;
            _imageCanvasAnimator.enabled = true;
        }
        else
        {
            _randomIdle.enabled = false;
            _imageCanvasAnimator.enabled = false;
        }
    }

    public void PopulateDefaultLocked()
    {
        _populatedLockedContent.SetActive(false);
        _defaultLockedContent.SetActive(true);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
