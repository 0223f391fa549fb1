/*
 * Tests the time altar's past/future switch and the statue portal's delayed opening. The
 * constructor wraps UnityHost.PopulateScene so that only the Area1 scene also gets Past- and
 * Future-tagged objects, a ground tilemap on the past tileset, the altar, the teleport FX and
 * cloud managers. The altar test meditates twice and checks that objects, tileset, player scale
 * and the HUD message swap each time. The statue test builds its own small scene.
 */
using Assets.SimpleLocalization;
using CreativeSpore.SuperTilemapEditor;
using Fungus;
using MoreMountains.CorgiEngine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 15: meditating at the time altar switches the level between past and future (GameEvents.SwitchTime →
/// BGLevelManager.ToggleFuturePast): the Past/Future objects swap, the player takes the other age's look and the
/// HUD names the new time zone.
/// </summary>
public class TimeTravelTests : LevelTestBase
{
	/// <summary>
	/// Recreated on each Area1 population. The tests compare their activeSelf to tell which age is
	/// showing.
	/// </summary>
	private GameObject m_Past, m_Future;
	private STETilemap m_Ground;
	/// <summary>
	/// The single past/future pair; the ground tilemap's Tileset is expected to flip between its
	/// two members.
	/// </summary>
	private readonly TilesetPair m_Tilesets = new TilesetPair();

	public TimeTravelTests()
	{
		m_Tilesets.TileSetPast = ScriptableObject.CreateInstance<Tileset>();
		m_Tilesets.TileSetFuture = ScriptableObject.CreateInstance<Tileset>();
		// The previous delegate is kept and called first, so the base level setup still runs
		// before these additions.
		System.Action<Scene> populate = UnityHost.PopulateScene;
		UnityHost.PopulateScene = scene =>
		{
			populate(scene);
			if (scene.name != Area1) return;
			(m_Past = new GameObject("PastBridge")).tag = "Past";
			(m_Future = new GameObject("FutureRuin")).tag = "Future";
			// The ground starts on TileSetPast, the first member of this pair.
			GameObject.Find("BGLevelManager").GetComponent<BGLevelManager>().Tilesets = new[] { m_Tilesets };
			m_Ground = Create<STETilemap>("Ground");
			m_Ground.tag = "CommonTilemap";
			m_Ground.Tileset = m_Tilesets.TileSetPast;
			GameObject.Find("Player").AddComponent<BGCharacterHorizontalMovement>();
			Create<InputManager>("InputManager");
			Create<AltarTimetravel>("Altar");
			TimeTravelTeleportFXController fx = Create<TimeTravelTeleportFXController>("TimeTravelFX");
			SetField(fx, "_animator", fx.gameObject.AddComponent<Animator>());
			GameObject.Find("LevelMainCamera").tag = "MainCamera";
			DayNight dayNight = GameObject.Find("DayNightManager").GetComponent<DayNight>();
			dayNight.CloudsManagerPast = Child(dayNight.gameObject, "CloudsPast");
			dayNight.CloudsManagerFuture = Child(dayNight.gameObject, "CloudsFuture");
			dayNight.CloudsManagerPast.AddComponent<CloudsManager>().enabled = false;
			dayNight.CloudsManagerFuture.AddComponent<CloudsManager>().enabled = false;
		};
	}

	[Fact]
	public void MeditatingAtTheAltar_SwitchesToTheFuture_AndBack()
	{
		// The two messages the HUD's time zone text should show after each switch.
		LocalizationManager.Dictionary.Clear();
		LocalizationManager.Language = "English";
		LocalizationManager.ReadTable("Key,English\nGAMETEXT.ChangeIntoTheFuture,Into the future\nGAMETEXT.ChangeIntoThePast,Into the past\n");
		HUDMessagesController messages = HUDController.Instance.HUDMessagesController;
		TextMeshProUGUI timeZoneText = Child(messages.gameObject, "TimeZoneText").AddComponent<TextMeshProUGUI>();
		// The message is written through the Writer, so the test polls the text for up to 600
		// frames instead of reading it at once.
		SetField(messages, "_timeZoneMessageWritter", timeZoneText.gameObject.AddComponent<Writer>());
		PlayLevel(() => m_Game.NewGame());
		Assert.False(Level.IsFuture);
		Assert.True(m_Past.activeSelf && !m_Future.activeSelf);
		// PlayerOld is scaled to 1.2. After the switch to the future the player's x scale reads
		// 1.2; after the switch back it reads 1.
		Level.PlayerOld.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
		AltarTimetravel altar = Object.FindObjectOfType<AltarTimetravel>();
		altar.StartMeditate();
		Assert.True(UnityHost.RunUntil(() => timeZoneText.text == "Into the future", 600));
		Assert.True(Level.IsFuture);
		Assert.True(!m_Past.activeSelf && m_Future.activeSelf);
		Assert.Same(m_Tilesets.TileSetFuture, m_Ground.Tileset);
		Assert.Equal(1.2f, Player.transform.localScale.x);
		Assert.True(GameManager.Instance.Flowchart.GetBooleanVariable("IsFuture"));

		// Three hundred frames pass before the second meditation.
		UnityHost.RunFrames(300);
		altar.StartMeditate();
		Assert.True(UnityHost.RunUntil(() => timeZoneText.text == "Into the past", 600));
		Assert.False(Level.IsFuture);
		Assert.True(m_Past.activeSelf && !m_Future.activeSelf);
		Assert.Same(m_Tilesets.TileSetPast, m_Ground.Tileset);
		Assert.Equal(1f, Player.transform.localScale.x);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void StatueGrandOpening_StartsTheOpeningAfterItsDelay()
	{
		StatueTimePortal portal = null;
		UnityHost.Build(() =>
		{
			Create<BGLevelManager>();
			portal = Create<StatueTimePortal>("StatueTimePortal");
			portal.Statue = Child(portal.gameObject, "Statue");
			portal.Statue.AddComponent<BGPlatformPathMovement>();
			portal.AppearPFX = Child(portal.gameObject, "AppearPFX");
			portal.AppearPFX.SetActive(false);
		});
		UnityHost.Step();

		// After 3 frames the effect is still inactive, showing the delay. It must then appear
		// within 60 frames.
		portal.StatueGrandOpening();
		UnityHost.RunFrames(3);
		Assert.False(portal.AppearPFX.activeSelf);
		Assert.True(UnityHost.RunUntil(() => portal.AppearPFX.activeSelf, 60));
		Assert.Empty(UnityHost.Exceptions);
	}
}
