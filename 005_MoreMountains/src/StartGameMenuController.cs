/*
 * Sets up the start menu's Continue and New Game buttons. Each time the view shows, CheckSaveGame
 * enables or disables Continue based on whether a save exists, and picks the default selected
 * button. Continue fades the camera out and then continues the game. New Game asks for
 * confirmation through the shared dialog when a save exists; otherwise it starts immediately. Both
 * paths go through a 0.5 second camera fade with the GameManager action passed as the callback.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using Doozy.Engine.UI;
using UnityEngine.EventSystems;
using MoreMountains.Tools;
using Assets.SimpleLocalization;

public class StartGameMenuController : MonoBehaviour
{
    [SerializeField] private UIView _UIView;
    [SerializeField] private UIButton _buttonContinue;
    [SerializeField] private UIButton _buttonNewGame;

    /// <summary>
    /// Cached by CheckSaveGame so OnStartNewGameClick knows whether starting would overwrite a
    /// save.
    /// </summary>
    private bool _saveGameSlotInUse = false;

    private void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        _UIView.ShowBehavior.OnStart.Event.AddListener(CheckSaveGame);

        // Select listeners on Continue are removed and not replaced, so selecting it triggers no
        // configured event.
        _buttonContinue.OnSelected.OnTrigger.Event.RemoveAllListeners();
        _buttonContinue.OnClick.OnTrigger.Event.RemoveAllListeners();
        _buttonContinue.OnClick.OnTrigger.Event.AddListener(OnContinueClick);
        _buttonNewGame.OnClick.OnTrigger.Event.RemoveAllListeners();
        _buttonNewGame.OnClick.OnTrigger.Event.AddListener(OnStartNewGameClick);
    }

    private void CheckSaveGame()
    {
        if (SaveLoad.DoesSaveGameExists())
        {
            _buttonContinue.EnableButton();
            _saveGameSlotInUse = true;
            // With a save, Continue becomes the view's default selection; without one, focus goes
            // to New Game, because Continue is disabled.
            _UIView.SelectedButton = _buttonContinue.gameObject;
        }
        else
        {
            _buttonContinue.DisableButton();
            _saveGameSlotInUse = false;
            _UIView.SelectedButton = _buttonNewGame.gameObject;
        }
    }

    private void OnContinueClick()
    {
        PersistentSingleton<HUDController>.Instance.FadeOutCamera(0.5f, PersistentSingleton<GameManager>.Instance.ContinueGame, true, false);
    }

    private void OnStartNewGameClick()
    {
        if (_saveGameSlotInUse)
        {
            // Empty title, StartNewGame on accept, no cancel action, no selection restore on
            // close, and the two-button layout.
            PersistentSingleton<UIController>.Instance.OpenConfirmationDialogPanel(
                "",
                LocalizationManager.Localize("MENUS.ModalWindow.OverwriteSaveGame"),
                StartNewGame,
                null,
                false,
                false
            );
        }
        else
        {
            StartNewGame();
        }
    }

    private void StartNewGame()
    {
        // Clears UI selection before the fade, so no menu button stays selected while the new game
        // loads.
        UIView.UnityEventSystem.SetSelectedGameObject(null);
        PersistentSingleton<HUDController>.Instance.FadeOutCamera(0.5f, PersistentSingleton<GameManager>.Instance.NewGame, true, false);
    }
}
