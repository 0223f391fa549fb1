/*
 * Wires the pause menu buttons through Doozy's UIButton trigger events and listens for a game
 * event message named "UnpauseGameFromMenu". Resume and that message both call
 * GameManager.InvokeResumeGame. Reload checkpoint resumes and then kills the first player, and
 * main menu asks for confirmation and then fades out before returning. The message listener added
 * in Start is removed in OnDestroy.
 */
using Assets.SimpleLocalization;
using Doozy.Engine;
using Doozy.Engine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// i.  controller script for pause menu
/// </summary>
public class PauseMenuController : MonoBehaviour
{
    [SerializeField] private UIButton _buttonResume;
    [SerializeField] private UIButton _buttonReloadCheckpoint;
    [SerializeField] private UIButton _buttonMainMenu;

    private void Start()
    {
        // add message listener for unpause 
        Message.AddListener<GameEventMessage>(OnMessage);

        _buttonResume.OnClick.OnTrigger.Event.RemoveAllListeners();
        _buttonResume.OnClick.OnTrigger.Event.AddListener(OnResumeClick);

        _buttonReloadCheckpoint.OnClick.OnTrigger.Event.RemoveAllListeners();
        _buttonReloadCheckpoint.OnClick.OnTrigger.Event.AddListener(OnReloadCheckpointClick);

        _buttonMainMenu.OnClick.OnTrigger.Event.RemoveAllListeners();
        _buttonMainMenu.OnClick.OnTrigger.Event.AddListener(OnMainMenuClick);
    }

    private void OnDestroy()
    {
        Message.RemoveListener<GameEventMessage>(OnMessage);
    }

    private void OnResumeClick()
    {
        PersistentSingleton<GameManager>.Instance.InvokeResumeGame();
    }

    private void OnReloadCheckpointClick()
    {
        // Resuming comes first, so the pause is lifted before the first player is killed;
        // Players[0] must exist and carry a BGCharacter.
        PersistentSingleton<GameManager>.Instance.InvokeResumeGame();

        BGCharacter player = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
        LevelManager.Instance.KillPlayer(player, "Reload checkpoint", true);
    }

    private void OnMainMenuClick()
    {
        PersistentSingleton<UIController>.Instance.OpenConfirmationDialogPanel("", LocalizationManager.Localize("MENUS.ModalWindow.ConfirmBackToMainMenu"), GoBackToMainMenu, null, false, false);
    }

    private void GoBackToMainMenu()
    {
        // ReturnToMainMenu is passed as the fade's completion callback, so the return starts only
        // after the half-second fade.
        PersistentSingleton<HUDController>.Instance.FadeOutCamera(0.5f, PersistentSingleton<GameManager>.Instance.ReturnToMainMenu, true, false);
    }

    private void OnMessage(GameEventMessage message)
    {
        if (message == null) return;
        if (message.EventName.Equals("UnpauseGameFromMenu"))
        {
            PersistentSingleton<GameManager>.Instance.InvokeResumeGame();
        }
    }
}
