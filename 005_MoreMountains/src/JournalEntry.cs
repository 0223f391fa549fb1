using UnityEngine;
using TMPro;
using UnityEngine.UI;
using MoreMountains.Tools;
using Doozy.Engine.UI;

// This script will be put on each prefab button inside a content panel
public class JournalEntry : MonoBehaviour
{
    // Button reference
    [SerializeField]
    private UIButton _UIbutton;

    [SerializeField]
    private Selectable _contentScrollbar;

    // Indicator of when the unlockable is new
    [SerializeField]
    private GameObject _newUnlockedIcon;

    [SerializeField]
    private GameObject _unlockedGraphic;

    [SerializeField]
    private GameObject _lockedGraphic;

    [SerializeField]
    private string _contentID;

    // New unlock flag
    private bool _isNewUnlock;

    // Holder for the unlockable content associated with the button
    private JournalUnlockableContent _content;

    // The caller which will display all information related to this button content
    private JournalController _contentController;

    private bool _isUnlocked;

    public Button Button => _UIbutton.Button;

    public string ContentID => _contentID;

    /// <summary>
    /// Initializes the content button with necessary labels and listeners
    /// </summary>
    public void Initialize(JournalController contentController)
    {
        if (_UIbutton == null)
        {
            _UIbutton = GetComponent<UIButton>();
        }
        // Selection events are enabled so that moving the cursor onto an entry, not only clicking
        // it, shows its content.
        _UIbutton.OnSelected.Enabled = true;
        // Listeners are cleared before adding, so calling Initialize again does not stack
        // handlers.
        _UIbutton.OnSelected.OnTrigger.Event.RemoveAllListeners();
        _UIbutton.OnSelected.OnTrigger.Event.AddListener(OnButtonSelected);

        _UIbutton.Button.onClick.RemoveAllListeners();
        _UIbutton.Button.onClick.AddListener(OnButtonClicked);

        _contentController = contentController;

        _newUnlockedIcon.SetActive(false);
    }

    public void SetUnlocked(bool unlocked)
    {
        _isUnlocked = unlocked;
        _unlockedGraphic.SetActive(unlocked);
        _lockedGraphic.SetActive(!unlocked);
    }

    public void SetNewUnlock(bool seen)
    {
        _newUnlockedIcon.SetActive(seen);
        _isNewUnlock = seen;
    }

    /// <summary>
    /// Handles button selection event, sending a message to the caller to display the right content and
    /// sending a message that the unlockable has indeed been seen
    /// </summary>
    private void OnButtonSelected()
    { 
        // Locked entries show the shared locked placeholder and are never marked as seen.
        if (!_isUnlocked)
        {
            _contentController.PopulateDefaultLockedContent();

            return;
        }

        _contentController.PopulateContent(_contentID);

        // Marking happens on selection, so passing over a new entry with the cursor is enough to
        // clear its marker.
        if (_isNewUnlock)
        {
            SetNewUnlock(false);
            MMEventManager.TriggerEvent(new UnlockablesEvent(_contentID, UnlockableEventType.MarkAsSeen, true));
        }
    }

    private void OnButtonClicked()
    {
        // Clicking moves selection to the content scrollbar so the text can be scrolled. Nothing
        // happens while the scrollbar is inactive.
        if (_contentScrollbar.isActiveAndEnabled)
        {
            UIView.UnityEventSystem.SetSelectedGameObject(_contentScrollbar.gameObject);
        }
    }
}
