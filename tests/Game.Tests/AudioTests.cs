using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 31: the level's music states, a music zone the player walks through, and one-shot sounds through the sound manager.
/// </summary>
public class AudioTests : LevelTestBase
{
	private static string State(string group) { return AkSoundEngine.States[group]; }

	/// a zone ahead of the player (which, as its prefab, has a body)
	private T Zone<T>() where T : MonoBehaviour
	{
		T zone = null;
		UnityHost.Build(() =>
		{
			Player.gameObject.AddComponent<Rigidbody2D>();
			zone = Create<T>();
			zone.transform.position = new Vector3(5f, 0f, 0f);
			BoxCollider2D box = zone.gameObject.AddComponent<BoxCollider2D>();
			box.size = new Vector2(2f, 1000f);
			box.isTrigger = true;
		});
		UnityHost.Step();
		return zone;
	}

	[Fact]
	public void LevelMusic_ZoneSwitchesTheStateBySide_SfxPlayOnlyWhileOn()
	{
		foreach (string group in new[] { "Time", "Music_State", "boss" }) AkSoundEngine.SetState(group, "");
		PlayLevel(() => m_Game.NewGame());
		Assert.Equal("Past", State("Time"));
		Assert.Equal("Calm", State("Music_State"));
		Assert.Equal("None", State("boss"));
		Assert.Equal("level", SoundManager.Instance.GameSceneSwitch);

		Zone<MusicStateTrigger>().ActivateSwitchOnCollision = true;
		Player.transform.position = new Vector3(5f, 0f, 0f);
		UnityHost.RunFrames(3);
		Assert.Equal("Action", State("Music_State"));
		Assert.Equal("Normal", State("action_state"));
		Player.transform.position = new Vector3(8f, 0f, 0f);
		UnityHost.RunFrames(3);
		Assert.Equal("Calm", State("Music_State"));

		SoundManager sound = SoundManager.Instance;
		Assert.NotEqual(0u, sound.PlaySound("crystal_pickup", Player.gameObject));
		sound.SfxToggle();
		Assert.Equal(0u, sound.PlaySound("crystal_pickup", Player.gameObject));
		Assert.Equal(0u, sound.PlayUISound("ui_select", Player.gameObject));
		sound.SfxToggle();
		Assert.NotEqual(0u, sound.PlayUISound("ui_select", Player.gameObject));
		Assert.Empty(UnityHost.Exceptions);
	}

	/// <summary>A boss arena's zone switches the music's game scene from the level's to the boss's.</summary>
	[Fact]
	public void BossZone_SwitchesTheMusicGameScene()
	{
		PlayLevel(() => m_Game.NewGame());
		GameObject music = SoundManager.Instance.gameObject;
		Assert.Equal("level", AkSoundEngine.Switches[(music, "GameScene")]);

		Zone<MusicGameSceneTrigger>().ActivateSwitchOnCollision = true;
		Player.transform.position = new Vector3(5f, 0f, 0f);
		UnityHost.RunFrames(3);
		Assert.Equal("boss", AkSoundEngine.Switches[(music, "GameScene")]);
		Assert.Empty(UnityHost.Exceptions);
	}

	/// <summary>In the tower the tension follows the monolith shards the player holds: up to 3, 4–5, 6 or more.</summary>
	[Fact]
	public void TowerTension_FollowsTheMonolithShardsHeld()
	{
		PlayLevel(() => m_Game.NewGame());
		Inventory inventory = Create<Inventory>("MainInventory");
		inventory.Content = new InventoryItem[8];
		Player.GetComponent<BGCharacterInventory>().MainInventory = inventory;
		InventoryItem shard = ScriptableObject.CreateInstance<InventoryItem>();
		shard.ItemID = GameManager.C_ItemMonolithShard;
		string[] expected = { "Tension_01", "Tension_01", "Tension_01", "Tension_01", "Tension_02", "Tension_02", "Tension_03", "Tension_03" };
		for (int held = 0; held < expected.Length; held++)
		{
			SoundManager.Instance.SetMusicIslandState("Tower");
			Assert.Equal("Tower", State("Island"));
			Assert.Equal(expected[held], State("Action_State"));
			inventory.AddItem(shard, 1);
		}
	}
}
