/*
 * A single collectibles list entry, registered and initialized by CollectiblesController, which
 * sets its locked and new-unlock state. Selecting it asks the controller to show either the locked
 * placeholder or the entry's content. An unlocked entry still marked new clears its marker and
 * broadcasts a MarkAsSeen UnlockablesEvent; the controller uses that event to update its
 * new-unlock sets, category header and tab icon. Clicking moves focus to the content scrollbar.
 */
using UnityEngine;
using TMPro;
using Doozy.Engine.UI;
using Doozy.Engine.UI.Base;
using Assets.SimpleLocalization;
using MoreMountains.Tools;
using UnityEngine.UI;
public class CollectiblesEntry : MonoBehaviour
{
    [SerializeField] private UIButton _UIbutton;
    [SerializeField] private Selectable _contentScrollbar;
    [SerializeField] private LocalizedTextMeshProUGUI _localizedKey;
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private GameObject _newUnlockedIcon;
    [SerializeField] private GameObject _unlockedGraphic;
    [SerializeField] private GameObject _lockedGraphic;
    [SerializeField] private string _contentID;
    private bool _isUnlocked;
    private bool _isNewUnlock;
    private CollectiblesController _contentController;

    public Button Button => _UIbutton.Button;
    public string EntryName => _text.text;
    public string ContentID => _contentID;

    public void Initialize(CollectiblesController contentController)
    {
        if (_UIbutton == null)
        {
            _UIbutton = GetComponent<UIButton>();
        }

        _UIbutton.OnSelected.Enabled = true;
        // Listeners are cleared before being added, so calling Initialize again does not stack
        // duplicate handlers.
        _UIbutton.OnSelected.OnTrigger.Event.RemoveAllListeners();
        _UIbutton.OnSelected.OnTrigger.Event.AddListener(OnButtonSelected);

        _UIbutton.Button.onClick.RemoveAllListeners();
        _UIbutton.Button.onClick.AddListener(OnButtonClicked);

        _contentController = contentController;
        // The new marker starts hidden. The controller's Initialize sets the real state on
        // LevelReady.
        _newUnlockedIcon.SetActive(false);
    }

    public void SetUnlocked(bool unlocked)
    {
        _isUnlocked = unlocked;
        _unlockedGraphic.SetActive(unlocked);
        _lockedGraphic.SetActive(!unlocked);
    }

    /// <summary>
    /// A true argument shows the new marker and false hides it.
    /// </summary>
    public void SetNewUnlock(bool seen)
    {
        _newUnlockedIcon.SetActive(seen);
        _isNewUnlock = seen;
    }

    private void OnButtonSelected()
    {
        if (!_isUnlocked)
        {
            _contentController.PopulateDefaultLockedContent();
        }
        else
        {
            _contentController.PopulateContent(_contentID);

            if (_isNewUnlock)
            {
                SetNewUnlock(false);
                MMEventManager.TriggerEvent(new UnlockablesEvent(_contentID, UnlockableEventType.MarkAsSeen, true, 1));
            }
                
  
        }
    }

    private void OnButtonClicked()
    {
        // Focus moves only when the scrollbar is active and enabled, so a hidden scrollbar is
        // never selected.
        if (_contentScrollbar.isActiveAndEnabled)
        {
            UIComponentBase<UIView>.UnityEventSystem.SetSelectedGameObject(_contentScrollbar.gameObject);
        }
        
    }
}
