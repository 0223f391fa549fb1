/*
 * Checks the pause flow end to end: a pause button press stops time, marks the game and character
 * paused, switches the sound state to the menu and pauses the ambience loop. Resume undoes each of
 * these, while Main Menu waits for the confirmation popup's Accept before leaving the level.
 * Leaving restores the time scale, moves the UI graph to its back-to-main-menu node and loads the
 * loading screen.
 */
using System.Linq;
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 29: the pause button pauses the level and its looped sounds, the pause menu resumes them or, once confirmed, goes
/// back to the main menu.
/// </summary>
public class PauseTests : PlayerLevelTestBase
{
	private UIButton m_Resume, m_MainMenu;
	private GraphController m_Graph;

	/// <summary>The level with the player's pause ability, the pause menu, and the UI's graph and confirmation popup.</summary>
	private void CreatePausableLevel()
	{
		GameObject prefab = UnityHost.CreatePrefab("ConfirmationPopup", typeof(UIPopup));
		UIPopup popup = prefab.GetComponent<UIPopup>();
		foreach (string part in new[] { "Title", "Message", "Accept", "Cancel" })
		{
			GameObject child = new GameObject(part, typeof(TextMeshProUGUI));
			child.transform.SetParent(prefab.transform);
			if (part == "Title" || part == "Message") popup.Data.Labels.Add(child);
			else popup.Data.Buttons.Add(child.AddComponent<UIButton>());
		}
		// The popup is registered under the same name the dialog window is given below, and its
		// children are added in order, so Buttons[0] is Accept and Buttons[1] is Cancel.
		UIPopupManager.Database["ConfirmationPopup"] = prefab;

		CreateLevel();
		UnityHost.Build(() =>
		{
			m_Player.gameObject.AddComponent<BGCharacterPause>();
			ConfirmationDialogWindow dialog = Create<ConfirmationDialogWindow>();
			SetField(dialog, "_popupName", "ConfirmationPopup");
			UIController ui = Create<UIController>();
			SetField(ui, "_confirmationDialogPanel", dialog);
			SetField(ui, "_graphControler", m_Graph = Create<GraphController>());
			PauseMenuController menu = Create<PauseMenuController>();
			SetField(menu, "_buttonResume", m_Resume = Create<UIButton>());
			SetField(menu, "_buttonReloadCheckpoint", Create<UIButton>());
			SetField(menu, "_buttonMainMenu", m_MainMenu = Create<UIButton>());
		});
		// The pause ability is added after the player exists, so the abilities are cached again
		// and the input manager is set so the ability can read the pause button.
		m_Player.CacheAbilities();
		m_Player.SetInputManager();
		UnityHost.Step();
		// set by the level's start
		GameManager.Instance.IsIngame = true;
	}

	private void PressPause()
	{
		// The button state is set directly instead of going through input, and one step lets the
		// pause ability react to it.
		m_Input.PauseButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
		UnityHost.Step();
	}

	[Fact]
	public void PauseButton_StopsTheLevelAndItsLoops_ResumeRestoresThem_MainMenuOnlyAfterConfirming()
	{
		CreatePausableLevel();
		// an ambience loop in the level
		SoundAmbient ambience = null;
		UnityHost.Build(() => ambience = Create<SoundAmbient>());
		ambience.AmbientSfxName = "birds_loop";
		UnityHost.Step();
		// Exactly one posted sound event must belong to the ambience object; that event is the
		// loop whose paused and stopped flags are checked.
		AkPostedEvent loop = AkSoundEngine.Posted.Values.Single(e => e.GameObject == ambience.gameObject);

		PressPause();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameManager.Instance.Paused);
		Assert.Equal(CharacterStates.CharacterConditions.Paused, m_Player.ConditionState.CurrentState);
		Assert.Equal("menu", AkSoundEngine.States["game_scene"]);
		Assert.True(loop.Paused);

		m_Resume.ExecuteClick();
		UnityHost.RunFrames(3);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameManager.Instance.Paused);
		Assert.Equal(CharacterStates.CharacterConditions.Normal, m_Player.ConditionState.CurrentState);
		Assert.Equal("level", AkSoundEngine.States["game_scene"]);
		Assert.False(loop.Paused || loop.Stopped);

		PressPause();
		m_MainMenu.ExecuteClick();
		UnityHost.RunFrames(60);
		// Sixty frames after Main Menu the game is still in the level and paused, because nothing
		// happens until the popup is accepted.
		Assert.True(GameManager.Instance.IsIngame && GameManager.Instance.Paused);
		UIPopup popup = Object.FindObjectsOfType<UIPopup>().Single(p => p.IsVisible);
		popup.Data.Buttons[0].ExecuteClick();
		Assert.True(UnityHost.RunUntil(() => !GameManager.Instance.IsIngame, 120));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameManager.Instance.Paused);
		Assert.Equal("BackToMainMenu", m_Graph.ActiveNodeName);
		// One more step is needed after the graph change before the loading screen becomes the
		// active scene.
		UnityHost.Step();
		Assert.Equal("LoadingScreen", SceneManager.GetActiveScene().name);
		Assert.Empty(UnityHost.Exceptions);
	}
}
