using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine;

/// <summary>
/// Place on an selectable to rewire the navigation bindings during runtime
/// </summary>
[RequireComponent(typeof(Selectable))]
public class UISelectableNavigationRewiring : MonoBehaviour
{
    /// <summary>
    /// should it automatically rewired vertical navigation?
    /// </summary>
    [Tooltip("should it automatically rewired vertical navigation?")]
    public bool VerticalNavigation = true;
    /// <summary>
    /// should it automatically rewired Horizontal navigation?
    /// </summary>
    [Tooltip("should it automatically rewired Horizontal navigation?")]
    public bool HorizontalNavigation = true;

    /// <summary>
    /// the selectable that is attached to this component object
    /// </summary>
    private Selectable _selectable;
    /// <summary>
    /// The first non disabled selectable up - null if the first selectable up is disabled
    /// </summary>
    private Selectable _UpSelectable;
    /// <summary>
    /// The first non disabled selectable down - null if the first selectable down is disabled
    /// </summary>
    private Selectable _DownSelectable;
    /// <summary>
    /// The first non disabled selectable left - null if the first selectable left is disabled
    /// </summary>
    private Selectable _LeftSelectable;
    /// <summary>
    /// The first non disabled selectable right - null if the first selectable right is disabled
    /// </summary>
    private Selectable _RightSelectable;

    /// <summary>
    /// interactin state  of the selectable last frame. this is needed for the interaction state watcher
    /// </summary>
    private bool _interactiongEnabledLastFrame;

    /// <summary>
    /// the coroutine of preparation coroutine for interaction enabled
    /// </summary>
    private Coroutine _coroutineInteractionEnabled;
    /// <summary>
    /// the coroutine of preparation coroutine for interaction disabled
    /// </summary>
    private Coroutine _coroutineInteractionDisabled;

    /// <summary>
    /// called when component is enabled and: initionaliaze the rewiring process
    /// </summary>
    void OnEnable()
    {
        // Awake has already set _selectable. The rewiring that matches the current state runs one
        // frame later, and a pending run of the same kind is stopped first.
        if (!_selectable.interactable)
        {
            ResetDisableCoroutine();
            _coroutineInteractionDisabled = Coroutiner.Start(RewiredNavigationInteractionDisabled());
        }
        else
        {
            ResetEnableCoroutine();
            _coroutineInteractionEnabled = Coroutiner.Start(RewiredNavigationInteractionEnabled());
        }
    }

    /// <summary>
    /// called when component is disabled and: rewire it back to default behavior, that the selectable can be selected if it is reactivated.
    /// </summary>
    void OnDisable()
    {
        // Neighbours are linked past this element, as when it loses interactable. A pending enable
        // run is stopped so it cannot relink this element afterwards.
        ResetEnableCoroutine();
        // Coroutiner runs the coroutine apart from this component, so it can start while this
        // object is being disabled.
        Coroutiner.Start(RewiredNavigationInteractionDisabled());
    }

    void Awake()
    {
        _selectable = GetComponent<Selectable>();
        // The starting state is recorded here so Update does not react on the first frame;
        // OnEnable does the initial rewiring.
        _interactiongEnabledLastFrame = _selectable.interactable;
    }

    private void OnDestroy()
    {
        // Pending runs are stopped so they no longer change navigation after this component is
        // gone.
        ResetEnableCoroutine();
        ResetDisableCoroutine();
    }

    private void ResetEnableCoroutine()
    {
        if (_coroutineInteractionEnabled != null)
        {
            Coroutiner.Stop(_coroutineInteractionEnabled);
            _coroutineInteractionEnabled = null;
        }
    }

    private void ResetDisableCoroutine()
    {
        if (_coroutineInteractionDisabled != null)
        {
            Coroutiner.Stop(_coroutineInteractionDisabled);
            _coroutineInteractionDisabled = null;
        }
    }

    /// <summary>
    /// This is the Logic for rewiring it works for buttons that are not selectable anymore
    /// </summary>
    /// <returns>yield return null</returns>
    private IEnumerator RewiredNavigationInteractionDisabled()
    {
        yield return null; // wait a frame to ensure that the participted selectables are enabled again and that it is possible to get the correct information

        // Example, a column A, B, C where B loses interactable: A.selectOnDown becomes C and
        // C.selectOnUp becomes A. B's own links are not changed, so they still name A and C when B
        // is usable again.
        if (VerticalNavigation)
        {
            _UpSelectable = GetActiveSelectableUp(_selectable);
            _DownSelectable = GetActiveSelectableDown(_selectable);

            // if only one element is left or no element, nothing to do.

            if (_UpSelectable != null)
            {
                // Navigation is a struct, so a copy is edited and assigned back; editing the
                // property in place would be lost.
                var navigationUp = _UpSelectable.navigation;
                if (_DownSelectable != null)
                {
                    navigationUp.selectOnDown = _DownSelectable;
                }
                else
                {
                    // With no active element below, A points down to itself, so moving down from A
                    // stays on A instead of landing on this element.
                    navigationUp.selectOnDown = _UpSelectable;
                }
                _UpSelectable.navigation = navigationUp;
            }

            if (_DownSelectable != null)
            {
                var navigationDown = _DownSelectable.navigation;
                if (_UpSelectable != null)
                {
                    navigationDown.selectOnUp = _UpSelectable;
                }
                else
                {
                    navigationDown.selectOnUp = _DownSelectable;
                }
                _DownSelectable.navigation = navigationDown;
            }
        }

        // Same linking as the vertical case, using the left and right links.
        if (HorizontalNavigation)
        {
            _LeftSelectable = GetActiveSelectableLeft(_selectable);
            _RightSelectable = GetActiveSelectableRight(_selectable);

            // if only one element is left or no element, nothing to do.

            if (_LeftSelectable != null)
            {
                var navigationLeft = _LeftSelectable.navigation;
                if (_RightSelectable != null)
                {
                    navigationLeft.selectOnRight = _RightSelectable;
                }
                else
                {
                    navigationLeft.selectOnRight = _LeftSelectable;
                }
                _LeftSelectable.navigation = navigationLeft;
            }


            if (_RightSelectable != null)
            {
                var navigationRight = _RightSelectable.navigation;
                if (_LeftSelectable != null)
                {
                    navigationRight.selectOnLeft = _LeftSelectable;
                }
                else
                {
                    navigationRight.selectOnLeft = _RightSelectable;
                }
                _RightSelectable.navigation = navigationRight;

            }
        }
    } /* function RewiredNavigationInteractionDisabled */


    /// <summary>
    /// This is the logic for rewiring it works for selectables that become selectable again
    /// </summary>
    /// <returns>yield return null</returns>
    private IEnumerator RewiredNavigationInteractionEnabled()
    {
        yield return null; // wait a frame to ensure that the participted selectables are enabled again and that it is possible to get the correct information

        var navigation = _selectable.navigation; // update the navigation copy to ensure that it represents the current state of the asset.

        if (VerticalNavigation)
        {
            _UpSelectable = GetActiveSelectableUp(_selectable);
            _DownSelectable = GetActiveSelectableDown(_selectable);

            // Puts this element back between its neighbours: the upper one's selectOnDown and this
            // element's selectOnUp point at each other.
            if (_UpSelectable != null)
            {
                var navigationUp = _UpSelectable.navigation;
                navigationUp.selectOnDown = _selectable;
                _UpSelectable.navigation = navigationUp;
                navigation.selectOnUp = _UpSelectable;
            }
            else
            {
                // With no active element above, the up link points to this element itself, so
                // pressing up keeps the selection here.
                navigation.selectOnUp = _selectable;
            }

            if (_DownSelectable != null)
            {
                var navigationDown = _DownSelectable.navigation;
                navigationDown.selectOnUp = _selectable;
                _DownSelectable.navigation = navigationDown;
                navigation.selectOnDown = _DownSelectable;
            }
            else
            {
                navigation.selectOnDown = _selectable;
            }

        }

        if (HorizontalNavigation)
        {
            _LeftSelectable = GetActiveSelectableLeft(_selectable);
            _RightSelectable = GetActiveSelectableRight(_selectable);

            if (_LeftSelectable != null)
            {
                var navigationLeft = _LeftSelectable.navigation;
                navigationLeft.selectOnRight = _selectable;
                _LeftSelectable.navigation = navigationLeft;
                navigation.selectOnLeft = _LeftSelectable;
            }
            else
            {
                navigation.selectOnLeft = _selectable;
            }

            if (_RightSelectable != null)
            {
                var navigationRight = _RightSelectable.navigation;
                navigationRight.selectOnLeft = _selectable;
                _RightSelectable.navigation = navigationRight;
                navigation.selectOnRight = _RightSelectable;
            }
            else
            {
                navigation.selectOnRight = _selectable;
            }
        }
        // Assigned once, after the links for both axes are set on the copy.
        _selectable.navigation = navigation;

    } /* function RewiredNavigationInteractionEnabled */

    /// <summary>
    /// find the Selectable down that is interactable - this also skips the not active and not interactable Selectables
    /// 
    /// </summary>
    /// <param name="selectable"></param>
    /// <param name="previousIterationSelectable"></param>
    /// <returns></returns>
    private Selectable GetActiveSelectableDown(Selectable selectable, Selectable previousIterationSelectable = null)
    {
        // previousIterationSelectable is the element the search just came from; getting back to it
        // ends the search with null.
        if (selectable == previousIterationSelectable)
        {
            // if its the case we have a infinity loop and nothing has found
            return null;
        }
        // An inactive, disabled or non-interactable neighbour is skipped by following its own down
        // link. For example, B, then C (not interactable), then D returns D.
        if (selectable.navigation.selectOnDown != null)
        {
            if (!selectable.navigation.selectOnDown.interactable
                || !selectable.navigation.selectOnDown.enabled
                || !selectable.navigation.selectOnDown.gameObject.activeInHierarchy
                )
            {
                // Reaching the element being rewired stops the skipping, and the check below then
                // returns null.
                if (!selectable.navigation.selectOnDown.Equals(_selectable))
                {
                    if (selectable.navigation.selectOnDown.Equals(previousIterationSelectable))
                    {
                        return null;
                    }

                    return GetActiveSelectableDown(selectable.navigation.selectOnDown, selectable);
                }
            }
        }

        // Null means no other usable element lies in this direction.
        if (selectable.navigation.selectOnDown == null || selectable.navigation.selectOnDown.Equals(_selectable))
        {
            return null;
        }

        return selectable.navigation.selectOnDown;
    }

    /// <summary>
    /// find the Selectable up that is interactable - this also skips the not active and not interactable Selectables
    /// </summary>
    /// <param name="selectable"></param>
    /// <param name="previousIterationSelectable"></param>
    /// <returns></returns>
    private Selectable GetActiveSelectableUp(Selectable selectable, Selectable previousIterationSelectable = null)
    {
        // Same search as GetActiveSelectableDown, along the up links.
        if (selectable == previousIterationSelectable)
        {
            // if its the case we have a infinity loop and nothing has found
            return null;
        }
        if (selectable.navigation.selectOnUp != null)
        {
            if (!selectable.navigation.selectOnUp.interactable
                || !selectable.navigation.selectOnUp.enabled
                || !selectable.navigation.selectOnUp.gameObject.activeInHierarchy
                )
            {
                if (!selectable.navigation.selectOnUp.Equals(_selectable))
                {

                    if (selectable.navigation.selectOnUp == previousIterationSelectable)
                    {
                        return null;
                    }
                    return GetActiveSelectableUp(selectable.navigation.selectOnUp, selectable);
                }
            }

        }

        if (selectable.navigation.selectOnUp == null || selectable.navigation.selectOnUp.Equals(_selectable))
        {
            return null;
        }

        return selectable.navigation.selectOnUp;
    }

    /// <summary>
    /// find the Selectable left that is interactable - this also skips the not active and not interactable Selectables
    /// </summary>
    /// <param name="selectable"></param>
    /// <param name="previousIterationSelectable"></param>
    /// <returns></returns>
    private Selectable GetActiveSelectableLeft(Selectable selectable, Selectable previousIterationSelectable = null)
    {
        // Same search as GetActiveSelectableDown, along the left links.
        if (selectable == previousIterationSelectable)
        {
            // if its the case we have a infinity loop and nothing has found
            return null;
        }
        if (selectable.navigation.selectOnLeft != null)
        {
            if (!selectable.navigation.selectOnLeft.interactable
                || !selectable.navigation.selectOnLeft.enabled
                || !selectable.navigation.selectOnLeft.gameObject.activeInHierarchy)
            {
                if (!selectable.navigation.selectOnLeft.Equals(_selectable))
                {
                    if (selectable.navigation.selectOnLeft.Equals(previousIterationSelectable))
                    {
                        return null;
                    }

                    return GetActiveSelectableLeft(selectable.navigation.selectOnLeft, selectable);
                }
            }

        }

        if (selectable.navigation.selectOnLeft == null || selectable.navigation.selectOnLeft.Equals(_selectable))
        {
            return null;
        }

        return selectable.navigation.selectOnLeft;
    }

    /// <summary>
    /// find the Selectable right that is interactable - this also skips the not active and not interactable Selectables
    /// </summary>
    /// <param name="selectable"></param>
    /// <param name="previousIterationSelectable"></param>
    /// <returns></returns>
    private Selectable GetActiveSelectableRight(Selectable selectable, Selectable previousIterationSelectable = null)
    {
        // Same search as GetActiveSelectableDown, along the right links.
        if (selectable == previousIterationSelectable)
        {
            // if its the case we have a infinity loop and nothing has found
            return null;
        }

        if (selectable.navigation.selectOnRight != null)
        {
            if (!selectable.navigation.selectOnRight.interactable
                || !selectable.navigation.selectOnRight.enabled
                || !selectable.navigation.selectOnRight.gameObject.activeInHierarchy
                )
            {
                if (!selectable.navigation.selectOnRight.Equals(_selectable))
                {
                    if (selectable.navigation.selectOnRight.Equals(previousIterationSelectable))
                    {
                        return null;
                    }

                    return GetActiveSelectableRight(selectable.navigation.selectOnRight, selectable);
                }
            }
        }

        if (selectable.navigation.selectOnRight == null || selectable.navigation.selectOnRight.Equals(_selectable))
        {
            return null;
        }

        return selectable.navigation.selectOnRight;
    }

    private void Update()
    {
        // Selectable raises no event when interactable changes, so the flag is compared with last
        // frame's value each frame.
        if (_interactiongEnabledLastFrame != _selectable.interactable)
        {
            _interactiongEnabledLastFrame = _selectable.interactable;
            if (_selectable.interactable)
            {
                // Stops a pending opposite run started from OnEnable, so it cannot undo this one a
                // frame later.
                ResetDisableCoroutine();
                Coroutiner.Start(RewiredNavigationInteractionEnabled());
            }
            else
            {
                ResetEnableCoroutine();
                Coroutiner.Start(RewiredNavigationInteractionDisabled());
            }
        }
    }
}
