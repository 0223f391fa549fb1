/*
 * Replaces a popup's label objects with the current language's variant from a LocalizedGameObjects
 * set, at Start and on every localization change. For each popup label that is one of the set's
 * objects, it copies the old label's text into the language's object. The copy works whichever of
 * Unity Text or TMP_Text each object uses. The new object is then stored in the popup's label
 * list, and the old object is deactivated while the new one is activated.
 */
using Assets.SimpleLocalization;
using Lean.Localization;
using Doozy.Engine.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocalizedPopupText : MonoBehaviour
{
    [SerializeField] private UIPopup m_Popup;
    [SerializeField] private LocalizedGameObjects m_LocalizedTexts;

    private void Start()
    {
        Localize();
        LocalizationManager.LocalizationChanged += Localize;
    }

    private void OnDestroy()
    {
        LocalizationManager.LocalizationChanged -= Localize;
    }

    public void Localize()
    {
        List<GameObject> popupLables = m_Popup.Data.Labels;

        for (int y = 0; y < popupLables.Count; y++)
        {
            for (int x = 0; x < m_LocalizedTexts.Length; x++)
            {
                // A label matches when it equals any of the set's objects, so whichever language
                // variant currently sits in the popup is recognized.
                if (m_LocalizedTexts[x] == popupLables[y])
                {
                    GameObject oldLabel = popupLables[y];
                    GameObject newLabel = m_LocalizedTexts.LocalizedObject;
                    // This returns from the whole method, not just this label, so once one
                    // matching label already holds the current variant, no later labels are
                    // checked.
                    if (oldLabel == newLabel)
                    {
                        return;
                    }
                    // When the language has no variant, the label is left untouched.
                    if (newLabel != null)
                    {
                        if (newLabel.TryGetComponent<Text>(out Text newLabeltext))
                        {
                            //Old label
                            if (oldLabel.TryGetComponent<Text>(out Text oldLabeltext))
                            {
                                // The current text is carried across, so whatever the popup was
                                // showing survives the swap.
                                newLabeltext.text = oldLabeltext.text;
                            }
                            else if (oldLabel.TryGetComponent<TMP_Text>(out TMP_Text oldLabelTMPtext))
                            {
                                newLabeltext.text = oldLabelTMPtext.text;
                            }
                            else
                            {
                                Debug.LogError("[LocalizedTextPopup] Old label didn't have a text component!");
                            }
                        }
                        else if (newLabel.TryGetComponent<TMP_Text>(out TMP_Text newLabelTMPtext))
                        {
                            //Old label
                            if (oldLabel.TryGetComponent<Text>(out Text oldLabeltext))
                            {
                                newLabelTMPtext.text = oldLabeltext.text;
                            }
                            else if (oldLabel.TryGetComponent<TMP_Text>(out TMP_Text oldLabelTMPtext))
                            {
                                newLabelTMPtext.text = oldLabelTMPtext.text;
                            }
                            else
                            {
                                Debug.LogError("[LocalizedTextPopup] Old label didn't have a text component!");
                            }
                        }
                        else
                        {
                            // Even without a text component on the new label, the swap below still
                            // happens.
                            Debug.LogError("[LocalizedTextPopup] New label [" + LocalizationManager.Language + "] didn't have a text component!");
                        }

                        // Writing back into Data.Labels means the next localization change finds
                        // the new object as the label and matches it again.
                        m_Popup.Data.Labels[y] = newLabel;

                        oldLabel.SetActive(false);
                        newLabel.SetActive(true);
                    }
                }
            }
        }
    }
}
