/*
 * Checks three title-screen menus in small built scenes: the quit button's confirmation popup, the
 * start menu's Continue button depending on a stored save, and re-opening the options panel.
 * AddConfirmationPopup registers a popup prefab by name for the dialog window to show, and
 * VisiblePopup finds the one popup instance that is showing.
 */
using System.Linq;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests : GameTestBase
{
	/// <summary>The confirmation popup prefab as Doozy's popup database holds it: title and message labels, Accept and Cancel buttons.</summary>
	private static void AddConfirmationPopup(string name)
	{
		GameObject prefab = UnityHost.CreatePrefab(name, typeof(UIPopup));
		UIPopup popup = prefab.GetComponent<UIPopup>();
		foreach (string part in new[] { "Title", "Message", "Accept", "Cancel" })
		{
			GameObject child = new GameObject(part);
			child.transform.SetParent(prefab.transform);
			TextMeshProUGUI text = child.AddComponent<TextMeshProUGUI>();
			if (part == "Title" || part == "Message")
			{
				popup.Data.Labels.Add(child);
				continue;
			}
			// Accept and Cancel also get a UIButton whose label is the text just added.
			UIButton button = child.AddComponent<UIButton>();
			button.TextMeshProLabel = text;
			popup.Data.Buttons.Add(button);
		}
		UIPopupManager.Database[name] = prefab;
	}

	private static UIPopup VisiblePopup()
	{
		// Null when no popup is visible; SingleOrDefault throws if more than one is.
		return Object.FindObjectsOfType<UIPopup>().SingleOrDefault(p => p.IsVisible);
	}

	[Fact]
	public void MainMenu_QuitAsksForConfirmationAndQuitsOnlyOnAccept()
	{
		MenuWorld.Boot();
		MenuWorld.ReadTable("Key,English\nMENUS.ModalWindow.ConfirmExitGame,Exit the game?\nMENUS.ModalWindow.Accept,Yes\nMENUS.ModalWindow.Cancel,No\n");
		AddConfirmationPopup("ConfirmationPopup");
		UIButton quit = null;
		UnityHost.Build(() =>
		{
			ConfirmationDialogWindow dialog = Create<ConfirmationDialogWindow>();
			SetField(dialog, "_popupName", "ConfirmationPopup");
			SetField(Create<UIController>(), "_confirmationDialogPanel", dialog);
			MainMenuController menu = Create<MainMenuController>();
			SetField(menu, "_buttonOptions", Create<UIButton>());
			SetField(menu, "_buttonCredits", Create<UIButton>());
			SetField(menu, "_buttonQuit", quit = Create<UIButton>());
		});
		UnityHost.Step();

		// The first quit click only shows the popup, with the localized message, No on Cancel, and
		// Cancel selected. Clicking Cancel hides it without a quit request.
		quit.ExecuteClick();
		UIPopup popup = VisiblePopup();
		Assert.Equal("Exit the game?", popup.Data.Labels[1].GetComponent<TextMeshProUGUI>().text);
		Assert.Equal("No", popup.Data.Buttons[1].TextMeshProLabel.text);
		Assert.Equal(popup.Data.Buttons[1].gameObject, EventSystem.current.currentSelectedGameObject);
		popup.Data.Buttons[1].ExecuteClick();
		Assert.Null(VisiblePopup());
		Assert.False(UnityHost.QuitRequested);

		// Only Accept, on a second popup, requests the quit.
		quit.ExecuteClick();
		VisiblePopup().Data.Buttons[0].ExecuteClick();
		Assert.True(UnityHost.QuitRequested);
	}

	[Fact]
	public void StartGameMenu_ShowingTheViewEnablesContinueOnlyWithASave()
	{
		MenuWorld.Boot();
		UIView view = null;
		UIButton continueButton = null, newGame = null;
		UnityHost.Build(() =>
		{
			StartGameMenuController menu = Create<StartGameMenuController>();
			SetField(menu, "_UIView", view = MenuWorld.View());
			SetField(menu, "_buttonContinue", continueButton = Create<UIButton>());
			SetField(menu, "_buttonNewGame", newGame = Create<UIButton>());
			// Makes showing the view select a button, which the selection asserts rely on.
			view.AutoSelectButtonAfterShow = true;
		});

		view.Show();
		Assert.False(continueButton.Interactable);
		Assert.Equal(newGame.gameObject, EventSystem.current.currentSelectedGameObject);

		// A single byte under save0 is enough to count as a save, so showing the view again
		// enables Continue and selects it instead of New Game.
		ConsolePlayerPrefs.SetBytes("save0", new byte[] { 1 });
		view.Show();
		Assert.True(continueButton.Interactable);
		Assert.Equal(continueButton.gameObject, EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void TitleMenus_OpeningTheOpenPanelAgainKeepsItsButtons()
	{
		MenuWorld.Boot();
		MoreMountains.CorgiEngine.MenuManager menu = null;
		UnityHost.Build(() =>
		{
			Create<EventSystem>();
			menu = Create<MoreMountains.CorgiEngine.MenuManager>();
			menu.gameObject.AddComponent<UIScreenManager>();
			menu.MainMenu = Create<Animator>("MainMenu").gameObject;
			menu.MainMenuButtons = new GameObject("MainMenuButtons");
			menu.OptionsMenu = Create<Animator>("OptionsMenu").gameObject;
			menu.OptionsMenuButtons = new GameObject("OptionsMenuButtons");
		});
		UnityHost.Step();

		// Called twice: after the second call the options panel and its buttons must still be
		// active.
		menu.ShowOptionsMenuFromMainMenu();
		// the options button pressed a second time
		menu.ShowOptionsMenuFromMainMenu();
		Assert.True(menu.OptionsMenuButtons.activeSelf);
		Assert.True(menu.OptionsMenu.activeSelf);
	}
}
