/*
 * Tests standalone helpers: a TSV table reader, a little-endian byte converter, quality levels
 * kept in secure prefs, the on-screen debug console and subtitles, the version label, build path
 * tokens, the save system's binary and JSON files, and the cheat canvas. Tests that need files
 * write them under m_DataPath. Save tests call UnityHost.Start with the save system's assembly
 * first, and the UI tests wire private serialized fields through SetField the way a prefab would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JALVIBEX.BuildTool;
using JALVIBEX.Cheats;
using JALVIBEX.Console;
using JALVIBEX.SaveSystem;
using JALVIBEX.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests : GameTestBase
{
	/// <summary>
	/// Passing false to SetParent keeps the new rect's local values. With no parent the object
	/// stays at the scene root, which is how the cheat test builds its prefabs.
	/// </summary>
	private static RectTransform CreateRect(string a_Name, Transform a_Parent = null)
	{
		GameObject go = new GameObject(a_Name, typeof(RectTransform));
		if (a_Parent != null)
			go.transform.SetParent(a_Parent, false);
		return go.GetComponent<RectTransform>();
	}

	[Fact]
	public void Tsv_GivesCellsByColumnNameAndRow()
	{
		string path = Path.Combine(m_DataPath, "scores.tsv");
		// One header row and two data rows joined by CRLF, with no newline after the last row.
		File.WriteAllText(path, "Name\tScore\r\nKiko\t12\r\nYui\t7");

		TSV tsv = new TSV(path);

		// Row 0 is the header, so row 2 is "Yui" and row 1 is "Kiko". The lowercase "score" must
		// still match the "Score" column.
		Assert.Equal("7", tsv.GetCell("score", 2));
		Assert.Equal("Kiko", tsv.GetCell(0, 1));
	}

	[Fact]
	public void BitConverter_IsLittleEndianAndRoundTrips()
	{
		// The lowest byte comes first: 0x01020304 gives 04 03 02 01.
		byte[] bytes = JALVIBEXBitConverter.GetBytes(0x01020304);

		Assert.Equal(new byte[] { 4, 3, 2, 1 }, bytes);
		Assert.Equal(0x01020304, JALVIBEXBitConverter.ToInt32(bytes, 0));
		// -2.5 is exact in binary, so the round trip can be compared with plain equality.
		Assert.Equal(-2.5, JALVIBEXBitConverter.ToDouble(JALVIBEXBitConverter.GetBytes(-2.5), 0));
	}

	[Fact]
	public void Quality_LevelChangeIsSaved()
	{
		JALVIBEXQualityLevel announced = JALVIBEXQualityLevel.Ultra;
		// announced starts at Ultra, so reading Medium proves the event fired.
		UnityEngine.Events.UnityAction<JALVIBEXQualityLevel> onChanged = l => announced = l;
		JALVIBEXQuality.m_qualityChangedEvent += onChanged;
		try
		{
			JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.High;
			JALVIBEXQuality.DecreaseLevel();
		}
		finally
		{
			// The handler is removed in finally so this static event drops it even when a call
			// throws, and other tests do not run it.
			JALVIBEXQuality.m_qualityChangedEvent -= onChanged;
		}

		Assert.Equal(JALVIBEXQualityLevel.Medium, announced);
		// One step down from High gives Medium, and it is stored as an int under this key.
		Assert.Equal((int)JALVIBEXQualityLevel.Medium, SecurePlayerPrefs.GetInt("CurrentQualitySettingSecurePlayerPrefs_v02"));
	}

	[Fact]
	public void Quality_ChosenLevelIsKeptWhenRead()
	{
		JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.Medium;

		Assert.Equal(JALVIBEXQualityLevel.Medium, JALVIBEXQuality.CurrentQualityLevel);
		Assert.Equal((int)JALVIBEXQualityLevel.Medium, SecurePlayerPrefs.GetInt("CurrentQualitySettingSecurePlayerPrefs_v02"));
	}

	[Fact]
	public void LogWindow_ShowsDebugMessagesOnScreen()
	{
		jalvibexDebug.LogError("Boom", 1f);
		// Two frames give the log call time to bring up the console object.
		UnityHost.RunFrames(2);

		obmeTorManager console = UnityEngine.Object.FindObjectOfType<obmeTorManager>();
		Assert.NotNull(console);
		Assert.Equal("JALVIBEX Console", console.gameObject.name);
		Assert.Equal(FontStyle.Bold, GUI.skin.GetStyle("Label").fontStyle);
	}

	[Fact]
	public void Subtitle_SitsInItsDefaultRect_ExpiresAndCallsBackOnce()
	{
		int callbacks = 0;
		jalvibexSubtitles.ShowSubtitle("Where is everyone?", 0.5f, () => callbacks++);
		// Reads the private static subtitle window by reflection. On a 1920x1080 screen the
		// expected rect is x 480, y 720, width 960, height 270: centred across, near the bottom.
		var window = (jalvibexSubtitlesWindow)typeof(jalvibexSubtitles).GetField("m_subtitleWindow", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Assert.Equal(new Rect(Screen.width / 4f, Screen.height / 3f * 2f, Screen.width / 2f, Screen.height / 4f), window.CurrentRect);

		UnityHost.RunFrames(5);
		// The callback must not fire in the first five frames of a 0.5 s subtitle.
		Assert.Equal(0, callbacks);
		UnityHost.RunUntil(() => callbacks > 0, 200);
		// Five more frames after the first callback check that it fires only once.
		UnityHost.RunFrames(5);

		Assert.Equal(1, callbacks);
		// Removes the static subtitle window so later tests start without it.
		jalvibexSubtitles.Delete();
	}

	[Fact]
	public void VersionLabel_ShowsBuildVersion()
	{
		GameObject go = new GameObject("Version");
		// The object stays inactive until the label is set, so the display's start-up code runs
		// with its field filled in.
		go.SetActive(false);
		Text label = go.AddComponent<Text>();
		VersionNumberDisplay display = go.AddComponent<VersionNumberDisplay>();
		SetField(display, "m_VersionLabel", label);

		go.SetActive(true);

		Assert.Equal("Version  (rev Dev Build)", label.text);
	}

	[Fact]
	public void BuildHelper_ReplacesTokens()
	{
		// $p becomes "Linux", $n becomes "MyGame" with the space removed, $v becomes "v1.2" and $r
		// becomes "42".
		string path = jalvibexBuildHelper.ReplaceStringWithVersionAndPlatform("Builds/$p/$n_$v ($r)", "v1.2", "1.2.0.5", "Linux", "", "42", "My Game", "");

		Assert.Equal("Builds/Linux/MyGame_v1.2 (42)", path);
	}

	[Fact]
	public void BuildHelper_EmptyField_LeavesNoDoubleSeparator()
	{
		// $s is empty here, so "Builds//Game" shrinks to "Builds/Game".
		string path = jalvibexBuildHelper.ReplaceStringWithVersionAndPlatform("Builds/$s/$n", "v1", "1", "Linux", "", "", "Game", "");

		Assert.Equal("Builds/Game", path);
	}

	[Fact]
	public void SaveSystem_ValuesRoundTripAndAreSavedOnQuit()
	{
		UnityHost.Start(typeof(jalvibexPrefs).Assembly);
		jalvibexPrefs.Set("Lives", 3);
		jalvibexPrefs.Set("Spawn", new Vector3(1f, 2f, 3f));
		// The value was set as "Lives" and is read back as "lives", so key lookup must ignore
		// case.
		Assert.Equal(3, jalvibexPrefs.GetValue<int>("lives"));

		UnityHost.Quit();
		// Clearing memory after Quit means the values checked below can only come back from the
		// file that Quit wrote.
		jalvibexPrefs.DeleteAll();
		jalvibexSaveFile save = jalvibexSaveParser.GetSave("jalvibexSaveFile");
		bool loaded = jalvibexSaveParser.LoadFileBinaryFromDisk(ref save);

		Assert.True(File.Exists(Path.Combine(m_DataPath, "Saves", "jalvibexSaveFile.bfssf")));
		Assert.True(loaded);
		Assert.Equal(3, jalvibexPrefs.GetValue<int>("Lives"));
		Assert.Equal(new Vector3(1f, 2f, 3f), jalvibexPrefs.GetValue<Vector3>("Spawn"));
	}

	[Fact]
	public void SaveSystem_Color32RoundTrips()
	{
		UnityHost.Start(typeof(jalvibexPrefs).Assembly);

		jalvibexPrefs.Set("Tint", new Color32(255, 0, 51, 255));

		Assert.Equal(new Color32(255, 0, 51, 255), jalvibexPrefs.GetValue<Color32>("Tint"));
	}

	[Fact]
	public void SaveSystem_JsonSaveReadsBackVectorsAndEnums()
	{
		UnityHost.Start(typeof(jalvibexPrefs).Assembly);
		jalvibexPrefs.Set("Spawn", new Vector3(1f, 2f, 3f));
		jalvibexPrefs.Set("Style", FontStyle.Bold);
		jalvibexSaveFile save = jalvibexSaveParser.GetSave("jalvibexSaveFile");
		// The JSON file is written before memory is cleared, so the Vector3 and the enum must come
		// back from disk.
		jalvibexSaveParser.SaveJSONtoDisk(save);
		jalvibexPrefs.DeleteAll();

		Assert.True(jalvibexSaveParser.LoadFileJSONfromDisk(ref save));
		Assert.Equal(new Vector3(1f, 2f, 3f), jalvibexPrefs.GetValue<Vector3>("Spawn"));
		Assert.Equal(FontStyle.Bold, jalvibexPrefs.GetValue<FontStyle>("Style"));
		// Clears the values so later tests do not see them.
		jalvibexPrefs.DeleteAll();
	}

	[Fact]
	public void CheatButton_AddedThroughWeldaTix_ReachesTheCanvas()
	{
		// The cheats canvas as its prefab holds it: panel, tab header and content parents, and
		// the button and tab content prefabs.
		GameObject canvasObject = new GameObject("CheatsCanvas");
		// The canvas stays inactive until every field is set, so its start-up code sees the whole
		// prefab.
		canvasObject.SetActive(false);
		weldaTixCanvas canvas = canvasObject.AddComponent<weldaTixCanvas>();
		SetField(canvas, "m_CheatCanvas", canvasObject.AddComponent<Canvas>());
		SetField(canvas, "m_Panel", CreateRect("Panel", canvasObject.transform));
		SetField(canvas, "m_DragBackgroundBlocker", new GameObject("Blocker"));
		SetField(canvas, "m_TabParent", CreateRect("Tabs", canvasObject.transform));
		SetField(canvas, "m_TabContentParent", CreateRect("TabContents", canvasObject.transform));

		RectTransform buttonRect = CreateRect("ButtonPrefab");
		weldaTixButton buttonPrefab = buttonRect.gameObject.AddComponent<weldaTixButton>();
		SetField(buttonPrefab, "m_RectTransform", buttonRect);
		SetField(buttonPrefab, "m_Button", buttonRect.gameObject.AddComponent<Button>());
		SetField(buttonPrefab, "m_Text", CreateRect("Label", buttonRect).gameObject.AddComponent<Text>());
		SetField(canvas, "m_Button", buttonPrefab);

		RectTransform contentRect = CreateRect("ContentPrefab");
		weldaTixContent contentPrefab = contentRect.gameObject.AddComponent<weldaTixContent>();
		SetField(contentPrefab, "m_RectTransform", contentRect);
		SetField(contentPrefab, "m_ContentParent", CreateRect("Content", contentRect));
		SetField(canvas, "m_TabContent", contentPrefab);
		canvasObject.SetActive(true);

		bool clicked = false;
		weldaTix.Button("God mode", () => clicked = true);
		weldaTix.Draw();
		// The button goes under the default tab "General", Draw builds it on the canvas, and
		// CONFIRM presses the only button there.
		weldaTix.SendInputAction(UIInputAction.CONFIRM);

		Assert.True(weldaTix.IsShowing);
		Assert.True(clicked);
		Text[] texts = canvasObject.GetComponentsInChildren<Text>(true);
		Assert.Contains(texts, t => t.text == "General");
		Assert.Contains(texts, t => t.text == "God mode");
	}
}
