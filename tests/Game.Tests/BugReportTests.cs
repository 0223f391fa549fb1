/*
 * Builds a bug report form by hand and presses the report action to open it, then checks that time
 * stops, player 0's maps switch to UI and the first screenshot slot fills. A second screenshot and
 * a filled-in report follow, and the sender must hold one report carrying both screenshots. A
 * second press must close the form, restore time and Player maps, and clear every slot.
 */
using System.Collections.Generic;
using System.Linq;
using DG;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 42: the bug report hotkey opens the form over a paused game with a screenshot taken, and the report
/// goes to the tool's sender (which keeps it here; nothing is sent).
/// </summary>
public class BugReportTests : GameTestBase
{
	private const int ReportBugAction = 35;

	[Fact]
	public void Hotkey_OpensThePausedFormWithAScreenshot_ReportGoesToTheSender_HotkeyAgainCloses()
	{
		MenuWorld.Boot();
		ReportBugUIManager form = null;
		UsageExample sender = null;
		GameObject window = null;
		List<RawImage> slots = null;
		TMP_InputField title = null, description = null;
		// The locals are assigned inside the build callback so that the assertions after it can
		// reach the same objects.
		UnityHost.Build(() =>
		{
			sender = Create<UsageExample>();
			sender.reportTypes = new List<string> { "Bug", "Feedback" };
			form = Create<ReportBugUIManager>();
			form.canvas = form.gameObject.AddComponent<Canvas>();
			form.BugReportWindow = window = new GameObject("Window");
			// The window starts inactive, so a later activeSelf of true shows that opening the
			// form turned it on.
			window.SetActive(false);
			form.painter = Create<Painter>();
			form.reportOptionsDropDown = Create<Dropdown>();
			form.reportOptionsDropDown.captionText = Create<Text>();
			form.screenshotSlots = slots = Enumerable.Range(0, 3).Select(i => Create<RawImage>("Slot" + i)).ToList();
			SetField(form, "_inputTitle", title = Create<TMP_InputField>());
			SetField(form, "_inputDescription", description = Create<TMP_InputField>());
			foreach (string part in new[] { "DefaultSelectedElement", "_inProgressPanel", "_successPanel", "_fillInFormMessage", "_errorMessage", "_rewiredEventSystem", "_defaultEventsSytem" })
			{
				SetField(form, part, new GameObject(part));
			}
			BugReportToolInput input = Create<BugReportToolInput>();
			input.IsReportToolEnabled = true;
			// Wiring the form into the input's private field is what lets the hotkey reach this
			// form.
			SetField(input, "_uiManager", form);
		});
		UnityHost.Step();
		// The enabler is read once, so the same object is checked after both opening and closing.
		ControllerMapEnabler enabler = ReInput.players.GetPlayer(0).controllers.maps.mapEnabler;

		ReInput.players.GetPlayer(0).StandInPressButton(ReportBugAction);
		UnityHost.RunFrames(2);
		Assert.True(form.IsOpen && window.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		// Single also fails unless exactly one rule set is active.
		Assert.Equal(ControllerMaps.UI, enabler.ruleSets.Single().id);
		Assert.NotNull(slots[0].texture);
		form.TakeScreenshotButton();
		UnityHost.Step();
		Assert.NotNull(slots[1].texture);

		title.text = "Stuck";
		description.text = "In the wall";
		form.ReportIssue();
		BugReport report = sender.Reports.Single();
		Assert.Equal("Stuck", report.Title);
		Assert.Equal("In the wall", report.Description);
		// No dropdown option is picked, so the expected type is the first entry of reportTypes.
		Assert.Equal("Bug", report.Type);
		// The screenshot taken on opening comes first, then the one from the button.
		Assert.Equal(new[] { slots[0].texture, slots[1].texture }, report.Screenshots);

		ReInput.players.GetPlayer(0).StandInPressButton(ReportBugAction);
		UnityHost.Step();
		Assert.False(form.IsOpen || window.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(ControllerMaps.Player, enabler.ruleSets.Single().id);
		// Closing must clear all three slots, including the third one, which was never filled.
		Assert.All(slots, slot => Assert.Null(slot.texture));
		Assert.Empty(UnityHost.Exceptions);
	}
}
