using System.Collections.Generic;
using System.Linq;
using Doozy.Engine.UI;
using MoreMountains.CorgiEngine;
using Rewired;
using TMPro;
using UnityEngine;
using Xunit;

public class ControlsTests : GameTestBase
{
	private const int Jump = 3;
	private const string SavedKeyboardMap = "RewiredSaveData|playerId=0|controllerType=Keyboard|controllerId=0|category=Default|layout=Default";

	/// <summary>Rewired's data is static: what a test gave it goes with the test.</summary>
	public override void Dispose()
	{
		ReInput.mapping.StandInActions.Clear();
		ReInput.mapping.StandInDefaultMaps.Clear();
		ReInput.players.GetPlayer(0).controllers.maps.AllMaps.Clear();
		ReInput.players.GetPlayer(0).controllers.maps.mapEnabler.ruleSets.Clear();
		base.Dispose();
	}

	private static ControllerMap KeyboardMap(string category, int actionId, int elementId, string elementName)
	{
		ControllerMap map = new ControllerMap { controllerType = ControllerType.Keyboard, categoryName = category, layoutName = "Default" };
		map.AllMaps.Add(new ActionElementMap { actionId = actionId, elementIdentifierId = elementId, elementIdentifierName = elementName });
		return map;
	}

	[Fact]
	public void RemapMenu_ClickListensForAKey_RestoreDefaultsRelabels_ClosingSavesMapsAndVibration()
	{
		MenuWorld.Boot();
		ReInput.mapping.StandInActions["Default"] = new List<InputAction> { new InputAction { id = Jump, name = "Jump", type = InputActionType.Button } };
		ReInput.mapping.StandInDefaultMaps.Add(KeyboardMap("Default", Jump, 10, "Space"));
		ReInput.mapping.StandInDefaultMaps.Add(KeyboardMap("UI", 36, 11, "Escape"));
		Player.MapHelper maps = ReInput.players.GetPlayer(0).controllers.maps;
		maps.LoadDefaultMaps(ControllerType.Keyboard);
		maps.GetMap(ControllerType.Keyboard, 0, "Default", "Default").AllMaps[0].elementIdentifierName = "K"; // an earlier remap
		ControllerMap uiMap = maps.GetMap(ControllerType.Keyboard, 0, "UI", "Default");

		ControlRemapperController.ActionEntry entry = new ControlRemapperController.ActionEntry { actionName = "Jump" };
		UIPopup popup = null;
		UIView view = null;
		UIButton restore = null;
		UIToggle vibration = null;
		UnityHost.Build(() =>
		{
			entry.Button = Create<UIButton>();
			entry.ButtonSecondary = Create<UIButton>();
			entry.KeyLabel = Create<TextMeshProUGUI>();
			entry.KeyLabelSecondary = Create<TextMeshProUGUI>();
			ListenToKeyRemapPopupController listen = Create<ListenToKeyRemapPopupController>();
			SetField(listen, "_popup", popup = Create<UIPopup>());
			SetField(listen, "_TimerText", Create<TextMeshProUGUI>());
			ControlsRemapMenuController menu = Create<ControlsRemapMenuController>();
			SetField(menu, "uiVIew", view = MenuWorld.View());
			SetField(menu, "_selectControlUIButton", Create<UIButton>());
			SetField(menu, "_restoreDefaultControllsUIButton", restore = Create<UIButton>());
			SetField(menu, "_controllerVibrationUIButton", vibration = Create<UIToggle>());
			ControlRemapperController remapper = Create<ControlRemapperController>();
			SetField(remapper, "_menuController", menu);
			SetField(remapper, "_remappingPopup", listen);
			SetField(remapper, "selectedControlLabel", Create<TextMeshProUGUI>());
			SetField(remapper, "_actionsEntries", new List<ControlRemapperController.ActionEntry> { entry });
		});
		Assert.Equal("K", entry.KeyLabel.text);

		entry.Button.ExecuteClick();
		Assert.True(UnityHost.RunUntil(() => popup.IsVisible, 30));
		Assert.False(uiMap.enabled);
		// No key arrives here, so listening ends at the timeout and the UI map is back on.
		Assert.True(UnityHost.RunUntil(() => !popup.IsVisible, 400));
		Assert.True(uiMap.enabled);

		restore.ExecuteClick();
		Assert.Equal("Space", entry.KeyLabel.text);
		vibration.IsOn = false;
		Assert.False(SettingsManager.Settings.IsVibrationOn);

		Assert.False(PlayerPrefs.HasKey(SavedKeyboardMap));
		view.Hide();
		Assert.True(PlayerPrefs.HasKey(SavedKeyboardMap));
		Assert.False(MenuWorld.Saved().IsVibrationOn);
	}

	[Fact]
	public void ChangeControllerMap_KeepsOnlyTheNewRuleSet_GoingBackReturnsToTheModeBefore()
	{
		BGInputManager input = Create<BGInputManager>();
		ControllerMapEnabler enabler = ReInput.players.GetPlayer(0).controllers.maps.mapEnabler;
		input.EnablePlayerInput();
		input.SetCutSceneInputMode();
		Assert.Equal(new[] { (int)ControlType.CutScene }, enabler.ruleSets.Select(r => r.id));
		input.ChangeControllerBackToPreviousInputMode();
		Assert.Equal(new[] { (int)ControlType.UserControl }, enabler.ruleSets.Select(r => r.id));
		// Going back leaves the previous mode alone, so going back again stays there.
		input.ChangeControllerBackToPreviousInputMode();
		Assert.Equal(new[] { (int)ControlType.UserControl }, enabler.ruleSets.Select(r => r.id));
	}
}
