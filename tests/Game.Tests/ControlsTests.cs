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
	private const int Jump = 3, Dash = 4, UICancel = 36, UIConfirm = 16;
	private ControlRemapperController.ActionEntry m_Jump;
	private UIPopup m_Popup;
	private UIView m_View;
	private UIButton m_Restore;
	private UIToggle m_Vibration;

	private static ControllerMap KeyboardMap(string category, params (int action, KeyCode key)[] bindings)
	{
		ControllerMap map = new ControllerMap { controllerType = ControllerType.Keyboard, categoryName = category, layoutName = "Default" };
		foreach ((int action, KeyCode key) in bindings)
			map.AllMaps.Add(new ActionElementMap { actionId = action, elementIdentifierId = (int)key, elementIdentifierName = key.ToString() });
		return map;
	}

	private static ControllerMap PlayerMap(string category)
	{
		return ReInput.players.GetPlayer(0).controllers.maps.GetMap(ControllerType.Keyboard, 0, category, "Default");
	}

	/// What a start brings up for the remap screen: Rewired's data (Space jumps, X dashes, the UI cancels and
	/// confirms on Escape and Return) and its input manager, the menu services, and the screen as its scene holds it.
	private void StartRemapMenu()
	{
		MenuWorld.Boot();
		ReInput.mapping.StandInActions["Default"] = new List<InputAction>
		{
			new InputAction { id = Jump, name = "Jump", type = InputActionType.Button },
			new InputAction { id = Dash, name = "Dash", type = InputActionType.Button }
		};
		ReInput.mapping.StandInDefaultMaps.Add(KeyboardMap("Default", (Jump, KeyCode.Space), (Dash, KeyCode.X)));
		ReInput.mapping.StandInDefaultMaps.Add(KeyboardMap("UI", (UICancel, KeyCode.Escape), (UIConfirm, KeyCode.Return)));
		m_Jump = new ControlRemapperController.ActionEntry { actionName = "Jump" };
		UnityHost.Build(() =>
		{
			Rewired.InputManager rewired = Create<Rewired.InputManager>();
			m_Jump.Button = Create<UIButton>();
			m_Jump.ButtonSecondary = Create<UIButton>();
			m_Jump.KeyLabel = Create<TextMeshProUGUI>();
			m_Jump.KeyLabelSecondary = Create<TextMeshProUGUI>();
			ListenToKeyRemapPopupController listen = Create<ListenToKeyRemapPopupController>();
			SetField(listen, "_popup", m_Popup = Create<UIPopup>());
			SetField(listen, "_TimerText", Create<TextMeshProUGUI>());
			ControlsRemapMenuController menu = Create<ControlsRemapMenuController>();
			SetField(menu, "uiVIew", m_View = MenuWorld.View());
			SetField(menu, "_selectControlUIButton", Create<UIButton>());
			SetField(menu, "_restoreDefaultControllsUIButton", m_Restore = Create<UIButton>());
			SetField(menu, "_controllerVibrationUIButton", m_Vibration = Create<UIToggle>());
			ControlRemapperController remapper = Create<ControlRemapperController>();
			SetField(remapper, "_rewiredInputManager", rewired);
			SetField(remapper, "_menuController", menu);
			SetField(remapper, "_remappingPopup", listen);
			SetField(remapper, "selectedControlLabel", Create<TextMeshProUGUI>());
			SetField(remapper, "_actionsEntries", new List<ControlRemapperController.ActionEntry> { m_Jump });
		});
	}

	[Fact]
	public void RemapMenu_KeyPressedWhileListeningIsBound_ClosingSaves_ANewStartLoadsIt()
	{
		StartRemapMenu();
		Assert.Equal("Space", m_Jump.KeyLabel.text);

		m_Jump.Button.ExecuteClick();
		Assert.True(UnityHost.RunUntil(() => m_Popup.IsVisible, 30));
		Assert.False(PlayerMap("UI").enabled);
		// With no key pressed, listening ends at the timeout and the UI map is back on.
		Assert.True(UnityHost.RunUntil(() => !m_Popup.IsVisible, 400));
		Assert.True(PlayerMap("UI").enabled);

		// X is Dash's key: the remapper answers the conflict by taking it over.
		m_Jump.Button.ExecuteClick();
		Assert.True(UnityHost.RunUntil(() => m_Popup.IsVisible, 30));
		UnityHost.PressKey(KeyCode.X);
		UnityHost.Step();
		Assert.False(m_Popup.IsVisible);
		Assert.True(PlayerMap("UI").enabled);
		Assert.Equal("X", m_Jump.KeyLabel.text);
		Assert.Empty(PlayerMap("Default").ElementMapsWithAction(Dash));
		m_Vibration.IsOn = false;
		Assert.False(SettingsManager.Settings.IsVibrationOn);
		m_View.Hide();
		Assert.False(MenuWorld.Saved().IsVibrationOn);

		// A new start on the same stored data: Rewired loads the saved maps over the defaults.
		UnityHost.Reset();
		StartRemapMenu();
		Assert.Equal("X", m_Jump.KeyLabel.text);
		m_Restore.ExecuteClick();
		Assert.Equal("Space", m_Jump.KeyLabel.text);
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
