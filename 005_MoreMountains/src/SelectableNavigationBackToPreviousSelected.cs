/*
 * Makes a Selectable's left/right and/or up/down navigation lead back to whichever object was
 * selected before it. Update tracks the last two distinct selections every frame. OnSelect starts
 * a coroutine that, at the end of the frame, points the chosen navigation directions at the
 * earlier of the two.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using Doozy.Engine.UI;

[RequireComponent(typeof(Selectable))]
public class SelectableNavigationBackToPreviousSelected : MonoBehaviour, ISelectHandler
{
    public bool HorizontalNavigation = true;
    public bool VerticalNavigation = false;

    [SerializeField] private Selectable _selectable;

    /// <summary>
    /// Earlier of the last two distinct selections seen by Update; used as the navigation target.
    /// </summary>
    private GameObject _previousSelectedGameObject;
    private GameObject _currentSelectedGameObjectRecent;

    public void OnSelect(BaseEventData eventData)
    {
        StartCoroutine(RewireNavigation());
    }

    private void Awake()
    {  
        if(_selectable == null)
        {
            _selectable = GetComponent<Selectable>();
        }
    }

    void Update()
    {
        GetLastGameObjectSelected();
    }
    
    private void GetLastGameObjectSelected()
    {
        // Null selections are ignored, so deselecting doesn't erase the history. Only a change to
        // a different object shifts current into previous.
        if (UIView.UnityEventSystem.currentSelectedGameObject != null && !UIView.UnityEventSystem.currentSelectedGameObject.Equals(_currentSelectedGameObjectRecent))
        {
            _previousSelectedGameObject = _currentSelectedGameObjectRecent;
            _currentSelectedGameObjectRecent = UIView.UnityEventSystem.currentSelectedGameObject;
            if (_previousSelectedGameObject == null)
            {
                // On the first selection seen, previous equals current, so navigation would point
                // back to this same object.
                _previousSelectedGameObject = _currentSelectedGameObjectRecent;
            }
        }
    }

    private IEnumerator RewireNavigation()
    {  
        // Waits until all Updates of this frame have run, so GetLastGameObjectSelected has
        // recorded this object as current and previous holds the one selected before it.
        yield return new WaitForEndOfFrame();

        // Navigation is a struct, so the edited copy must be assigned back to take effect.
        Navigation nav = _selectable.navigation;

        if (HorizontalNavigation)
        {
            nav.selectOnLeft = _previousSelectedGameObject.GetComponent<Selectable>();
            nav.selectOnRight = _previousSelectedGameObject.GetComponent<Selectable>();
        }
        
        if (VerticalNavigation)
        {
            nav.selectOnUp = _previousSelectedGameObject.GetComponent<Selectable>();
            nav.selectOnDown = _previousSelectedGameObject.GetComponent<Selectable>();
        }
        
        _selectable.navigation = nav;
    }

}
