/*
 * Gives UI buttons, menus and scene triggers one component with public methods to call, each
 * forwarding to a game singleton, a helper or a library call. The singletons are GameManager,
 * MenuManager, SoundManager, BGGUIManager, BGLevelManager, BGInputManager and HUDController. The
 * class keeps no state of its own, so methods can be called in any order, but every singleton they
 * reach must already exist. Screens that freeze characters are closed through methods that
 * schedule UnfreezeCharacters with a short delay. Light fades run as coroutines on GameManager, so
 * their lifetime follows GameManager rather than this component.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using Doozy.Engine;
using MoreMountains.Tools;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CommonFunctions : MonoBehaviour {

    /// <summary>
    /// Only writes a log line with a fixed message and the given event name; no event is raised.
    /// </summary>
    public void EventManager_TriggerEvent (string eventName){
        Debug.Log("TOTO SA NEMA VOLAT " + eventName);
    }
    public void PauseGame () {
        GameManager.Instance.InvokePauseGame ();
    }

    public void ResumeGame () {
        GameManager.Instance.InvokeResumeGame ();
    }

    public void GameManager_NewGame () {
        GameManager.Instance.NewGame ();
    }

    public void GameManager_ContinueGame () {
        GameManager.Instance.ContinueGame ();
    }

    public void GameManager_ReturnToMainMenu () {
        GameManager.Instance.ReturnToMainMenu ();
    }

    public void GameManager_Quit () {
        GameManager.Instance.Quit ();
    }

    /// <summary>
    /// The event name string must match the name the Doozy menu listens for. The menu is opened
    /// before the game is paused.
    /// </summary>
    public void ShowGainedEverlightMenu () {
        GameEventMessage.SendEvent("OpenGainedEverlightMenu");
        GameManager.Instance.InvokePauseGame ();
    }

    public void ShowGainedShardMenu () {
        GameEventMessage.SendEvent("OpenGainedShardMenu");
        GameManager.Instance.InvokePauseGame ();
    }

    public void GameUI_ShowNewAbility (int id) {
        // Invoke looks the method up by its name string, so renaming UnfreezeCharacters breaks
        // this without a compile error. Invoke runs on scaled time, so the call waits while
        // Time.timeScale is zero.
        Invoke("UnfreezeCharacters", 0.01f);
    }
    public void GameUI_HideNewAbility () {
        // The screen is hidden at once, and characters are unfrozen about 0.01 s later.
        BGGUIManager.Instance.HideNewAbility ();
        Invoke("UnfreezeCharacters", 0.01f);
    }

    public void GameUI_ShowHeartPieceScreen () {
        // Passes false as the single argument of ShowHeartPieceScreen.
        BGGUIManager.Instance.ShowHeartPieceScreen (false);
    }

    public void GameUI_HideHeartPieceScreen () {
        BGGUIManager.Instance.HideHeartPieceScreen ();
        Invoke("UnfreezeCharacters", 0.01f);
    }

    /// <summary>
    /// Target of the delayed Invoke calls above; it has no other caller in this class.
    /// </summary>
    private void UnfreezeCharacters()
    {
        BGLevelManager.Instance.UnFreezeAllCharacters();
    }

    public void Player_EnableMegastomp () {
        GameManager.Instance.GameEvents.UnlockMegastompAbility ();
    }

    public void Player_EnableWallJump () {
        GameManager.Instance.GameEvents.UnlockWallJumpingAbility ();
    }

    public void Player_EnableDoubleJump () {
        GameManager.Instance.GameEvents.UnlockDoubleJumpAbility ();
    }

    public void Player_EnableDash () {
        GameManager.Instance.GameEvents.UnlockDashAbility ();
    }

    public void Player_EnableBomb () {
        GameManager.Instance.GameEvents.UnlockBombAbility ();
    }

    public void Player_SetAncientInterfaceCrystalCollector (int value) {
        // Passes the integer unchanged to GameEvents; no range check is made here.
        GameManager.Instance.GameEvents.SetAncientInterfaceCrystalCollector (value);
    }

    public void Player_EnableEnergyLight () {
        GameManager.Instance.GameEvents.UnlockEnergyLight ();
    }

    public void MusicToggle () {
        SoundManager.Instance.MusicToggle ();
    }

    public void SoundsToggle () {
        SoundManager.Instance.SfxToggle ();
    }

    public void EnableSpecialAbilities () {
        GameManager.Instance.GameEvents.EnableAllSpecialAbilities ();
    }

    public void RestartLevel () {

    }

    public void Menu_DisableInput () {
        // Stops keyboard and gamepad navigation in the current EventSystem. No method in this
        // class sets it back to true.
        EventSystem.current.sendNavigationEvents = false;
    }

    public void MainMenu_ShowMainMenu () {
        MenuManager.Instance.ShowMainMenu ();
    }

    public void MainMenu_ShowOptionsMenu () {
        MenuManager.Instance.ShowOptionsMenuFromMainMenu ();
    }

    public void MainMenu_ShowStartMenu () {
        MenuManager.Instance.ShowStartMenuFromMainMenu ();
    }

    public void MainMenu_ShowProfileMenu () {
        MenuManager.Instance.ShowProfileMenuFromMainMenu ();
    }

    public void StartMenu_BackToMainMenu () {
        MenuManager.Instance.ShowMainMenu ();
    }

    public void OptionsMenu_SetMusicVolume (Slider slider) {
        // The slider value is read once, at the time of the call. The slider argument must not be
        // null.
        SoundManager.Instance.SetMusicVolume (slider.value);
    }

    public void OptionsMenu_SetSfxVolume (Slider slider) {
        SoundManager.Instance.SetSfxVolume (slider.value);
    }

    public void OptionsMenu_VSyncToggle () {
    }

    public void OptionsMenu_BackToMenu () {
        MenuManager.Instance.BackToMenuFromOptionsMenu ();
    }

    public void IngameMenu_ShowOptionsMenu () {
        MenuManager.Instance.ShowOptionsMenuFromIngame ();
    }

    public void IngameMenu_ShowDeveloperMenu () {
        MenuManager.Instance.ShowDeveloperMenuFromIngameMenu ();
    }

    public void DeveloperMenu_BackToIngameMenu () {
        MenuManager.Instance.BackToMenuFromOptionsMenu ();
    }

    public void DeveloperMenu_TakeSshotOnPauseToggle () {
        GameManager.Instance.TakeSshotOnPauseToggle ();
    }

    public void DeveloperMenu_HUDToggle () {
        BGGUIManager.Instance.HUDToggle ();
    }

    public void ProfileMenu_SelectProfile (int profileId) {
        GameManager.Instance.SetProfile (profileId);
    }

    public void ProfileMenu_BackToStartMenu () {
        MenuManager.Instance.ShowStartMenuFromProfileMenu ();
    }

    /// <summary>
    /// Runs only when the sprite's alpha is below 0.9. It first sets alpha to 0 and then fades the
    /// sprite to opaque white over 0.25 s. For example, alpha 0.5 goes to 0 and then fades to 1,
    /// while alpha 0.95 leaves the call doing nothing. The fade target is white, so any tint in the
    /// colour's RGB is replaced.
    /// </summary>
    public void TurnLightOn (GameObject go) {
        float fadeDuration = 0.25f;
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer> ();
        Color color = renderer.color;
        if (color.a < 0.9f) {
            color.a = 0;
            renderer.color = color;
            // The coroutine is started on GameManager, so disabling this component does not stop
            // the fade.
            GameManager.Instance.StartCoroutine (MMFade.FadeSprite (renderer, fadeDuration, new Color(1f, 1f, 1f, 1f), false));

            if (go.transform.childCount > 0) {
                // Only the first child is used. If any child exists, that first child must carry
                // LightColorAnimation.
                go.transform.GetChild (0).gameObject.GetComponent<LightColorAnimation>().FadeIn(fadeDuration);
            }
        }
    }

    /// <summary>
    /// Mirror of TurnLightOn, with a threshold of 0.1. It acts only when alpha is above 0.1, sets
    /// alpha to 1 and then fades to transparent white over 0.25 s.
    /// </summary>
    public void TurnLightOff (GameObject go) {
        float fadeDuration = 0.25f;
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer> ();
        Color color = renderer.color;
        if (color.a > 0.1f) {
            color.a = 1f;
            renderer.color = color;
            GameManager.Instance.StartCoroutine (MMFade.FadeSprite (renderer, fadeDuration, new Color(1f, 1f, 1f, 0f), false));

            if (go.transform.childCount > 0) {
                go.transform.GetChild (0).gameObject.GetComponent<LightColorAnimation>().FadeOut(fadeDuration);
            }
        }
    }

    // Sounds
    public void MenuButtonClick () {
        // Posts the Wwise event with this GameObject as the emitter.
        AkSoundEngine.PostEvent("menu_button_click", this.gameObject);
    }

    public void CameraPause () {
        // With ManualUpdate, ProCamera2D no longer updates by itself. CameraResume restores the
        // update type that BGLevelManager holds.
        BGLevelManager.Instance.Camera2d.UpdateType = UpdateType.ManualUpdate;
    }

    public void CameraResume () {
        BGLevelManager.Instance.Camera2d.UpdateType = BGLevelManager.Instance.CameraUpdateType;
    }

    public void MovePlayerOnPosition (GameObject go) {
        // Moves only the first player in the LevelManager list. The fall altitude is then reset to
        // the destination height, so fall tracking starts from the new position.
        LevelManager.Instance.Players[0].gameObject.transform.position = go.transform.position;
        LevelManager.Instance.Players[0].GetComponent<BGCorgiController>().ResetFallAltitude (go.transform.position.y);
    }

    public void FadeIn () {
        HUDController.Instance.FadeInCamera (0.5f, null, true);
    }

    public void FadeOut () {
        HUDController.Instance.FadeOutCamera (0.5f, null, true, false);
    }

    public void SetCameraOnPosition (GameObject objPosition) {
        // The camera's numeric boundaries are reset before the instant move to the object's
        // position.
        Helpers.ResetCameraNumericBoundaries (true);
        BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition (objPosition.transform.position);
    }

    public void ShowFungusDialog (string fungusBlock) {
        Helpers.ShowFungusDialog (fungusBlock, true, false);
    }

    public void DisablePlayerInput () {
        BGInputManager.Instance.DisablePlayerInput ();
    }

    public void EnablePlayerInput () {
        BGInputManager.Instance.EnablePlayerInput ();
    }

    public void EnableBossWorm () {
        // Looks the wrapper up by name and activates it only if it is found. If the object is
        // renamed, this becomes a silent no-op.
        GameObject bossWrapper = (GameObject)Helpers.Find ("BossFutureWrapper", typeof (GameObject));
        if (bossWrapper != null) {
            bossWrapper.SetActive (true);
        }
    }

    public void EnableObjectByName (string name) {
        Helpers.EnableObjectByName (name);
    }

    public void DisableObjectByName (string name) {
        Helpers.DisableObjectByName (name);
    }
}
