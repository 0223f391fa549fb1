/*
 * Swaps the font on this object's Unity Text and/or TextMeshPro component to the one the current
 * localization supplies. This happens at Start and on every localization change. The swap runs one
 * frame later in a coroutine hosted by a persistent singleton, then checks that this component
 * still exists, since the singleton's coroutine can outlive this object.
 */
using System.Collections;
using Assets.SimpleLocalization;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Localization_FontSwapper : MonoBehaviour
{
    public void Start()
    {
        // Update this text immediately
        Localize();

        // Begin listening for changes to the localization
        LocalizationManager.LocalizationChanged += Localize;
    }

    public void OnDestroy()
    {
        // Stop listening for changes to the localization
        LocalizationManager.LocalizationChanged -= Localize;
    }

    private void Localize()
    {
        // Hosting the coroutine on the persistent singleton lets it start even when this object is
        // inactive, which StartCoroutine on an inactive object would not allow.
        MonoBehaviourSingletonPersistent<StaticMonoBehaviourEvents>.Instance.StartCoroutine(UpdateFontDelayed());
    }

    //Has to be delayed, since the PersistentSingleton we are using, hasn't finished yet!
    private IEnumerator UpdateFontDelayed()
    {
        yield return null;
        // Unity's overloaded null check, which is true once this component has been destroyed
        // during the one-frame wait.
        if (this != null)
        {
            Text uiText = GetComponent<Text>();
            if(uiText != null)
            {
                // The fonts are looked up on each change so every language can supply its own; a
                // missing entry logs an error and leaves the current font in place.
                Font font = LeanLocalization.GetTranslationObject<Font>("Font_Unity");
                if (font != null)
                {
                    uiText.font = font;
                }
                else
                {
                    Debug.LogError("No font found - not updating [" + uiText + "].", uiText);
                }
            }

            TextMeshProUGUI tmpText = GetComponent<TextMeshProUGUI>();
            if (tmpText != null)
            {
                TMP_FontAsset font = LeanLocalization.GetTranslationObject<TMP_FontAsset>("Font_TMP");
                if (font != null)
                {
                    tmpText.font = font;
                }
                else
                {
                    Debug.LogError("No font found - not updating [" + tmpText + "].", tmpText);
                }
            }
        }
    }
}
