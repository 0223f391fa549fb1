/*
 * Game-over menu with two buttons. Restart resets the music, restarts the level and reinitializes
 * the HUD after the level manager's respawn delay. Exit asks for confirmation before returning to
 * the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.SimpleLocalization;
using Doozy.Engine.UI;
using Doozy.Engine.UI.Settings;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameOverMenuController : MonoBehaviour
{
    [SerializeField] private UIButton _buttonRestart;
    [SerializeField] private UIButton _buttonExitToMainMenu;

    private void Start()
    {
        _buttonExitToMainMenu.OnClick.OnTrigger.Event.RemoveAllListeners();
        _buttonExitToMainMenu.OnClick.OnTrigger.Event.AddListener(OnExitToMainMenuClick);

        _buttonRestart.OnClick.OnTrigger.Event.RemoveAllListeners();
        _buttonRestart.OnClick.OnTrigger.Event.AddListener(OnRestartClick);
    }

    private void OnRestartClick()
    {
        PersistentSingleton<SoundManager>.Instance.TurnOffAllSoundsMusic();
        PersistentSingleton<SoundManager>.Instance.PlayIngameMusic();
        // Both coroutines run on this component and start together. The HUD reset waits
        // RespawnDelay seconds of scaled time, so a delay of 2 fires about 2 seconds after the
        // click.
        StartCoroutine(Singleton<LevelManager>.Instance.SoloModeRestart());
        StartCoroutine(HideGameOverWithDelay(Singleton<LevelManager>.Instance.RespawnDelay));
    }

    private void OnExitToMainMenuClick()
    {
        // The title is empty and only the confirm callback is supplied; the second callback is
        // null.
        PersistentSingleton<UIController>.Instance.OpenConfirmationDialogPanel("", LocalizationManager.Localize("MENUS.ModalWindow.ConfirmBackToMainMenu"), () => { PersistentSingleton<GameManager>.Instance.ReturnToMainMenu(); }, null);
    }

    private IEnumerator HideGameOverWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        PersistentSingleton<HUDController>.Instance.InitHUD();
    }
}
