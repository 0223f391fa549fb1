/*
 * Fills the collectibles detail panel with a sprite, localized text and optional animation, or
 * switches it to a generic locked placeholder. Each Populate call resets the scroll view to the
 * top and makes the panel visible.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.CorgiEngine;
using Assets.SimpleLocalization;
using TMPro;

public class CollectiblesContentController : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private ImageCanvasAnimator _imageCanvasAnimator;
    [SerializeField] private RandomIdle _randomIdle;
    [SerializeField] private ScrollRect _scrollRect;
    [SerializeField] private LocalizedTextMeshProUGUI _localizedText;
    [SerializeField] private GameObject _CollectiblesContentGameObject;
    [SerializeField] private GameObject _defaultLockedContent;
    [SerializeField] private GameObject _populatedLockedContent;


    public void Populate(Sprite sprite, string localizationKey, RuntimeAnimatorController controller, string AnimatorParamenter)
    {
        _scrollRect.verticalNormalizedPosition = 1;
        Show();

        _image.sprite = sprite;
        // The text is written directly as well as through the key, so it holds the localized
        // string right after this call.
        _localizedText.SetLocalizationKey(localizationKey);
        _text.text = LocalizationManager.Localize(localizationKey);

        // With no animator controller, both the animator and the random idle component are
        // disabled, leaving the static sprite on screen.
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

        _populatedLockedContent.SetActive(true);
        _defaultLockedContent.SetActive(false);
    }

    /// <summary>
    /// This only swaps the two locked panels. Unlike Populate, it neither shows the panel nor
    /// touches the image, text or scroll position.
    /// </summary>
    public void PopulateDefaultLocked()
    {
        _populatedLockedContent.SetActive(false);
        _defaultLockedContent.SetActive(true);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
