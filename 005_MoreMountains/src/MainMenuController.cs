/*
 * Binds the main menu's quit and credits buttons. Credits fades the camera out over half a second
 * and opens the credits menu from the fade's callback. Quit asks for confirmation through the UI
 * controller's dialog and calls Application.Quit only from the confirm callback.
 */
using Assets.SimpleLocalization;
using Doozy.Engine;
using Doozy.Engine.UI;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// i.  controller script for main menu options
/// </summary>
public class MainMenuController : MonoBehaviour
{
    [SerializeField] private UIButton _buttonOptions;
    [SerializeField] private UIButton _buttonCredits;
    [SerializeField] private UIButton _buttonQuit;

    private void Start()
    {
        _buttonQuit.Button.onClick.RemoveAllListeners();
        _buttonQuit.Button.onClick.AddListener(OnQuitClick);

        _buttonCredits.Button.onClick.RemoveAllListeners();
        _buttonCredits.Button.onClick.AddListener(OnCreditsClick);
    }

    private void OnCreditsClick()
    {
        PersistentSingleton<HUDController>.Instance.FadeOutCamera(0.5f, () => 
        { 
            Singleton<CreditsController>.Instance.OpenCreditsMenu(); 
        }, true, false);
    }

    private void OnQuitClick()
    {
        PersistentSingleton<UIController>.Instance.OpenConfirmationDialogPanel("", LocalizationManager.Localize("MENUS.ModalWindow.ConfirmExitGame"), Quit, null, true, false);
    }

    private void Quit()
    {
        // Has no effect when running inside the Unity editor.
        Application.Quit();
    }
}
