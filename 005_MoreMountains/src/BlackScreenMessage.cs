/*
 * Shows one of two full-screen messages through a single UI view for a limited real-time span.
 * ShowBlackScreen turns on the chosen panel, records which one it was, and starts a coroutine that
 * branches on that record. The thanks panel pauses the game and then returns to the main menu. The
 * later-in-game panel only blocks player input and freezes characters until the view hides again.
 */
using MoreMountains.CorgiEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackScreenMessage : DG.Util.Singleton<BlackScreenMessage>
{
    public enum ScreenMessage
    {
        laterInGame,
        Thanks
    }

    [SerializeField]
    private float _activeTime = 5f;

    [SerializeField]
    private Doozy.Engine.UI.UIView _uiView;
    [SerializeField]
    private GameObject _laterInGameScreen;
    [SerializeField]
    private GameObject _thanksScreen;

    private ScreenMessage _currentActiveScreen;

    /// <summary>
    /// A timeActive of exactly -1, the default, means use _activeTime; any other value, 0 included,
    /// is used as the duration in seconds. A value outside the enum hits the default branch, which
    /// leaves both panels and _currentActiveScreen as they were.
    /// </summary>
    public void ShowBlackScreen(ScreenMessage screen, float timeActive = -1f)
    {
        switch (screen)
        {
            case ScreenMessage.laterInGame:
                _laterInGameScreen.SetActive(true);
                _thanksScreen.SetActive(false);
                _currentActiveScreen = ScreenMessage.laterInGame;
                break;
            case ScreenMessage.Thanks:
                _laterInGameScreen.SetActive(false);
                _thanksScreen.SetActive(true);
                _currentActiveScreen = ScreenMessage.Thanks;
                break;
            default:
                break;
        }

        StartCoroutine(ActiveCoroutine(timeActive));
    }

    private IEnumerator ActiveCoroutine(float timeActive = -1f)
    {
        // All waits use real time, so they still elapse while the game is paused in the thanks
        // branch. Example: Thanks with the default time shows after 0.1 s, pauses at 0.6 s and
        // asks for the main menu at 5.6 s.
        yield return new WaitForSecondsRealtime(0.1f);

        if (_currentActiveScreen == ScreenMessage.Thanks)
        {
            _uiView.Show(false);
            yield return new WaitForSecondsRealtime(0.5f);
            MoreMountains.CorgiEngine.GameManager.Instance.InvokePauseGame();
            if (timeActive != -1)
            {
                yield return new WaitForSecondsRealtime(timeActive);
            }
            else
            {
                yield return new WaitForSecondsRealtime(_activeTime);
            }
            // The menu return is requested while still paused; the view is hidden and the game
            // resumed 0.1 s later.
            GoBackToMainMenu();
            yield return new WaitForSecondsRealtime(0.1f);
            _uiView.Hide(true);
            MoreMountains.CorgiEngine.GameManager.Instance.InvokeResumeGame();
        }
        else
        {
            _uiView.Show(false);
            BGInputManager.Instance.DisablePlayerInput();
            LevelManager.Instance.FreezeCharacters();
            if (timeActive != -1)
            {
                yield return new WaitForSecondsRealtime(timeActive);
            }
            else
            {
                yield return new WaitForSecondsRealtime(_activeTime);
            }
            _uiView.Hide(false);
            BGInputManager.Instance.EnablePlayerInput();
            LevelManager.Instance.UnFreezeCharacters();
        }

        yield return null;
    }

    public void GoBackToMainMenu()
    {
        MoreMountains.CorgiEngine.GameManager.Instance.ReturnToMainMenu();
    }

    [ContextMenu("DEBUGShowLaterInGame")]
    public void DEBUGShow1()
    {
        ShowBlackScreen(ScreenMessage.laterInGame, -1);
    }

    [ContextMenu("DEBUGShowThanks")]
    public void DEBUGShow2()
    {
        ShowBlackScreen(ScreenMessage.Thanks, -1);
    }
}
