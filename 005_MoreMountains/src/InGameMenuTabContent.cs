/*
 * Base panel for one menu tab. Opening activates the panel and queues focus for its first
 * selectable element, or for the element GetActiveSelectableDown returns when that one is inactive
 * or not interactable. Closing only deactivates the panel. Reset is an empty hook that subclasses
 * can override for the menu's return to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine.UI;
using System.Collections;

public class InGameMenuTabContent : MonoBehaviour
{
    [SerializeField]
    protected Selectable _firstSelectedElement;

    [SerializeField]
    protected GameObject _contentPanel;

    public virtual void Reset()
    {

    }

    public virtual void OpenContent()
    {
        _contentPanel.SetActive(true);

        if (_firstSelectedElement != null)
        {
            if (_firstSelectedElement.IsActive() && _firstSelectedElement.interactable)
            {
                StartCoroutine(SelectSeletableNextFrame(_firstSelectedElement));
                return;
            }

            Selectable condition = _firstSelectedElement.GetActiveSelectableDown();

            if (condition != null)
            {
                StartCoroutine(SelectSeletableNextFrame(condition));
                return;
            }
        }
    }

    public virtual void CloseContent()
    {
        _contentPanel.SetActive(false);
    }

    /// <summary>
    /// Selection waits through two end-of-frame yields so it is applied after the panel has been
    /// activated. Because the coroutine is started on this component, deactivating the object
    /// before then stops it.
    /// </summary>
    private IEnumerator SelectSeletableNextFrame(Selectable selectable)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        UIView.UnityEventSystem.SetSelectedGameObject(selectable.gameObject);
    }
}
