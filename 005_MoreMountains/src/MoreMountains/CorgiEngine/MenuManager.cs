/*
 * Switches between the menu panels and routes the pause button while no level is being played.
 * Each Show or Back method asks the UIScreenManager on the same object to open a panel's Animator
 * with its button group. It also records which back Button, if any, the pause input should press
 * on that panel. Update polls the pause button only outside gameplay, so there a press acts as
 * "back" by firing the stored button's onClick. Start must run before any navigation call, because
 * it fetches the screen manager they all use.
 */
using System;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
    public class MenuManager : Singleton<MenuManager>
    {
        [Header("Menus")]
        public GameObject MainMenu;
        public GameObject MainMenuButtons;
        public GameObject OptionsMenu;
        public GameObject OptionsMenuButtons;
        public Button OptionsMenuBackButton;
        public GameObject DeveloperMenu;
        public GameObject DeveloperMenuButtons;
        public Button DeveloperMenuBackButton;

        public GameObject StartMenu;
        public GameObject StartMenuButtons;
        public Button StartMenuBackButton;
        public GameObject ProfileMenu;
        public GameObject ProfileMenuButtons;
        public Button ProfileMenuBackButton;
        
        [Header("Cursor")]
        public GameObject CursorObject;
        [Header("Profile")]
        public Text CurrentProfileName;
        
        private UIScreenManager _screenManager;
        /// <summary>
        /// The button BackAction presses; null on the main menu, where a pause press does nothing.
        /// </summary>
        private Button _backButton;
        
        
        // Start is called before the first frame update
        public void Start () {
            // Navigation methods dereference this without a check, so none may run before Start.
            _screenManager = GetComponent<UIScreenManager>();
        }

        public void Update () {
            if (!GameManager.Instance.IsIngame) {
                HandleInput();
            }
        }

        protected void HandleInput () {
            // ButtonDown holds only on the frame of the press, so holding the button triggers one
            // back step, not one per frame.
            if (InputManager.Instance.PauseButton.State.CurrentState.Equals(MMInput.ButtonStates.ButtonDown)) {
                TriggerPause();
            }
        }
        
        protected void TriggerPause () {
            // Outside gameplay pause means "back"; in game the same input toggles between pause
            // and resume through GameManager.
            if (!GameManager.Instance.IsIngame) {
                Debug.Log("back");
                BackAction();
                return;
            }
            if (GameManager.Instance.Paused) {
                GameManager.Instance.InvokeResumeGame();
            } else {
                GameManager.Instance.InvokePauseGame();
            }
        }

        #region Navigation

        public void ShowMainMenu () {
            _screenManager.OpenPanel(MainMenu.GetComponent<Animator>(), MainMenuButtons);
            _backButton = null;
        }

        public void ShowStartMenuFromProfileMenu () {
            _screenManager.OpenPanel(StartMenu.GetComponent<Animator>(), StartMenuButtons);
            _backButton = StartMenuBackButton;
        }

        public void ShowOptionsMenuFromMainMenu () {
            _screenManager.OpenPanel(OptionsMenu.GetComponent<Animator>(), OptionsMenuButtons);
            _backButton = OptionsMenuBackButton;
        }

        public void ShowStartMenuFromMainMenu () {
            _screenManager.OpenPanel(StartMenu.GetComponent<Animator>(), StartMenuButtons);
            _backButton = StartMenuBackButton;
        }
        
        public void ShowProfileMenuFromMainMenu () {
            _screenManager.OpenPanel(ProfileMenu.GetComponent<Animator>(), ProfileMenuButtons);
            _backButton = ProfileMenuBackButton;
        }
        
        
        
        public void ShowOptionsMenuFromIngame () {
            // Ingame variants raise the screen manager's menu level before opening, and the Back
            // methods lower it, so every Show…FromIngame call needs one matching Back call to keep
            // the level balanced.
            _screenManager.IncreaseMenuLevel();
            _screenManager.OpenPanel(OptionsMenu.GetComponent<Animator>(), OptionsMenuButtons);
            _backButton = OptionsMenuBackButton;
        }

        public void ShowDeveloperMenuFromIngameMenu () {
            _screenManager.IncreaseMenuLevel();
            _screenManager.OpenPanel(DeveloperMenu.GetComponent<Animator>(), DeveloperMenuButtons);
            _backButton = DeveloperMenuBackButton;
        }

        public void BackToMenuFromOptionsMenu () {
            _screenManager.DecreaseMenuLevel();
            _screenManager.OpenPanel(MainMenu.GetComponent<Animator>(), MainMenuButtons);
            _backButton = null;
        }
        public void BackToIngameMenuFromDeveloperMenu () {
            _screenManager.DecreaseMenuLevel();
            _screenManager.OpenPanel(MainMenu.GetComponent<Animator>(), OptionsMenuButtons);
            _backButton = null;
        }

        /// <summary>
        /// Invokes the stored button's onClick rather than navigating directly, so a pause press
        /// runs whatever handler that button has. For example, in the options menu it fires
        /// OptionsMenuBackButton.
        /// </summary>
        public void BackAction () {
            if (_backButton != null) {
                _backButton.onClick.Invoke();
            }
        }
        #endregion

    }
}
