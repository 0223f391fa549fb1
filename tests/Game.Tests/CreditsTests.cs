/*
 * Two tests drive end-of-game screens through their scene-built components. CreditsTests builds
 * the persistent UI, the HUD's fade and lives, the credits view and the main menu. It clicks
 * Credits, checks that the Credits scene loads and the credits animation starts, then presses a
 * Rewired button to go back until the main menu is loaded again. EndGameTests sets up nine
 * one-time artifact unlockables, a confirmation popup prefab, the level and the end-game managers.
 * Confirming the end plays the ending timeline, and the completed achievements are recorded
 * through a static callback, first with no artifacts unlocked and then with all nine.
 */
using System.Collections.Generic;
using System.Linq;
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using JALVIBEX.ConsoleManagers;
using JALVIBEX.ConsoleManagers.Achievements;
using JALVIBEX.ConsoleManagers.User;
using MoreMountains.CorgiEngine;
using Rewired;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 36: the credits roll from the main menu and cancel back to it.
/// </summary>
public class CreditsTests : GameTestBase
{
	[Fact]
	public void MainMenuCredits_LoadTheCreditsScene_CancelFadesBackToTheMainMenu()
	{
		MenuWorld.Boot();
		GraphController graph = null;
		UIButton credits = null;
		UIView view = null;
		Animator animator = null;
		UnityHost.Build(() =>
		{
			// The graph controller is set on the UI controller, so the test can follow the menu
			// flow by its active node name.
			UIController ui = Create<UIController>("UI");
			SetField(ui, "_graphControler", graph = ui.gameObject.AddComponent<GraphController>());
			HUDController hud = Create<HUDController>("HUD");
			hud.FadeOverlayImage = Create<Image>("Fade");
			hud.FadeOverlayImage.transform.SetParent(hud.transform);
			hud.FadeOverlayImage.gameObject.AddComponent<CanvasGroup>();
			GameObject lives = new GameObject("Lives");
			lives.transform.SetParent(hud.transform);
			new GameObject("Life").transform.SetParent(lives.transform);
			SetField(hud, "_livesInfoContainer", lives);
			// the credits view sits in the persistent UI canvas
			CreditsController creditsMenu = new GameObject("Credits").AddComponent<CreditsController>();
			creditsMenu.transform.SetParent(ui.transform);
			SetField(creditsMenu, "_uiView", view = creditsMenu.gameObject.AddComponent<UIView>());
			SetField(creditsMenu, "_animator", animator = creditsMenu.gameObject.AddComponent<Animator>());
			MainMenuController menu = Create<MainMenuController>();
			SetField(menu, "_buttonOptions", Create<UIButton>());
			SetField(menu, "_buttonCredits", credits = Create<UIButton>());
			SetField(menu, "_buttonQuit", Create<UIButton>());
		});
		UnityHost.Step();
		// Set to true first, so the check after the click shows that opening the credits clears
		// it.
		GameManager.Instance.IsIngame = true;

		credits.ExecuteClick();
		// The credits scene has up to 100 frames to become the active scene.
		Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == "Credits", 100));
		Assert.False(GameManager.Instance.IsIngame);
		Assert.Equal("HideAll", graph.ActiveNodeName);
		Assert.True(animator.GetBool("StartCredits"));

		ReInput.players.GetPlayer(0).StandInPressButton(4);
		Assert.True(UnityHost.RunUntil(() => graph.ActiveNodeName == "BackToMainMenu", 100));
		Assert.True(view.IsHidden);
		// The Credits scene then has at most 10 more frames to unload, after the view has hidden
		// and the graph has reached BackToMainMenu.
		Assert.True(UnityHost.RunUntil(() => !SceneManager.GetSceneByName("Credits").isLoaded, 10));
		Assert.True(SceneManager.GetSceneByName("MainMenu").isLoaded);
		Assert.Empty(UnityHost.Exceptions);
	}
}

/// <summary>
/// Job 36: at the end of the game, confirming the ending plays it and awards the achievement that the
/// artifacts collected decide.
/// </summary>
public class EndGameTests : PlayerLevelTestBase
{
	/// <summary>
	/// The achievement callback and the popup database are reached through their types, so they are
	/// reset here before the base teardown; otherwise they would carry into the next test.
	/// </summary>
	public override void Dispose()
	{
		AchievementsManager.OnAchievementCompleted = null;
		UIPopupManager.Database.Clear();
		base.Dispose();
	}

	/// <summary>
	/// The id is used for both the object's name and its content id; the entry also gets a button
	/// and a "New" icon object.
	/// </summary>
	private static CollectiblesEntry Entry(string id)
	{
		CollectiblesEntry entry = Create<CollectiblesEntry>(id);
		entry.gameObject.AddComponent<UIButton>();
		SetField(entry, "_contentID", id);
		SetField(entry, "_newUnlockedIcon", new GameObject("New"));
		return entry;
	}

	private static void AcceptDialog()
	{
		// Single throws unless exactly one popup is visible. The click goes to its first button,
		// and the prefab's list puts Accept first.
		Object.FindObjectsOfType<UIPopup>().Single(p => p.IsVisible).Data.Buttons[0].ExecuteClick();
	}

	[Fact]
	public void EndGameConfirmation_AwardsTheEndingOfTheArtifactsCollected()
	{
		UnityHost.IsEditor = true;
		string[] artifacts = Enumerable.Range(1, 9).Select(i => "Artifact" + i).ToArray();
		UnlockablesDataBase unlockables = ScriptableObject.CreateInstance<UnlockablesDataBase>();
		// The list holds Artifact1 to Artifact9, each unlockable only once; none is unlocked at
		// the start.
		unlockables.unlockables = artifacts.Select(id => new Unlockable { ID = id, UnlockableType = UnlockableTypes.OneTime }).ToList();
		// The database is registered under this resource path before InitializeUnlockablesDataBase
		// is called.
		UnityHost.Resources["Unlockables/UnlockablesDataBase"] = unlockables;
		UnlockablesManager.InitializeUnlockablesDataBase();
		// The popup is stored under the same name that the dialog is given as _popupName further
		// down.
		GameObject popup = UIPopupManager.Database["ConfirmationPopup"] = UnityHost.CreatePrefab("ConfirmationPopup", typeof(UIPopup));
		foreach (string button in new[] { "Accept", "Cancel" })
		{
			popup.GetComponent<UIPopup>().Data.Buttons.Add(UnityHost.CreatePrefab(button, typeof(UIButton)).GetComponent<UIButton>());
		}
		CreateLevel();
		EndGameTrigger trigger = null;
		PlayableDirector ending = null;
		UnityHost.Build(() =>
		{
			CreateRoot();
			Create<ConsoleUserManager>();
			Create<AchievementsManager>();
			Create<CutScenesManager>();
			CutSceneHandleRegister handle = Create<CutSceneHandleRegister>("EndGameGoodEnding");
			SetField(handle, "_id", CutScenesID.EndGameGoodEnding);
			SetField(handle, "_timeline", ending = handle.gameObject.AddComponent<PlayableDirector>());
			ConfirmationDialogWindow dialog = Create<ConfirmationDialogWindow>();
			SetField(dialog, "_popupName", "ConfirmationPopup");
			SetField(Create<UIController>(), "_confirmationDialogPanel", dialog);
			CollectiblesController collectibles = Create<CollectiblesController>();
			SetField(collectibles, "_categoriesList", new List<CollectiblesController.CategoriesContainer>());
			SetField(collectibles, "_collectiblesEntriesList", artifacts.Select(Entry).ToList());
			trigger = Create<EndGameTrigger>();
		});
		UnityHost.Step();
		List<string> achieved = new List<string>();
		AchievementsManager.OnAchievementCompleted = a => achieved.Add(a.m_Title);
		int played = 0;
		ending.played += d => played++;

		trigger.EndGameConfirmation();
		// Input detection stays off while the confirmation dialog is open, and accepting turns it
		// back on.
		Assert.False(m_Input.InputDetectionActive);
		AcceptDialog();
		Assert.True(m_Input.InputDetectionActive);
		Assert.Equal(1, played);
		// With no artifacts unlocked, the ending plays once and awards only this achievement.
		Assert.Equal(new[] { "THE_PRICE_OF_PEACE" }, achieved);

		// a later run whose save holds all nine artifacts
		foreach (string id in artifacts) UnlockablesManager.Unlockables[id].SetStatus(true, 1, false);
		// The list is never cleared, so after the second confirmation it holds the first title and
		// then the one for all nine artifacts.
		trigger.EndGameConfirmation();
		AcceptDialog();
		Assert.Equal(new[] { "THE_PRICE_OF_PEACE", "THE_FIRST_GRANDMISTRESS" }, achieved);
		Assert.Empty(UnityHost.Exceptions);
	}
}
