/*
 * Shows a popup while a key remap is waited on, with a visible countdown from 5 to 0 that starts
 * when the show animation begins. When the popup finishes hiding, the countdown stops and the
 * selection from before opening is restored. HidePopUp stops the timer immediately.
 */
using System.Collections;
using Assets.SimpleLocalization;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class ListenToKeyRemapPopupController : MonoBehaviour
{
    [SerializeField] private UIPopup _popup;
    [SerializeField] private TextMeshProUGUI _TimerText;
    private GameObject _previouslySelectedElement;
    private Coroutine _timerCoroutine;

    public void ShowPopUp(string Tittle, string message)
    {
        if (_popup == null)
        {
            Debug.LogError("Popup not set");
            return;
        }

        // Resets the display to 5 before the countdown restarts, so a reopened popup doesn't show
        // the last value.
        _TimerText.text = "" + 5;

        // Replacing rather than adding listeners means repeated ShowPopUp calls start one timer
        // per show, not one per call.
        _popup.ShowBehavior.OnStart.Event.RemoveAllListeners();
        _popup.ShowBehavior.OnStart.Event.AddListener(StartTimer);
        _popup.HideBehavior.OnFinished.Event.RemoveAllListeners();
        _popup.HideBehavior.OnFinished.Event.AddListener(SelectPrevioslySelectedOnHide);
        // Only the message is passed to the popup. Tittle isn't used.
        _popup.Data.SetLabelsTexts(message);

        _previouslySelectedElement = UIView.UnityEventSystem.currentSelectedGameObject;
        _popup.Show(false);
    }

    public void HidePopUp()
    {
        if (_popup != null)
        {
            StopAllCoroutines();
            _popup.Hide(false);
        }
    }

    private void StartTimer()
    {
        StartCoroutine(Timer());
    }

    private IEnumerator Timer()
    {
        for (int i = 1; i <= 5; i++)
        {
            // Uses real time, so the countdown keeps running even when Time.timeScale is 0. The
            // labels go 4, 3, 2, 1, 0 over five seconds.
            yield return new WaitForSecondsRealtime(1);
            _TimerText.text = "" + (5 - i );
        }
    }

    private void SelectPrevioslySelectedOnHide()
    {
        StopAllCoroutines();

        if (_previouslySelectedElement != null)
            UIView.UnityEventSystem.SetSelectedGameObject(_previouslySelectedElement);
    }
}
