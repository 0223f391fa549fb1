/*
 * Shows and auto-hides the in-game HUD message popups. System, place, time-zone, objective,
 * ability-notification and boss-name messages each use a fixed popup, while unlocked-unlockable
 * messages use a popup fetched by name from UIPopupManager. ShowMessage first hides the same kind
 * of message instantly, then rewires the popup's show-start event so the text and the auto-hide
 * timer begin only once showing starts, and finally parents and shows the popup. Each timer handle
 * sits in a per-kind Coroutine field so HideMessage can cancel it. A LevelEnd engine event stops
 * every coroutine, destroys queued popups and hides all fixed popups instantly.
 */
using System.Collections;
using Fungus;
using TMPro;
using UnityEngine;
using Doozy.Engine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class HUDMessagesController : MonoBehaviour, MMEventListener<CorgiEngineEvent>
{
    /// <summary>
    /// Seconds each kind stays up after its show starts, before the auto-hide fires.
    /// </summary>
    [SerializeField] float _timeToAutohideUnlockedMessage = 5f;
    [SerializeField] float _timeToAutohideSystemMessage = 4f;
    [SerializeField] float _timeToAutohideAreaMessage = 4f;
    [SerializeField] float _timeToAutohideTimeZoneMessage = 4f;
    [SerializeField] float _timeToAutohideObjectiveMessage = 4f;
    [SerializeField] float _timeToAutohideBossNameMessage = 2f;
    [SerializeField] float _timeToAutohideAbilitiesNotification = 4f;

    /// <summary>
    /// Most popups are parented here; boss names go to _unhiddenTargetParent, matching the way they
    /// bypass the HUD-hidden check in ShowMessage.
    /// </summary>
    [SerializeField] RectTransform _targetParent;
    [SerializeField] RectTransform _unhiddenTargetParent;

    [SerializeField][Header("Messages popup fields")] UIPopup _systemMessagePopup;
    [SerializeField] Writer _systemMessageWritter;

    [SerializeField] UIPopup _placeMessagePopup;
    [SerializeField] TextMeshProUGUI _placeNameText;
    [SerializeField] TextMeshProUGUI _placeDescriptionText;

    [SerializeField] UIPopup _timeZoneMessagePopup;
    [SerializeField] Writer _timeZoneMessageWritter;

    [SerializeField] UIPopup _objectiveMessagePopup;
    [SerializeField] Writer _objectiveMessageWritter;

    [SerializeField] UIPopup _abilitiesNotificationPopup;
    [SerializeField] Animator _abilitiesNotificationButton;

    [SerializeField] UIPopup _bossNameMessagePopup;
    [SerializeField] TextMeshProUGUI _bossNameText;

    /// <summary>
    /// Handles of the auto-hide timers, one per fixed popup, stored so a new message or HideMessage
    /// can stop the old timer before it hides the replacement. The handles are not cleared when a
    /// timer finishes on its own.
    /// </summary>
    private Coroutine _placeMessageHideCoroutine;

    private Coroutine _systemMessageHideCoroutine;
    private Coroutine _timeZoneMessageHideCoroutine;
    private Coroutine _objectiveMessageHideCoroutine;
    private Coroutine _abilitiesMessageHideCoroutine;
    private Coroutine _bossNameMessageHideCoroutine;

    /// <summary>
    /// The subscription follows the enabled state, so while disabled this component does not
    /// receive LevelEnd and keeps its popups.
    /// </summary>
    void OnEnable()
    {
        this.MMEventStartListening<CorgiEngineEvent>();
    }

    void OnDisable()
    {
        this.MMEventStopListening<CorgiEngineEvent>();
    }

    public void ShowMessage(HUDMessagesTypes type, string text, string secondaryText = "")
    {
        // The notification button's animator is switched between controller and keyboard art on
        // every call, whatever the message type.
        IngameButtonReference ingameButton = _abilitiesNotificationButton.gameObject.GetComponent<IngameButtonReference>();
        if (PersistentSingleton<BGInputManager>.Instance.IsControllerConnected())
        {
            _abilitiesNotificationButton.runtimeAnimatorController = ingameButton.ControllerAnimator;
        }
        else
        {
            _abilitiesNotificationButton.runtimeAnimatorController = ingameButton.KeyboardAnimator;
        }

        // Every type except BossName is dropped without notice while the HUD messages view is
        // hidden or hiding, so boss names still appear when the rest of the HUD is down.
        if (type != HUDMessagesTypes.BossName)
        {
            if (PersistentSingleton<HUDController>.Instance.HUDMessages.IsHidden || PersistentSingleton<HUDController>.Instance.HUDMessages.IsHiding)
            {
                return;
            }
        }
            
        switch (type)
        {
            case HUDMessagesTypes.SystemMesage:
                // Hiding instantly first also stops the previous timer, so an old countdown cannot
                // close the new message early.
                HideMessage(HUDMessagesTypes.SystemMesage, true);
                // Listeners are cleared before adding so only this call's text and timer run at
                // show start; otherwise lambdas from earlier messages would fire too.
                _systemMessagePopup.ShowBehavior.OnStart.Event.RemoveAllListeners();
                _systemMessagePopup.ShowBehavior.OnStart.Event.AddListener(() =>
                {
                    // The timer starts at show start rather than on Show. With the default 4 s,
                    // the popup hides about 4 s after its show begins, whether or not the Writer
                    // has finished typing.
                    _systemMessageHideCoroutine = AutohidePopup(_systemMessagePopup, _timeToAutohideSystemMessage);
                    StartCoroutine(_systemMessageWritter.Write(text));
                });
                // The parent is set on every show because popups of this class are not all placed
                // under the same parent.
                _systemMessagePopup.ParentTransformTarget = _targetParent;
                _systemMessagePopup.Show();
                break;

            case HUDMessagesTypes.PlaceMessage:
                HideMessage(HUDMessagesTypes.PlaceMessage, true);
                _placeMessagePopup.ShowBehavior.OnStart.Event.RemoveAllListeners();
                _placeMessagePopup.ShowBehavior.OnStart.Event.AddListener(() =>
                {
                    _placeNameText.text = text;
                    _placeMessageHideCoroutine = AutohidePopup(_placeMessagePopup, _timeToAutohideAreaMessage);
                });
                _placeMessagePopup.ParentTransformTarget = _targetParent;
                _placeMessagePopup.Show();
                break;

            case HUDMessagesTypes.BossName:
                HideMessage(HUDMessagesTypes.BossName, true);
                _bossNameMessagePopup.ShowBehavior.OnStart.Event.RemoveAllListeners();
                _bossNameMessagePopup.ShowBehavior.OnStart.Event.AddListener(() =>
                {
                    _bossNameText.text = text;
                    _bossNameMessageHideCoroutine = AutohidePopup(_bossNameMessagePopup, _timeToAutohideBossNameMessage);
                });
                // Boss names go under the parent that stays visible when the HUD messages are
                // hidden.
                _bossNameMessagePopup.ParentTransformTarget = _unhiddenTargetParent;
                _bossNameMessagePopup.Show();
                break;

            case HUDMessagesTypes.TimeZoneMessage:
                HideMessage(HUDMessagesTypes.TimeZoneMessage, true);
                _timeZoneMessagePopup.ShowBehavior.OnStart.Event.RemoveAllListeners();
                _timeZoneMessagePopup.ShowBehavior.OnStart.Event.AddListener(() =>
                {
                    _timeZoneMessageHideCoroutine = AutohidePopup(_timeZoneMessagePopup, _timeToAutohideTimeZoneMessage);
                    StartCoroutine(_timeZoneMessageWritter.Write(text));
                });
                _timeZoneMessagePopup.ParentTransformTarget = _targetParent;
                _timeZoneMessagePopup.Show();
                break;

            case HUDMessagesTypes.UnlockedUnlockable:
                // Fetched from UIPopupManager rather than held in a field, so there is no stored
                // timer and no earlier popup of this kind is hidden first.
                UIPopup popup = UIPopupManager.GetPopup("UnlockedUnlockableMessage");
                // This listener is added without clearing the event first.
                popup.ShowBehavior.OnStart.Event.AddListener(() =>
                {
                    // The returned handle is discarded, so HideMessage cannot cancel this timer;
                    // only StopAllCoroutines in ResetAllMessages does.
                    AutohidePopup(popup, _timeToAutohideUnlockedMessage);
                    if (popup.gameObject.GetComponent<IngameButtonReference>() != null)
                    {
                        ingameButton = popup.gameObject.GetComponent<IngameButtonReference>();
                        // The popup's own button reference picks its prompt art, when the popup
                        // has one.
                        ingameButton.SetProperAnimator();
                    }

                    PersistentSingleton<SoundManager>.Instance.PlaySound("journal_pop_up", gameObject);
                });
                // The text goes into the popup's first label through its data, set before showing.
                popup.Data.SetLabelsTexts(new string[] { text });

                // Shown through the manager with the popup's own AddToPopupQueue setting and under
                // _targetParent.
                UIPopupManager.ShowPopup(popup, popup.AddToPopupQueue, false, _targetParent);
                break;

            case HUDMessagesTypes.ObjectiveMessage:
                HideMessage(HUDMessagesTypes.ObjectiveMessage, true);
                _objectiveMessagePopup.ShowBehavior.OnStart.Event.RemoveAllListeners();
                _objectiveMessagePopup.ShowBehavior.OnStart.Event.AddListener(() =>
                {
                    _objectiveMessageHideCoroutine = AutohidePopup(_objectiveMessagePopup, _timeToAutohideObjectiveMessage);
                    StartCoroutine(_objectiveMessageWritter.Write(text));
                });
                _objectiveMessagePopup.ParentTransformTarget = _targetParent;
                _objectiveMessagePopup.Show();
                break;

            case HUDMessagesTypes.AbilityNotification:
                HideMessage(HUDMessagesTypes.AbilityNotification, true);
                _abilitiesNotificationPopup.ShowBehavior.OnStart.Event.RemoveAllListeners();
                _abilitiesNotificationPopup.ShowBehavior.OnStart.Event.AddListener(() =>
                {
                    _abilitiesMessageHideCoroutine = AutohidePopup(_abilitiesNotificationPopup, _timeToAutohideAbilitiesNotification);
                });
                // The text is set before Show here, unlike the place and boss-name messages, which
                // set it at show start.
                _abilitiesNotificationPopup.Data.SetLabelsTexts(new string[] { text });
                _abilitiesNotificationPopup.ParentTransformTarget = _targetParent;
                _abilitiesNotificationPopup.Show();
                break;
        }
    }

    /// <summary>
    /// Cancels a kind's pending auto-hide and hides its popup; instantAction true skips the hide
    /// animation, as used when ShowMessage replaces a message. BossName and UnlockedUnlockable have
    /// no case here, so calls for them do nothing.
    /// </summary>
    public void HideMessage(HUDMessagesTypes type, bool instantAction = false)
    {
        switch (type)
        {
            case HUDMessagesTypes.SystemMesage:
                // Only the system popup is hidden inside the handle check. Because handles are not
                // cleared when timers end, this branch runs after the first system message; before
                // that, the call leaves the popup as it is.
                if (_systemMessageHideCoroutine != null)
                {
                    StopCoroutine(_systemMessageHideCoroutine);
                    _systemMessageHideCoroutine = null;
                    _systemMessagePopup.Hide(instantAction);
                }
                break;

            case HUDMessagesTypes.PlaceMessage:
                if (_placeMessageHideCoroutine != null)
                {
                    StopCoroutine(_placeMessageHideCoroutine);
                    _placeMessageHideCoroutine = null;
                }
                _placeMessagePopup.Hide(instantAction);
                break;

            case HUDMessagesTypes.TimeZoneMessage:
                if (_timeZoneMessageHideCoroutine != null)
                {
                    StopCoroutine(_timeZoneMessageHideCoroutine);
                    _timeZoneMessageHideCoroutine = null;
                }
                _timeZoneMessagePopup.Hide(instantAction);
                break;

            case HUDMessagesTypes.ObjectiveMessage:
                if (_objectiveMessageHideCoroutine != null)
                {
                    StopCoroutine(_objectiveMessageHideCoroutine);
                    _objectiveMessageHideCoroutine = null;
                }
                _objectiveMessagePopup.Hide(instantAction);
                break;

            case HUDMessagesTypes.AbilityNotification:
                if (_abilitiesMessageHideCoroutine != null)
                {
                    StopCoroutine(_abilitiesMessageHideCoroutine);
                    _abilitiesMessageHideCoroutine = null;
                }
                _abilitiesNotificationPopup.Hide(instantAction);
                break;
        }
    }

    /// <summary>
    /// Returns the handle so callers can store it and stop it later.
    /// </summary>
    Coroutine AutohidePopup(UIPopup popup, float time)
    {
        return StartCoroutine(HideCoroutine(popup, time));
    }

    IEnumerator HideCoroutine(UIPopup popup, float time)
    {
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the message stays on
        // screen.
        yield return new WaitForSeconds(time);
        popup.Hide();
    }

    void ResetAllMessages()
    {
        // Stops every coroutine started on this component, including auto-hide timers and Writer
        // typing started through StartCoroutine here.
        StopAllCoroutines();
        // Destroys each queued popup's object, then clears the queue so no destroyed popup is left
        // in it.
        for (int i = UIPopupManager.PopupQueue.Count - 1; i >= 0; i--)
        {
            Destroy(UIPopupManager.PopupQueue[i].Popup.gameObject);

        }
        UIPopupManager.PopupQueue.Clear();

        // Hides every fixed popup instantly, whether or not it is showing.
        _systemMessagePopup.Hide(true);
        _placeMessagePopup.Hide(true);
        _timeZoneMessagePopup.Hide(true);
        _objectiveMessagePopup.Hide(true);
        _abilitiesNotificationPopup.Hide(true);
        _bossNameMessagePopup.Hide(true);
    }

    public virtual void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
    {
        switch (corgiEngineEvent.EventType)
        {
            case CorgiEngineEventTypes.LevelEnd:
                ResetAllMessages();
                break;
        }
    }
}
