using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// This script will be put on each prefab button inside a content panel
public class InGameGenericContentEntry : MonoBehaviour
{
    // Button reference
    [SerializeField]
    private Button _button;

    // Label to display name of the unlockable
    [SerializeField]
    private TextMeshProUGUI _text;

    // Indicator of when the unlockable is new
    [SerializeField]
    private GameObject _newUnlockedIcon;

    // New unlock flag
    private bool _isNewUnlock;

    // Holder for the unlockable content associated with the button
    private GenericUnlockableContent _content;

    // The caller which will display all information related to this button content
    private InGameGenericController _contentController;

    public Button Button => _button;

    public GenericUnlockableContent Content => _content;

    /// <summary>
    /// Initializes the content button with necessary labels and listeners
    /// </summary>
    public void Initialize(string text, GenericUnlockableContent content, InGameGenericController contentController, Navigation navigation)
    {
        // Falls back to the Button on this GameObject when the serialized reference was left
        // empty.
        if (_button == null)
        {
            _button = GetComponent<Button>(); 
        }

        _text.text = text;

        _button.onClick.AddListener(OnButtonClick);

        _content = content;
        _contentController = contentController;
        _button.navigation = navigation;

        // The new-unlock marker always starts hidden; only SetNewUnlock turns it on.
        _newUnlockedIcon.SetActive(false);
    }

    public void SetUnlocked(bool unlocked)
    {
        gameObject.SetActive(unlocked);
    }

    /// <summary>
    /// The parameter is the new-unlock state: true shows the marker, false hides it.
    /// </summary>
    public void SetNewUnlock(bool seen)
    {
        _newUnlockedIcon.SetActive(seen);
        _isNewUnlock = seen;
    }

    /// <summary>
    /// Handles button click event, sending a message to the caller to display the right content and
    /// sending a message that the unlockable has indeed been seen
    /// </summary>
    private void OnButtonClick()
    {
        _contentController.PopulateContent(_content);

        // Only the first click after an unlock hides the marker and sends MarkAsSeen; later clicks
        // only repopulate the content.
        if (_isNewUnlock)
        {
            SetNewUnlock(false);
            MMEventManager.TriggerEvent(new UnlockablesEvent(_content.ID, UnlockableEventType.MarkAsSeen, true));
        }
    }
}
