/*
 * Shows a shared confirm dialog by fetching a named UIPopup, with one or two buttons, and wiring
 * its buttons to caller callbacks. It also manages UI focus around the popup. ShowPopUp records
 * the currently selected object, and a hide-finished listener restores it when the popup closes.
 * While the popup is open, Update pulls selection back to its default button if focus leaves the
 * popup's buttons. Each click handler hides the popup, clears m_Popup and then runs the caller's
 * callback.
 */
using UnityEngine;
using UnityEngine.Events;
using Doozy.Engine.UI;
using Assets.SimpleLocalization;

public class ConfirmationDialogWindow : MonoBehaviour
{
    [SerializeField] private string _popupName;
    [SerializeField] private string _popupNameSingleOption;

    /// <summary>
    /// Selection captured when the popup opens; reselected by SelectPrevioslySelectedOnHide after
    /// the hide animation finishes.
    /// </summary>
    private GameObject _previouslySelectedElement;
    /// <summary>
    /// Set per call from ShowPopUp. While true, Update keeps focus inside the popup, and
    /// OnAcceptClick leaves the restore listener in place.
    /// </summary>
    private bool SelectPreviousOnHide;

    UIPopup m_Popup;

    public void ShowPopUp(string Tittle, string message, UnityAction AcceptCallback, UnityAction CancelCallback, bool selectPreviousSelectableWhenClosing = true, bool singleOptionWindow = false)
    {
        if (singleOptionWindow)
            m_Popup = UIPopup.GetPopup(_popupNameSingleOption);
        else
            m_Popup = UIPopup.GetPopup(_popupName);

        if (m_Popup == null)
        {
            Debug.LogError("Popup named " + _popupName + " couldn't be found");
            return;
        }

        // Clears listeners left by an earlier ShowPopUp on the same popup, so restore handlers
        // don't stack up across calls.
        m_Popup.HideBehavior.OnFinished.Event.RemoveAllListeners();

        //Record the previous selected game object
        _previouslySelectedElement = UIView.UnityEventSystem.currentSelectedGameObject;
        SelectPreviousOnHide = selectPreviousSelectableWhenClosing;
        m_Popup.HideBehavior.OnFinished.Event.AddListener(SelectPrevioslySelectedOnHide);
        m_Popup.AutoSelectButtonAfterShow = true;

        m_Popup.Data.SetLabelsTexts(Tittle, message);
        m_Popup.Data.SetButtonsLabels(LocalizationManager.Localize("MENUS.ModalWindow.Accept"), LocalizationManager.Localize("MENUS.ModalWindow.Cancel"));

        if (singleOptionWindow)
        {
            // The single-option layout has only button 0, which acts as Accept and gets the
            // initial selection.
            m_Popup.SelectedButton = m_Popup.Data.Buttons[0].gameObject;
            m_Popup.Data.SetButtonsCallbacks(() => OnAcceptClick(AcceptCallback));
        }
        else
        {
            // With two buttons, Accept is index 0 and Cancel index 1, so Cancel starts selected.
            m_Popup.SelectedButton = m_Popup.Data.Buttons[1].gameObject;
            m_Popup.Data.SetButtonsCallbacks(() => OnAcceptClick(AcceptCallback), () => OnCancelClick(CancelCallback));
        }
        
        m_Popup.Show(false);
    }

    private void Update()
    {
        // Runs only while a popup is visible and the caller asked for selection restore.
        if (SelectPreviousOnHide && m_Popup && !m_Popup.IsHidden)
        {
            if (m_Popup.Data.HasButtons)
            {
                bool found = false;
                // The loop body is empty: the increment clause ORs each button's IsSelected into
                // found and stops at the first selected button.
                for (int i = 0; i < m_Popup.Data.Buttons.Count && !found; found |= m_Popup.Data.Buttons[i].IsSelected, i++) { }

                if (!found)
                {
                    //Get the current selected game object
                    if (_previouslySelectedElement == null)
                        _previouslySelectedElement = UIView.UnityEventSystem.currentSelectedGameObject;

                    //Select the button
                    UIView.UnityEventSystem.SetSelectedGameObject(m_Popup.SelectedButton);
                }
            }
        }
    }

    private void OnAcceptClick(UnityAction AcceptCallback)
    {
        // Without the restore flag, the listener is removed before hiding, so the earlier
        // selection isn't reselected. OnCancelClick doesn't do this, so cancelling always
        // restores.
        if (!SelectPreviousOnHide)
            m_Popup.HideBehavior.OnFinished.Event.RemoveListener(SelectPrevioslySelectedOnHide);

        m_Popup.Hide(false);
        // m_Popup is cleared before the callback runs. A callback that calls ShowPopUp again
        // therefore keeps its new popup reference, and Update stops acting on the closed one.
        m_Popup = null;

        if (AcceptCallback != null)
            AcceptCallback();
    }

    private void OnCancelClick(UnityAction CancelCallback)
    {
        m_Popup.Hide(false);
        m_Popup = null;

        if (CancelCallback != null)
            CancelCallback();
    }

    private void SelectPrevioslySelectedOnHide()
    {
        if (_previouslySelectedElement != null)
            UIView.UnityEventSystem.SetSelectedGameObject(_previouslySelectedElement);
    }
}
