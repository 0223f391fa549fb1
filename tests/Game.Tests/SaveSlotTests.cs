/*
 * Covers the save slots from the menus and from storage. CreateMenu builds the profiles view with
 * three slot buttons, the start view with Continue and New Game, and a confirm popup wired into
 * UIController. The tests save a profile, restart, and check what the slots, Continue and the
 * dialog show, that New Game resets progress, that settings and saves come back from the user's
 * storage after a sign-in, and that a corrupt save does not block a new game.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.SimpleLocalization;
using JALVIBEX.ConsoleManagers;
using JALVIBEX.ConsoleManagers.Storage;
using JALVIBEX.ConsoleManagers.User;
using Doozy.Engine.UI;
using MoreMountains.CorgiEngine;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 5: the profiles menu shows each slot, picking one selects the profile, and the start menu offers Continue
/// only for a used slot; New Game over a used slot asks first, then starts the first level afresh.
/// </summary>
public class SaveSlotTests : LevelTestBase
{
	private readonly List<ProfilesButton> m_Slots = new List<ProfilesButton>();
	private UIButton m_Continue, m_NewGame;
	private UIView m_StartView;

	public override void Dispose()
	{
		// The popup database is static, so the entry registered in CreateMenu is removed to keep
		// it out of other tests.
		UIPopupManager.Database.Remove("ConfirmDialog");
		base.Dispose();
	}

	/// The main menu's profiles and start views, and the confirm dialog, as the menu scene holds them.
	private void CreateMenu()
	{
		UnityHost.Build(() =>
		{
			ProfilesMenuController profiles = Create<ProfilesMenuController>("ProfilesMenu");
			SetField(profiles, "_UIView", profiles.gameObject.AddComponent<UIView>());
			// Slot index i stands for ProfileId i: profile 1's save labels m_Slots[1] as "Profile
			// 2", and its prefs key is "save1", as slot 2 uses "save2" and the default profile
			// uses "save0".
			for (int i = 0; i < 3; i++)
			{
				UIButton button = Child(profiles.gameObject, "Profile" + (i + 1)).AddComponent<UIButton>();
				button.TextMeshProLabel = Child(button.gameObject, "Label").AddComponent<TextMeshProUGUI>();
				ProfilesButton slot = button.gameObject.AddComponent<ProfilesButton>();
				slot.LocationText = Child(button.gameObject, "Location").AddComponent<TextMeshProUGUI>();
				SetField(slot, "_buttonProfile", button);
				SetField(profiles, "_buttonProfile" + (i + 1), button);
				m_Slots.Add(slot);
			}
			// The controller receives this same list, so m_Slots and the controller's list hold
			// the same three slots.
			SetField(profiles, "_profileButtonsList", m_Slots);

			StartGameMenuController start = Create<StartGameMenuController>("StartGameMenu");
			SetField(start, "_UIView", m_StartView = start.gameObject.AddComponent<UIView>());
			SetField(start, "_buttonContinue", m_Continue = Child(start.gameObject, "Continue").AddComponent<UIButton>());
			SetField(start, "_buttonNewGame", m_NewGame = Child(start.gameObject, "NewGame").AddComponent<UIButton>());

			GameObject dialog = UnityHost.CreatePrefab("ConfirmDialog", typeof(UIPopup));
			UIPopup popup = dialog.GetComponent<UIPopup>();
			foreach (string label in new[] { "Title", "Message" })
			{
				GameObject text = new GameObject(label);
				text.transform.SetParent(dialog.transform);
				popup.Data.Labels.Add(text);
				text.AddComponent<TextMeshProUGUI>();
			}
			foreach (string name in new[] { "Accept", "Cancel" })
			{
				GameObject button = new GameObject(name);
				button.transform.SetParent(dialog.transform);
				popup.Data.Buttons.Add(button.AddComponent<UIButton>());
			}
			UIPopupManager.Database["ConfirmDialog"] = dialog;
			ConfirmationDialogWindow window = Child(UIController.Instance.gameObject, "Confirm").AddComponent<ConfirmationDialogWindow>();
			SetField(window, "_popupName", "ConfirmDialog");
			SetField(UIController.Instance, "_confirmationDialogPanel", window);
		});
		UnityHost.Step();
	}

	/// <summary>
	/// Returns null when no confirm dialog has been shown, which the empty-slot test relies on.
	/// </summary>
	private static UIPopup Dialog() { return System.Array.Find(Object.FindObjectsOfType<UIPopup>(), p => p.PopupName == "ConfirmDialog"); }

	private string SlotText(int slot) { return m_Slots[slot].GetComponent<UIButton>().TextMeshProLabel.text; }

	[Fact]
	public void UsedSlotOffersContinueAndNewGameOverwritesItAfterAsking()
	{
		m_Game.ProfileId = 1;
		PlayLevel(() => m_Game.NewGame());
		m_Game.GameEvents.UnlockDashAbility();
		SaveLoad.SaveGame(true);
		Restart();
		CreateMenu();

		Assert.Equal(LocalizationManager.Localize("MENUS.ProfilesMenu.EmptySlot"), SlotText(0));
		Assert.Equal(LocalizationManager.Localize("MENUS.ProfilesMenu.Profile") + " 2", SlotText(1));
		// The location shown comes from the checkpoint stored in profile 1's save.
		Assert.Equal(LocalizationManager.Localize("PLACES.Village"), m_Slots[1].LocationText.text);
		m_Slots[1].GetComponent<UIButton>().ExecuteClick();
		Assert.Equal(1, m_Game.ProfileId);
		Assert.Equal("CP_Start", m_Game.SavedCheckpointName);
		m_StartView.Show();
		Assert.True(m_Continue.Interactable);

		m_NewGame.ExecuteClick();
		UIPopup dialog = Dialog();
		Assert.True(dialog.IsVisible);
		// Labels were added as Title then Message, so index 1 holds the message text.
		Assert.Equal(LocalizationManager.Localize("MENUS.ModalWindow.OverwriteSaveGame"), dialog.Data.Labels[1].GetComponent<TextMeshProUGUI>().text);
		dialog.Data.Buttons[0].ExecuteClick();
		PlayLevel();

		// Accepting the overwrite starts at the first level with the unlocked dash cleared and the
		// start checkpoint in use.
		Assert.Equal(0, m_Game.CurrentLevelId);
		Assert.False(m_Game.DashEnabled);
		Assert.Equal("CP_Start", LevelManager.Instance.CurrentCheckPoint.name);
	}

	/// Jobs 3 and 5: the boot scene's platform layer, no settings read yet, and the sign-in the press-to-start
	/// view asks for.
	private void SignInAsTheGameDoes()
	{
		// The static settings are reset through reflection so they are read again, as on a fresh
		// boot.
		typeof(SettingsManager).GetField("_settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		UnityHost.Build(() =>
		{
			GameObject platform = CreateRoot().gameObject;
			platform.AddComponent<ConsoleUserManager>();
			platform.AddComponent<StorageManager>();
			platform.AddComponent<ConsoleStartup>();
			platform.AddComponent<PlayerLoginInfoManager>();
		});
		UnityHost.Step();
		Assert.True(PlayerLoginInfoManager.Instance.AttemptAutoSignIn(0));
		Assert.True(UnityHost.RunUntil(() => PlayerLoginInfoManager.Instance.IsUserSignedIn, 30));
	}

	[Fact]
	public void SettingsAndSaves_ReachTheUsersStorage_AndComeBackAfterANewStart()
	{
		SignInAsTheGameDoes();
		SettingsManager.SetMusicVolume(0.25f);
		SettingsManager.SaveSettings();
		m_Game.ProfileId = 1;
		PlayLevel(() => m_Game.NewGame());
		SaveLoad.SaveGame(true);
		Assert.True(File.Exists(Path.Combine(m_DataPath, "Save", "PlayerPrefs")));

		Restart();
		// With the listeners and the in-memory store cleared, the volume and the save can only
		// come back from the file written to storage before the restart.
		ClearPrefsSavedListeners();
		InMemoryPlayerPrefs.DeleteAll();
		SignInAsTheGameDoes();

		Assert.Equal(0.25f, SettingsManager.Settings.MusicVolume);
		Assert.True(ConsolePlayerPrefs.HasKey("save1"));
	}

	[Fact]
	public void EmptySlotOffersOnlyNewGameWhichStartsAtOnce()
	{
		CreateMenu();
		m_Slots[2].GetComponent<UIButton>().ExecuteClick();
		m_StartView.Show();
		Assert.False(m_Continue.Interactable);

		m_NewGame.ExecuteClick();
		Assert.Null(Dialog());
		PlayLevel();
		Assert.True(ConsolePlayerPrefs.HasKey("save2"));
	}

	[Fact]
	public void NewGameStartsOverACorruptSave()
	{
		ConsolePlayerPrefs.SetBytes("save0", new byte[] { 1, 2, 3 });
		PlayLevel(() => m_Game.NewGame());
		// The three bytes under "save0" are not a readable save, yet NewGame still writes one
		// whose checkpoint is CP_Start.
		Assert.Equal("CP_Start", SaveLoad.GetSavedCheckpointInfoFromSave().checkPointName);
	}
}
