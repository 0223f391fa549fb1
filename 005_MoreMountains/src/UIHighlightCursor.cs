/*
 * Pulls the shared menu cursor onto this element while it is selected, posting a Wwise select
 * sound when selection starts. Update keeps the cursor on the element each frame until deselection
 * or disabling clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;


public class UIHighlightCursor : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    private bool _isHighlighted = false;

    private void Update()
    {
        if (_isHighlighted)
        {
            (MenuManager.Instance.CursorObject).transform.position = transform.position;
        }
    }

    public void OnSelect(BaseEventData data)
    {
        _isHighlighted = true;

        (MenuManager.Instance.CursorObject).transform.position = transform.position;
        AkSoundEngine.PostEvent("menu_button_select", gameObject);
    }

    public void OnDeselect(BaseEventData data)
    {
        _isHighlighted = false;
    }

    public void OnDisable()
    {
        _isHighlighted = false;
    }

    public void MenuButtonClick()
    {
        if ((MenuManager.Instance != null) && (MenuManager.Instance.CursorObject != null))
        {
            // The click sound is posted on the cursor object, not this button, and is skipped when
            // the manager or its cursor is missing.
            AkSoundEngine.PostEvent("menu_button_click", (MenuManager.Instance.CursorObject));
        }
    }
}
