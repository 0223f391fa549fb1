using CreativeSpore.SuperTilemapEditor;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using Xunit;

/// <summary>
/// Job 16: the level's environment — the day/night light follows the time of day, a weather zone measures how far
/// the player has crossed it, a hidden area's cover fades away when the player enters.
/// </summary>
public class EnvironmentTests : GameTestBase
{
	private static readonly Color Noon = Color.white, Midnight = new Color(0.1f, 0.1f, 0.4f, 1f);
	private DayNight m_DayNight;
	private GameObject m_Player;

	/// The level's managers, its sky (a day palette from midnight to noon and back) and the player.
	private void CreateLevel(System.Action more)
	{
		UnityHost.Build(() =>
		{
			Create<SoundManager>();
			Create<BGLevelManager>();
			m_DayNight = Create<DayNight>("DayNightManager");
			// From 0 to 0.5 the light is Noon; from 0.5 to 1 it moves toward Midnight. At 0.75 the
			// blue is about (1 + 0.4) / 2 = 0.7, inside the checked range of 0.6 to 0.8.
			m_DayNight.PastColors = new[]
			{
				new DayNightColor { StartTime = 0f, EndTime = 0.5f, AmbientColor = Noon },
				new DayNightColor { StartTime = 0.5f, EndTime = 1f, AmbientColor = Midnight },
			};
			// All four palette sets share the past palette, so the same colours apply whichever
			// set is active.
			m_DayNight.FutureColors = m_DayNight.CaveColors = m_DayNight.TempleColors = m_DayNight.PastColors;
			m_DayNight.ParallaxTreeMaterial = m_DayNight.PastCloudsMaterial = m_DayNight.CharacterMaterial = new Material((Shader)null);
			m_DayNight.AmbientLight = new GameObject("AmbientLight").AddComponent<Light2D>();
			m_DayNight.SunMoon = new GameObject("SunMoon");
			m_DayNight.Sun = new GameObject("Sun");
			m_DayNight.Moon = new GameObject("Moon");
			m_Player = new GameObject("Player");
			m_Player.tag = "Player";
			m_Player.AddComponent<Rigidbody2D>();
			// The player starts at x 10 with a 0.2 collider, outside every zone built at x 0 to 5.
			m_Player.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
			m_Player.transform.position = new Vector3(10f, 0f, 0f);
			if (more != null) more();
		});
		UnityHost.Step();
	}

	/// A trigger zone centred at x, under parent.
	private static GameObject Zone(string name, Transform parent, float x, float width)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		go.transform.position = new Vector3(x, 0f, 0f);
		BoxCollider2D zone = go.AddComponent<BoxCollider2D>();
		// The zone spans x minus width/2 to x plus width/2 and is 2 high.
		zone.size = new Vector2(width, 2f);
		zone.isTrigger = true;
		return go;
	}

	[Fact]
	public void DayNight_AmbientLightFollowsTheTimeOfDay_NightBringsTheMoon()
	{
		CreateLevel(null);
		// A very short day lets the clock pass 0.75 and reach night within the 600-step limits.
		m_DayNight.DayMinutes = 0.05f;
		m_DayNight.SetSpecificTime(0.5f);
		Assert.Equal(Noon, m_DayNight.AmbientLight.color);
		Assert.False(m_DayNight.Moon.activeSelf);

		Assert.True(UnityHost.RunUntil(() => m_DayNight.DayTime >= 0.75f, 600));
		// The light is refreshed only every UpdateFrameRate frames. Running one more guarantees a
		// refresh before the colour is read.
		UnityHost.RunFrames(m_DayNight.UpdateFrameRate + 1);
		Assert.InRange(m_DayNight.AmbientLight.color.b, 0.6f, 0.8f);
		Assert.False(m_DayNight.IsNight);

		Assert.True(UnityHost.RunUntil(() => m_DayNight.IsNight, 600));
		Assert.True(BGLevelManager.Instance.IsNight);
		Assert.True(m_DayNight.Moon.activeSelf);
		UnityHost.RunFrames(m_DayNight.UpdateFrameRate + 1);
		// Deep in the night the red sits near Midnight's 0.1.
		Assert.InRange(m_DayNight.AmbientLight.color.r, 0.1f, 0.2f);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void WeatherZone_DepthFollowsThePlayer_WeatherFullyOnNearTheFarSide_OffWhenLeftByTheEntry()
	{
		WeatherEnter zone = null;
		ParticleSystem snow = null;
		CreateLevel(() =>
		{
			zone = Zone("SnowZone", null, 0f, 4f).AddComponent<WeatherEnter>();
			zone.Weather = WeatherType.SnowEasy;
			m_DayNight.WeatherParticles = new GameObject[4];
			m_DayNight.WeatherParticles[(int)WeatherType.SnowEasy] = new GameObject("Snow");
			snow = new GameObject("Particles").AddComponent<ParticleSystem>();
			snow.transform.SetParent(m_DayNight.WeatherParticles[(int)WeatherType.SnowEasy].transform);
		});

		// entering from the right (the zone spans x -2..2)
		m_Player.transform.position = new Vector3(1f, 0f, 0f);
		UnityHost.RunFrames(3);
		Assert.True(m_DayNight.IsInWeather);
		// The zone spans -2 to 2. Entering from the right to x 1 is 1 of 4 units deep, giving
		// 0.25.
		Assert.Equal(0.25f, m_DayNight.WeatherDepth, 3);
		// At a quarter depth the weather is not on yet. At x -1.9 the depth is 0.975 and the snow
		// starts.
		Assert.Equal(WeatherType.None, m_DayNight.CurrentWeather);

		m_Player.transform.position = new Vector3(-1.9f, 0f, 0f);
		UnityHost.RunFrames(3);
		Assert.Equal(WeatherType.SnowEasy, m_DayNight.CurrentWeather);
		Assert.True(snow.isPlaying);

		// The player goes back to the entry side first, then leaves there, which turns the weather
		// and its particles off.
		m_Player.transform.position = new Vector3(1.9f, 0f, 0f);
		UnityHost.RunFrames(3);
		m_Player.transform.position = new Vector3(10f, 0f, 0f);
		UnityHost.RunFrames(3);
		Assert.False(m_DayNight.IsInWeather);
		Assert.Equal(WeatherType.None, m_DayNight.CurrentWeather);
		Assert.False(snow.isPlaying);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void HiddenArea_CoverFadesOutWhenThePlayerEnters_AndBackAtTheExit()
	{
		HiddenAreas area = null;
		STETilemap cover = null;
		CreateLevel(() =>
		{
			area = Create<HiddenAreas>("HiddenArea");
			area.gameObject.AddComponent<TilemapGroup>();
			// The first child tilemap is Tilemaps[0]. The cover, as the second, is the one that
			// fades.
			new GameObject("Ground").AddComponent<STETilemap>().transform.SetParent(area.transform); // Tilemaps[0]
			cover = new GameObject("Cover").AddComponent<STETilemap>();
			cover.transform.SetParent(area.transform);
			GameObject triggers = new GameObject("Triggers");
			triggers.transform.SetParent(area.transform);
			// The entry trigger sits under a "Triggers" child. The exit sits directly under the
			// area at x 5.
			Zone("Entry", triggers.transform, 0f, 2f).AddComponent<HiddenArea>();
			Zone("Exit", area.transform, 5f, 1f).AddComponent<HiddenAreaExit>();
		});
		UnityHost.RunFrames(5);
		Assert.Equal(1f, cover.TintColor.a);

		m_Player.transform.position = Vector3.zero;
		// Sixty frames give the fade time to finish.
		UnityHost.RunFrames(60);
		Assert.Equal(HiddenAreas.States.Revealed, area.State);
		Assert.Equal(0f, cover.TintColor.a);

		m_Player.transform.position = new Vector3(5f, 0f, 0f);
		UnityHost.RunFrames(60);
		Assert.Equal(HiddenAreas.States.Hidden, area.State);
		Assert.Equal(1f, cover.TintColor.a);
		Assert.Empty(UnityHost.Exceptions);
	}
}
