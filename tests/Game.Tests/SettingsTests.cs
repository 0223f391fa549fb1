/*
 * Tests how the settings flow from the menus and the stored blob out to audio, screen, quality,
 * localization and festivity decorations. MenuWorld.Boot resets the static settings, localization
 * and popup state and creates the services those settings reach. Each test then builds a menu
 * controller inside UnityHost.Build, injecting its serialized fields by reflection, and calls Step
 * once so the menu initializes before any control is changed. Hiding a menu's UIView is the step
 * that writes the settings. MenuWorld.Saved reads the written blob back, so the asserts check what
 * was persisted and not only what is held in memory.
 */
using System;
using System.Reflection;
using System.Text;
using Assets.SimpleLocalization;
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using Lean.Localization;
using MoreMountains.CorgiEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the boot scene holds for the menus: the services the settings are pushed to, no settings
/// loaded yet, no localization tables and no popups.
/// </summary>
public static class MenuWorld
{
	/// <summary>
	/// Key of the UTF-8 JSON blob in ConsolePlayerPrefs that LoadSettings reads and Saved decodes.
	/// </summary>
	public const string SettingsKey = "Settings.settings";

	public static void Boot()
	{
		// Nulls the cached settings so the next read of SettingsManager.Settings starts from
		// nothing instead of a previous test's values. GetField returns null for an unknown name,
		// so renaming the field makes this line throw NullReferenceException.
		typeof(SettingsManager).GetField("_settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// Both localization systems are reset to English with empty tables, so only what a test
		// adds through ReadTable or AddTranslationObject can translate.
		LocalizationManager.Dictionary.Clear();
		LocalizationManager.Language = "English";
		LeanLocalization.Translations.Clear();
		LeanLocalization.CurrentLanguage = "English";
		UIPopupManager.Database.Clear();
		UIPopupManager.PopupQueue.Clear();
		// Later calls such as GameManager.Instance and FestivitiesDatesManager.Instance rely on
		// these objects existing.
		new GameObject("GameManager").AddComponent<GameManager>();
		new GameObject("SoundManager").AddComponent<SoundManager>();
		new GameObject("BGInputManager").AddComponent<BGInputManager>();
		new GameObject("FestivitiesDatesManager").AddComponent<FestivitiesDatesManager>();
	}

	/// <summary>A CSV table in the folder LocalizationInitializer reads, read as the boot scene's initializer does.</summary>
	public static void ReadTable(string csv)
	{
		// The table must be registered at this path before the initializer is added, because the
		// initializer reads it from there.
		UnityHost.Resources["LocalizationTool/LocalizationCSV/Menus"] = new TextAsset(csv);
		new GameObject("LocalizationInitializer").AddComponent<LocalizationInitializer>();
	}

	public static UIView View()
	{
		// A bare view: calling Hide on it is what makes a menu save.
		return new GameObject("View").AddComponent<UIView>();
	}

	public static Settings Saved()
	{
		return JsonUtility.FromJson<Settings>(Encoding.UTF8.GetString(ConsolePlayerPrefs.GetBytes(SettingsKey)));
	}
}

public class SettingsTests : GameTestBase
{
	/// <summary>
	/// The first Hide saves the 0.5 change. The second Hide, made while saves are counted, finds
	/// nothing changed, so no save event fires and only the "not changed" log is written.
	/// </summary>
	[Fact]
	public void OptionsMenu_MusicSliderSetsVolumeAndHidingSavesOnlyChanges()
	{
		MenuWorld.Boot();
		Slider music = null;
		UIView view = null;
		UnityHost.Build(() =>
		{
			OptionsMenuController menu = Create<OptionsMenuController>();
			SetField(menu, "_sliderMusicVolume", music = Create<Slider>());
			SetField(menu, "_sliderSoundsVolume", Create<Slider>());
			SetField(menu, "_uiView", view = MenuWorld.View());
		});
		UnityHost.Step();
		// The slider value is stored as-is and scaled by 100 for the volume_music RTPC, so 0.5
		// becomes 50.
		music.value = 0.5f;
		view.Hide();
		int saves = 0;
		Action onSaved = () => saves++;
		// The handler is attached only around the second Hide and removed in finally, because the
		// event is static and would otherwise outlive the test.
		ConsolePlayerPrefs.OnConsolePlayerPrefsSaved += onSaved;
		try
		{
			view.Hide();
		}
		finally
		{
			ConsolePlayerPrefs.OnConsolePlayerPrefsSaved -= onSaved;
		}

		Assert.Equal(0.5f, SettingsManager.Settings.MusicVolume);
		Assert.Equal(50f, AkSoundEngine.RTPCValues["volume_music"]);
		Assert.Equal(0.5f, MenuWorld.Saved().MusicVolume);
		Assert.Equal(0, saves);
		Assert.Contains(UnityHost.Logs, l => l.Message.Contains("Settings have not changed"));
	}

	[Fact]
	public void LoadSettings_AppliesTheStoredBlobAndFallsBackToDefaults()
	{
		// Reading Settings right after Boot, with no blob stored, yields the defaults and writes
		// them with an empty Language.
		MenuWorld.Boot();

		// No blob: defaults, stored with no language, and the current language kept.
		Assert.Equal(0.9f, SettingsManager.Settings.MusicVolume);
		Assert.True(string.IsNullOrEmpty(MenuWorld.Saved().Language));
		Assert.Equal("English", LocalizationManager.Language);

		// This blob should give 0.25 × 100 = 25 on the RTPC, vSyncCount 0 because IsVsyncOn is
		// false, a 1280 screen width and Spanish.
		ConsolePlayerPrefs.SetBytes(MenuWorld.SettingsKey, Encoding.UTF8.GetBytes("{\"MusicVolume\":0.25,\"IsVsyncOn\":false,\"ResolutionX\":1280,\"ResolutionY\":720,\"Language\":\"Spanish\"}"));
		SettingsManager.LoadSettings();
		Assert.Equal(25f, AkSoundEngine.RTPCValues["volume_music"]);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(1280, Screen.width);
		Assert.Equal("Spanish", LocalizationManager.Language);

		// An unparsable blob falls back to the defaults: 0.9 music volume and vSyncCount 1.
		ConsolePlayerPrefs.SetBytes(MenuWorld.SettingsKey, Encoding.UTF8.GetBytes("not json"));
		SettingsManager.LoadSettings();
		Assert.Equal(0.9f, SettingsManager.Settings.MusicVolume);
		Assert.Equal(1, QualitySettings.vSyncCount);
	}

	/// <summary>
	/// Option index 1 maps through _languagesKeys to "Spanish". The graph first enters OpenLoading
	/// while English is still current. The language switches, raising exactly one
	/// LocalizationChanged, before the graph returns to OpenLanguageMenu.
	/// </summary>
	[Fact]
	public void LanguagesMenu_DropdownSwitchesLanguageBehindTheLoadingNode()
	{
		MenuWorld.Boot();
		MenuWorld.ReadTable("Key,English,Spanish\nMENUS.Options,Options,Opciones\n");
		TMP_FontAsset spanishFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
		// Each language gets its own Font_TMP object, so the swapper's choice can be checked by
		// identity.
		LeanLocalization.AddTranslationObject("English", "Font_TMP", ScriptableObject.CreateInstance<TMP_FontAsset>());
		LeanLocalization.AddTranslationObject("Spanish", "Font_TMP", spanishFont);
		TMP_Dropdown dropdown = null;
		GraphController graph = null;
		TextMeshProUGUI label = null;
		UIView view = null;
		UnityHost.Build(() =>
		{
			new GameObject("StaticMonoBehaviourEvents").AddComponent<StaticMonoBehaviourEvents>();
			SetField(Create<UIController>(), "_graphControler", graph = Create<GraphController>());
			LanguagesMenuController menu = Create<LanguagesMenuController>();
			SetField(menu, "_languageDropdown", dropdown = Create<TMP_Dropdown>());
			// The option text "Español" differs from the key; only the position in the list
			// matches _languagesKeys.
			dropdown.AddOptions(new System.Collections.Generic.List<string> { "English", "Español" });
			SetField(menu, "_uiView", view = MenuWorld.View());
			SetField(menu, "_languagesKeys", new[] { "English", "Spanish" });
			label = Create<TextMeshProUGUI>();
			label.gameObject.AddComponent<LocalizedTextMeshProUGUI>().LocalizationKey = "MENUS.Options";
			label.gameObject.AddComponent<Localization_FontSwapper>();
		});
		UnityHost.Step();
		Assert.Equal("Options", label.text);
		int changes = 0;
		Action onChanged = () => changes++;
		LocalizationManager.LocalizationChanged += onChanged;
		try
		{
			dropdown.value = 1;
			UnityHost.Step();
			Assert.Equal("OpenLoading", graph.ActiveNodeName);
			Assert.Equal("English", LocalizationManager.Language);
			// RunUntil returns false if the node is not reached within 200 frames.
			Assert.True(UnityHost.RunUntil(() => graph.ActiveNodeName == "OpenLanguageMenu", 200));
		}
		finally
		{
			LocalizationManager.LocalizationChanged -= onChanged;
		}

		Assert.Equal(1, changes);
		Assert.Equal("Spanish", LocalizationManager.Language);
		Assert.Equal("Opciones", label.text);
		Assert.Same(spanishFont, label.font);
		view.Hide();
		Assert.Equal("Spanish", MenuWorld.Saved().Language);
	}

	/// <summary>
	/// The default entry reads "1920 X 1080". Choosing index 0 and turning vsync off should reach
	/// the screen and QualitySettings as 1280×720 and vSyncCount 0 once the view hides.
	/// </summary>
	[Fact]
	public void GraphicsMenu_ResolutionAndVsyncReachScreenAndQualitySettings()
	{
		MenuWorld.Boot();
		TMP_Dropdown dropdown = null;
		UIToggle vsync = null, festivity = null;
		UIView view = null;
		UnityHost.Build(() =>
		{
			GraphicsMenuController menu = Create<GraphicsMenuController>();
			SetField(menu, "_toggleVsync", vsync = Create<UIToggle>());
			SetField(menu, "_toggleFullScreen", Create<UIToggle>());
			SetField(menu, "_toggleFestivityDecorations", festivity = Create<UIToggle>());
			SetField(menu, "_resolutionsDropdown", dropdown = Create<TMP_Dropdown>());
			SetField(menu, "_uiView", view = MenuWorld.View());
		});
		UnityHost.Step();
		Assert.Equal("1920 X 1080", dropdown.options[dropdown.value].text);
		// The festivity toggle is shown only while the date is in the Christmas window.
		Assert.Equal(FestivitiesDatesManager.Instance.IsChristmasDate(), festivity.gameObject.activeSelf);

		dropdown.value = 0;
		vsync.IsOn = false;
		view.Hide();

		Assert.Equal(1280, Screen.width);
		Assert.Equal(720, Screen.height);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Settings saved = MenuWorld.Saved();
		Assert.Equal(1280, saved.ResolutionX);
		Assert.False(saved.IsVsyncOn);
	}

	/// <summary>
	/// The window runs from the start day through the day before the end day, across New Year:
	/// a day is in it when it is on/after the start's month-day or before the end's.
	/// </summary>
	[Fact]
	public void ChristmasWindow_RunsFrom22DecemberTo7JanuaryAcrossNewYear()
	{
		MenuWorld.Boot();
		FestivitiesDatesManager festivities = FestivitiesDatesManager.Instance;
		DateTime today = DateTime.Now;
		// Encodes a date as month × 100 + day, ignoring the year: 22 Dec → 1222 and 7 Jan → 107.
		// On 3 Jan, 103 < 107 puts the day in the window; on 15 Jun, 615 meets neither bound.
		Func<DateTime, int> monthDay = d => d.Month * 100 + d.Day;
		Action<DateTime, DateTime> check = (start, end) =>
		{
			SetField(festivities, "_christmasStartDate", start);
			SetField(festivities, "_christmasEndDate", end);
			// The OR is what lets the window wrap past New Year. Because the expected value is
			// computed from today, every check holds on any day the test runs.
			bool expected = monthDay(today) >= monthDay(start) || monthDay(today) < monthDay(end);
			Assert.Equal(expected, festivities.IsChristmasDate());
			Assert.Equal(expected, festivities.IsChristmasEnabled());
		};

		check(new DateTime(2020, 12, 22), new DateTime(2021, 1, 7));
		check(today, today);
		check(today.AddDays(1), today);
		check(today.AddDays(1), today.AddDays(1));

		// In the window, Xmas-tagged objects follow the setting (the announcement was already shown).
		check(today, today);
		// Marking the first-time popup as already shown lets CheckFestivityDate act on tagged
		// objects directly.
		GameManager.Instance.FirstTimePopup = true;
		GameObject tree = new GameObject("Tree");
		tree.tag = "Xmas";
		tree.SetActive(false);
		Create<CheckFestivityDate>();
		Assert.True(tree.activeSelf);
		// Turning decorations off leaves the date test true but makes IsChristmasEnabled false,
		// and the tree is deactivated.
		SettingsManager.SetFestivitiesDecorations(false);
		Assert.True(festivities.IsChristmasDate());
		Assert.False(festivities.IsChristmasEnabled());
		Assert.False(tree.activeSelf);
	}
}
