using System.Linq;
using Doozy.Engine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 39: the developer menu's "unlock everything" and the god mode hotkey.
/// </summary>
public class DevToolsTests : PlayerLevelTestBase
{
	[Fact]
	public void DeveloperMenu_UnlockEverything_UnlocksEachUnlockable()
	{
		// Three IDs with different prefixes. The single button must unlock each of them.
		string[] ids = { "Bestiary_Boar", "ForestIslandMap1", "Artifact1" };
		UnlockablesDataBase unlockables = ScriptableObject.CreateInstance<UnlockablesDataBase>();
		unlockables.unlockables = ids.Select(id => new Unlockable { ID = id, UnlockableType = UnlockableTypes.OneTime }).ToList();
		UnityHost.Resources["Unlockables/UnlockablesDataBase"] = unlockables;
		UnlockablesManager.InitializeUnlockablesDataBase();
		UIButton unlockEverything = null;
		UnityHost.Build(() =>
		{
			new GameObject("GameManager").AddComponent<GameManager>();
			new GameObject("BGInputManager").AddComponent<BGInputManager>();
			// The menu's other controls are filled as well, so clicking the unlock button runs
			// against a fully wired menu.
			Create<UnlockablesRules>();
			DeveloperMenuController menu = Create<DeveloperMenuController>();
			SetField(menu, "_buttonEnableAbilities", Create<UIButton>());
			SetField(menu, "_buttonUnlockEverything", unlockEverything = Create<UIButton>());
			SetField(menu, "_toggleScreenShotOnPause", Create<UIToggle>());
			SetField(menu, "_toggleToggleHUD", Create<UIToggle>());
			SetField(menu, "_toggleToggleDevelopmentTexts", Create<UIToggle>());
			SetField(menu, "_toggleTimeline", Create<UIButton>());
			SetField(menu, "_sliderVibration", Create<Slider>());
		});
		UnityHost.Step();

		unlockEverything.ExecuteClick();
		// The ID is passed as the message, so a failure names the unlockable that stayed locked.
		Assert.All(ids, id => Assert.True(UnlockablesManager.CheckUnlocked(id), id));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void GodModeButton_TogglesGodModeAndItsText()
	{
		CreateLevel();
		// The button-activation ability is added before CacheAbilities so it is among the cached
		// abilities. The input manager is set after that.
		m_Player.gameObject.AddComponent<BGCharacterButtonActivation>();
		m_Player.CacheAbilities();
		m_Player.SetInputManager();
		TextMeshProUGUI text = Create<TextMeshProUGUI>();
		HUDController.Instance.DevText = text;
		UnityHost.Step();

		// The button is put straight into ButtonDown, and one step lets the character read it.
		m_Input.GodModeButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
		UnityHost.Step();
		Assert.True(GameManager.Instance.IsGodModeEnabled());
		Assert.Equal("GodMode On", text.text);

		// The same ButtonDown again toggles god mode back off. The state is not reset to Off in
		// between.
		m_Input.GodModeButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
		UnityHost.Step();
		Assert.False(GameManager.Instance.IsGodModeEnabled());
		Assert.Equal("GodMode Off", text.text);
	}
}

/// <summary>
/// Job 39: the island selector's checkpoint list saves there and restarts the island at it.
/// </summary>
public class IslandSelectorTests : LevelTestBase
{
	[Fact]
	public void ChoosingAForestCheckpoint_SavesItAndRestartsTheIslandThere()
	{
		// A new game starts the island at CP_Start, as checked below.
		PlayLevel(() => m_Game.NewGame());
		TMP_Dropdown forest = null;
		UnityHost.Build(() =>
		{
			IslandSelectorMenu menu = Create<IslandSelectorMenu>();
			SetField(menu, "_forestCheckpoints", forest = Create<TMP_Dropdown>());
			foreach (string island in new[] { "_desert", "_ice", "_clocktower" })
			{
				SetField(menu, island + "Checkpoints", Create<TMP_Dropdown>());
				// The other islands get empty name lists, so only the forest dropdown has
				// checkpoints.
				SetField(menu, island + "CheckpointsNamesList", new string[0]);
			}
			SetField(menu, "_forestCheckpointsNamesList", new[] { "CP_Start", "CP_Bridge" });
			SetField(menu, "_uiView", MenuWorld.View());
		});
		UnityHost.Step();
		Assert.Equal("CP_Start", LevelManager.Instance.CurrentCheckPoint.name);

		// Index 1 of the forest names list is "CP_Bridge". Setting the dropdown's value raises its
		// value-changed event.
		forest.value = 1;
		// Level becomes null once the island has unloaded. PlayLevel then loads it again from the
		// saved checkpoint.
		Assert.True(UnityHost.RunUntil(() => Level == null, 100));
		PlayLevel();
		Assert.Equal("CP_Bridge", m_Game.SavedCheckpointName);
		Assert.Equal("CP_Bridge", LevelManager.Instance.CurrentCheckPoint.name);
		Assert.Equal(40f, Player.transform.position.x);
	}
}
