/*
 * Runs the credits sequence. OpenCreditsMenu silences audio, loads the Credits scene through
 * Addressables in single mode and shows the view. The view's show-start handler fades the camera
 * in and starts the scrolling animation at _creditsSpeed. While _isOpen is set, Update watches
 * player 0 for button 4 and begins closing. Closing waits out any controller-disconnected popup,
 * fades out, hides the view, loads MainMenu additively and finally unloads Credits through the
 * handle kept from opening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Doozy.Engine.UI;
using TMPro;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using Rewired;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class CreditsController : Singleton<CreditsController>
{
    [SerializeField] float _creditsSpeed = 0.9f;
    [SerializeField] UIView _uiView;
    [SerializeField] Animator _animator;
    /// <summary>
    /// Kept from OpenCreditsMenu so BackToMenu_Coroutine can unload the same scene later.
    /// </summary>
    AsyncOperationHandle<SceneInstance> _Credits;

    /// <summary>
    /// Gates Update's input check and CloseCreditsMenu; it is set at show start and cleared before
    /// the fade-out.
    /// </summary>
    bool _isOpen;

    protected override void Awake()
    {
        base.Awake();
        _uiView.ShowBehavior.OnStart.Event.RemoveAllListeners();
        _uiView.ShowBehavior.OnStart.Event.AddListener(OnOpen);
        _uiView.HideBehavior.OnFinished.Event.RemoveAllListeners();
        _uiView.HideBehavior.OnFinished.Event.AddListener(OnClose);
    }

    private void OnOpen()
    {
        PersistentSingleton<HUDController>.Instance.FadeInCamera(1f, null, true);
        PersistentSingleton<UIController>.Instance.GoToNode("HideAll");

        // Both triggers are reset so that one left set by an earlier run cannot fire on the next
        // transition; speed is applied before the start trigger.
        _animator.ResetTrigger("StartCredits");
        _animator.ResetTrigger("StopCredits");
        _animator.SetFloat("Speed", _creditsSpeed);
        _animator.SetTrigger("StartCredits");

        _isOpen = true;
    }

    private void OnClose()
    {
        _isOpen = false;
        _animator.ResetTrigger("StartCredits");
        _animator.ResetTrigger("StopCredits");
        _animator.SetFloat("Speed", _creditsSpeed);
    }

    public void Update()
    {
        // Input is ignored while closed or while the disconnected-controller popup is up, so a
        // button press meant for that popup does not end the credits.
        if (!_isOpen || BGInputManager.IsControllerDisconnectedPopupVisible)
        {
            return;
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown(4))
        {
            CloseCreditsMenu();
        }
    }

    public void OpenCreditsMenu()
    {
        PersistentSingleton<SoundManager>.Instance.TurnOffAllSoundsMusic();
        PersistentSingleton<GameManager>.Instance.IsIngame = false;
        _Credits = Addressables.LoadSceneAsync("Credits", LoadSceneMode.Single, true, 100);
        PersistentSingleton<SoundManager>.Instance.SetMusicGameScene(MusicGameScenes.Menu);
        PersistentSingleton<SoundManager>.Instance.SetMusicState("Dream", "dream_off");

        _uiView.Show();
    }

    public void CloseCreditsMenu()
    {
        // Presses made after closing has begun are ignored, because the coroutine clears the flag.
        if (!_isOpen)
        {
            return;
        }

        StartCoroutine(CloseCredits_Coroutine());
    }

    IEnumerator CloseCredits_Coroutine()
    {
        // Closing is held until the disconnected-controller popup is gone, so the fade never
        // starts underneath it.
        yield return new WaitUntil(() => !BGInputManager.IsControllerDisconnectedPopupVisible);

        // Cleared before the fade so Update stops reacting to the close button during the
        // fade-out.
        _isOpen = false;
        // BackToMainMenu is passed as the fade-out's callback.
        PersistentSingleton<HUDController>.Instance.FadeOutCamera(1f, BackToMainMenu, true);
    }

    private void BackToMainMenu()
    {
        _uiView.Hide();
        PersistentSingleton<SoundManager>.Instance.TurnOffAllSoundsMusic();
        StartCoroutine(BackToMenu_Coroutine());
    }

    IEnumerator BackToMenu_Coroutine()
    {
        PersistentSingleton<UIController>.Instance.GoToNode("BackToMainMenu");
        // MainMenu is loaded additively so the Credits scene stays loaded until the new scene is
        // done; only then is Credits unloaded.
        AsyncOperationHandle<SceneInstance> _Handle = Addressables.LoadSceneAsync("MainMenu", LoadSceneMode.Additive, true, 100);

        while (!_Handle.IsDone)
        {
            yield return null;
        }

        Addressables.UnloadSceneAsync(_Credits, true);
    }
}
