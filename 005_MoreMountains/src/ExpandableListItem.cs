/*
 * Turns a category header into a toggle for its content panel. On each toggle it rewires the
 * keyboard and gamepad navigation of the header itself and of the header below it, so that moving
 * up or down passes through only the visible entries. Neighbouring headers are linked through the
 * top and bottom references, and each header starts expanded in Awake.
 */
using Doozy.Engine.UI;
using Doozy.Engine.UI.Base;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExpandableListItem : MonoBehaviour
{
    public bool isExpanded = true;

    public GameObject _expandableItem;
    public GameObject NewUnlockedCategoryIcon;
    public Button Button;

    [SerializeField] protected ExpandableListItem _topExpandableCategory;
    [SerializeField] protected ExpandableListItem _bottomExpandableCategory;

    [SerializeField] protected Selectable _firstEntrySelectable;
    [SerializeField] protected Selectable _lastEntrySelectable;

    public Selectable FirstEntrySelectable { get { return _firstEntrySelectable; } }
    public Selectable LastEntrySelectable { get { return _lastEntrySelectable; } }

    protected bool _isNewUnlock;

    public void SetUnlocked(bool unlocked)
    {
    }

    public void SetNewUnlock(bool newUnlock)
    {
        NewUnlockedCategoryIcon.SetActive(newUnlock);
        _isNewUnlock = newUnlock;
    }

    /// <summary>
    /// Navigation is a struct, so each change copies it, edits the copy and assigns it back through
    /// SetNewNavigation. When expanded, down goes to the first entry and the header below goes up
    /// to the last entry. When collapsed, down skips to the header below, up goes to the header
    /// above or to its last entry if that one is open, and the header below goes up to this header.
    /// </summary>
    public void SetExpandedState(bool expanded)
    {
        isExpanded = expanded;
        _expandableItem.SetActive(isExpanded);

        if (isExpanded)
        {
            Navigation buttonNav = Button.navigation;
            buttonNav.selectOnDown = _firstEntrySelectable;
            SetNewNavigation(buttonNav);

            if (_bottomExpandableCategory != null)
            {
                Navigation bottomNav = _bottomExpandableCategory.Button.navigation;
                bottomNav.selectOnUp = _lastEntrySelectable;
                _bottomExpandableCategory.SetNewNavigation(bottomNav);
            }
        }
        else
        {
            Navigation buttonNav = Button.navigation;

            if (_bottomExpandableCategory != null)
            {
                buttonNav.selectOnDown = _bottomExpandableCategory.Button;
            }

            if (_topExpandableCategory != null)
            {
                if (_topExpandableCategory.isExpanded)
                {
                    buttonNav.selectOnUp = _topExpandableCategory.LastEntrySelectable;
                }
                else
                {
                    buttonNav.selectOnUp = _topExpandableCategory.Button;
                }
            }

            SetNewNavigation(buttonNav);

            if (_bottomExpandableCategory != null)
            {
                Navigation bottomNav = _bottomExpandableCategory.Button.navigation;
                bottomNav.selectOnUp = Button;
                _bottomExpandableCategory.SetNewNavigation(bottomNav);
            }
        }

        if (isExpanded)
        {
            StartCoroutine(SelectFirst());
        }
    }

    public void SetNewNavigation(Navigation navigation)
    {
        Button.navigation = navigation;
    }

    protected virtual void Awake()
    {
        NewUnlockedCategoryIcon.SetActive(_isNewUnlock);

        SetExpandedState(true);

        Button.onClick.AddListener(ToggleExpand);
    }

    protected void ToggleExpand()
    {
        SetExpandedState(!isExpanded);
    }

    /// <summary>
    /// Waits one frame, then selects whatever down navigation points to, which after expanding is
    /// the first entry; selectOnDown must be set for this to work.
    /// </summary>
    protected IEnumerator SelectFirst()
    {
        yield return null;
        UIComponentBase<UIView>.UnityEventSystem.SetSelectedGameObject(Button.navigation.selectOnDown.gameObject);
    }
}
