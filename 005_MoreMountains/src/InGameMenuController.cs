/*
 * Runs the tabbed in-game menu: wires each tab's toggle to open or close its content panel, cycles
 * tabs with player 0's left and right actions while the view is open, and closes through a named
 * game event on back or cancel. The view's show hook reselects the first tab and refreshes the
 * prompt icons; the hide hook clears IsOpen. Tab changes go through OnTabChanged, which keeps the
 * current index, the switch sound and the collapse control in step with the active tab. A
 * BackToMainMenu engine event resets every tab's content.
 */
using Doozy.Engine;
using Doozy.Engine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Rewired;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class InGameMenuController : MonoBehaviour, MMEventListener<CorgiEngineEvent>
{
    // Rewired action ids
    private const int CycleLeftActionId = 29;
    private const int CycleRightActionId = 27;
    private const int BackActionId = 36;
    private const int CancelActionId = 4;

    [SerializeField]
    private UIView _UIview;

    [Tooltip("A list of tabs in order, which consist of a UItoggle and the content to show when selected")]
    [SerializeField]
    private List<InGameMenuTabs> _inGameMenuTabsList;

    // Prompt buttons icons to show based on the input type currently being used
    [SerializeField]
    private DifferentPlatformsIcons[] _navigationButtonsIcons;

    [SerializeField]
    private string _journalOpenSfxName;

    [SerializeField]
    private string _journalCloseSfxName;

    [SerializeField]
    private string _journalSwitchTabSfxName;

    [SerializeField]
    private string _journalBrowsingSfxName;

    [SerializeField]
    private string _journalAcceptSfxName;

    [SerializeField]
    private string _journalSelectSfxName;

    [SerializeField]
    private GameObject _collapseControl;

    /// <summary>
    /// Index of the highlighted tab. Cycling wraps it, and OnTabChanged resyncs it when a tab is
    /// chosen some other way.
    /// </summary>
    private int _tabListCurrentIndex;

    public bool IsOpen { get; private set; }

    /// <summary>
    /// Initialize runs here so every toggle is wired and the first tab is on before the view is
    /// first shown.
    /// </summary>
    void Awake()
    {
        IsOpen = false;

        // Registered once for the object's lifetime and removed in OnDestroy, unlike the engine
        // listener, which follows enable and disable.
        Message.AddListener<GameEventMessage>(OnMessage);

        _UIview.ShowBehavior.OnStart.Event.AddListener(OnStartShowView);
        _UIview.HideBehavior.OnStart.Event.AddListener(OnStartHideView);

        Initialize();
    }

    // Start listening for events
    private void OnEnable()
    {
        this.MMEventStartListening<CorgiEngineEvent>();
    }

    // Stop listening for events
    private void OnDisable()
    {
        this.MMEventStopListening<CorgiEngineEvent>();
    }

    private void OnDestroy()
    {
        Message.RemoveListener<GameEventMessage>(OnMessage);
    }

    // Update is called once per frame
    void Update()
    {
        // Input is polled only while the view is open, so the menu's buttons do nothing when it is
        // closed.
        if (IsOpen)
        {
            if (ReInput.players.GetPlayer(0).GetButtonDown(CycleLeftActionId))
            {
                ChangeTabLeft();
            };

            if (ReInput.players.GetPlayer(0).GetButtonDown(CycleRightActionId))
            {
                ChangeTabRight();
            };

            if (ReInput.players.GetPlayer(0).GetButtonDown(BackActionId) ||
                    ReInput.players.GetPlayer(0).GetButtonDown(CancelActionId))
            {
                // Closing is requested by event name rather than by hiding the view directly, so
                // the hide hook runs through the normal view flow.
                GameEventMessage.SendEvent("CloseInGameMenu");
            }
        }
    }

    /// <summary>
    /// Initializes the controller with the necessary collectible pairs and buttons reference
    /// </summary>
    public void Initialize()
    {
        for (int i = 0; i < _inGameMenuTabsList.Count; i++)
        {
            // A copy is needed because the lambdas below capture variables. Capturing i would make
            // every callback see its final value, equal to Count, and index past the end.
            int index = i;

            _inGameMenuTabsList[index].TabContent.CloseContent();

            // Clearing listeners before adding them makes Initialize safe to call again without
            // stacking duplicate callbacks.
            _inGameMenuTabsList[index].UIToggle.OnValueChanged.RemoveAllListeners();
            _inGameMenuTabsList[index].UIToggle.OnValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    _inGameMenuTabsList[index].TabContent.OpenContent();
                }
                else
                {
                    _inGameMenuTabsList[index].TabContent.CloseContent();
                }
            });
            _inGameMenuTabsList[index].UIToggle.OnSelected.OnToggleOff.Event.RemoveAllListeners();
            // Toggling a tab off routes through OnTabChanged with that tab, which reopens its
            // content if the toggle is still on.
            _inGameMenuTabsList[index].UIToggle.OnSelected.OnToggleOff.Event.AddListener(() =>
            {
                OnTabChanged(_inGameMenuTabsList[index]);
            });
        }

        // Requires at least one tab; the first one starts switched on.
        _inGameMenuTabsList[0].UIToggle.IsOn = true;
    }

    public void Reset()
    {
        foreach (InGameMenuTabs tab in _inGameMenuTabsList)
        {
            tab.TabContent.Reset();
        }
    }

    /// <summary>
    /// Wraps to the start: with 3 tabs, index 2 becomes 0. Only the EventSystem selection moves
    /// here.
    /// </summary>
    public void ChangeTabRight()
    {
        _tabListCurrentIndex++;
        if (_tabListCurrentIndex >= _inGameMenuTabsList.Count)
        {
            _tabListCurrentIndex = 0;
        }
        UIView.UnityEventSystem.SetSelectedGameObject(_inGameMenuTabsList[_tabListCurrentIndex].UIToggle.gameObject);
    }

    /// <summary>
    /// Wraps to the end: with 3 tabs, index 0 becomes 2.
    /// </summary>
    public void ChangeTabLeft()
    {
        _tabListCurrentIndex--;
        if (_tabListCurrentIndex < 0)
        {
            _tabListCurrentIndex = _inGameMenuTabsList.Count - 1;
        }
        UIView.UnityEventSystem.SetSelectedGameObject(_inGameMenuTabsList[_tabListCurrentIndex].UIToggle.gameObject);
    }

    /// <summary>
    /// This is just to make sure that the right content is opened when the last tab
    /// is toggled off
    /// </summary>
    /// <param name="activeTab"> the active tab after tab change</param>
    private void OnTabChanged(InGameMenuTabs activeTab)
    {
        // InGameMenuTabs is a class without an Equals override, so this matches the same tab
        // instance. Each match reopens the content if the toggle is on, submits and clicks the
        // toggle, stores the index and plays the switch sound.
        for (int i = 0; i < _inGameMenuTabsList.Count; i++)
        {
            if (_inGameMenuTabsList[i].Equals(activeTab))
            {
                if (_inGameMenuTabsList[i].UIToggle.IsOn)
                {
                    _inGameMenuTabsList[i].TabContent.OpenContent();
                }

                _inGameMenuTabsList[i].UIToggle.Toggle.OnSubmit(null);
                _inGameMenuTabsList[i].UIToggle.ExecuteClick();

                _tabListCurrentIndex = i;

                PersistentSingleton<SoundManager>.Instance.PlaySound(_journalSwitchTabSfxName, gameObject);
            }
        }

        // The collapse control's visibility follows the flag of the tab just activated.
        if (activeTab.Collapseable)
        {
            _collapseControl.SetActive(true);
        }
        else
        {
            _collapseControl.SetActive(false);
        }
    }

    /// <summary>
    /// Every opening of the menu starts on the first tab, whatever was active when it was last
    /// closed.
    /// </summary>
    private void SelectDefaultTab()
    {
        _tabListCurrentIndex = 0;
        OnTabChanged(_inGameMenuTabsList[_tabListCurrentIndex]);
        UIView.UnityEventSystem.SetSelectedGameObject(_inGameMenuTabsList[_tabListCurrentIndex].UIToggle.gameObject);

    }

    /// <summary>
    /// Initialization for when the menu is open
    /// </summary>
    private void OnStartShowView()
    {
        IsOpen = true;

        for (int i = 0; i < _navigationButtonsIcons.Length; i++)
        {
            _navigationButtonsIcons[i].ShowProperIcon();
        }

        SelectDefaultTab();

        PersistentSingleton<SoundManager>.Instance.PlaySound(_journalOpenSfxName, gameObject);
    }

    /// <summary>
    /// Initialization for when the menu is closed
    /// </summary>
    private void OnStartHideView()
    {
        IsOpen = false;

        PersistentSingleton<SoundManager>.Instance.PlaySound(_journalCloseSfxName, gameObject);
    }

    private void OnMessage(GameEventMessage message)
    {
        // Only "UnpauseGameFromMenu" is acted on; every other message is ignored.
        if (message == null) return;

        if (message.EventName.Equals("UnpauseGameFromMenu"))
        {
            GameManager.Instance.InvokeResumeGame();
        }
    }

    /// <summary>
    /// Only BackToMainMenu matters here; it calls each tab content's Reset hook.
    /// </summary>
    public void OnMMEvent(CorgiEngineEvent eventType)
    {
        if (eventType.EventType == CorgiEngineEventTypes.BackToMainMenu)
        {
            Reset();
        }
    }

    /// <summary>
    /// Simple class to hold a collectible control list of unlockables and the respective button
    /// </summary>
    [System.Serializable]
    public class InGameMenuTabs
    {
        public UIToggle UIToggle;

        public InGameMenuTabContent TabContent;

        /// <summary>
        /// Defaults to true, so a tab shows the collapse control unless it is unchecked in the
        /// inspector.
        /// </summary>
        public bool Collapseable = true;
    }
}
