using Doozy.Engine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : GameTestBase
{
	private HUDController m_Hud;
	private HUDMessagesController m_Messages;
	private UIPopup m_PlacePopup, m_BossPopup;
	private TextMeshProUGUI m_PlaceName, m_BossName, m_Crystals, m_Shards;
	private GameObject m_CrystalsAndShards;

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}

	/// <summary>The HUD canvas of the boot scene: lives bar, counters, the messages view and its popups.</summary>
	private void CreateHud()
	{
		m_Hud = Create<HUDController>();
		m_Hud.HUDMessages = MenuWorld.View();
		GameObject lives = new GameObject("Lives");
		for (int i = 0; i < 3; i++)
		{
			GameObject life = Child(lives, "Life" + i);
			life.AddComponent<Image>();
			life.AddComponent<Animator>();
		}
		SetField(m_Hud, "_livesInfoContainer", lives);
		SetField(m_Hud, "_crystalsAndShardsContainer", m_CrystalsAndShards = new GameObject("CrystalsAndShards"));
		SetField(m_Hud, "_crystalsInfoContainer", Child(m_CrystalsAndShards, "Crystals"));
		SetField(m_Hud, "_crystalsCountText", m_Crystals = Create<TextMeshProUGUI>());
		SetField(m_Hud, "_shardsInfoContainer", Child(m_CrystalsAndShards, "Shards"));
		SetField(m_Hud, "_shardsCountText", m_Shards = Create<TextMeshProUGUI>());

		m_Messages = m_Hud.HUDMessagesController = Create<HUDMessagesController>();
		SetField(m_Messages, "_placeMessagePopup", m_PlacePopup = Create<UIPopup>());
		SetField(m_Messages, "_placeNameText", m_PlaceName = Create<TextMeshProUGUI>());
		SetField(m_Messages, "_bossNameMessagePopup", m_BossPopup = Create<UIPopup>());
		SetField(m_Messages, "_bossNameText", m_BossName = Create<TextMeshProUGUI>());
		foreach (string popup in new[] { "_systemMessagePopup", "_objectiveMessagePopup", "_abilitiesNotificationPopup" })
			SetField(m_Messages, popup, Create<UIPopup>());
		Animator button = Create<Animator>("AbilityButton");
		button.gameObject.AddComponent<IngameButtonReference>().IngameButton = button;
		SetField(m_Messages, "_abilitiesNotificationButton", button);
	}

	[Fact]
	public void PlaceMessage_ShowsItsNameUntilItsDelayPasses_ANewerOneRestartingTheDelay()
	{
		MenuWorld.Boot();
		UnityHost.Build(CreateHud);
		UnityHost.Step();

		m_Messages.ShowMessage(HUDMessagesTypes.PlaceMessage, "Village");
		Assert.Equal("Village", m_PlaceName.text);
		Assert.True(m_PlacePopup.IsVisible);
		UnityHost.RunUntil(() => Time.time >= 3f, 1000);
		m_Messages.ShowMessage(HUDMessagesTypes.PlaceMessage, "Bridge");
		UnityHost.RunUntil(() => Time.time >= 5f, 1000);
		Assert.True(m_PlacePopup.IsVisible);
		Assert.Equal("Bridge", m_PlaceName.text);

		Assert.True(UnityHost.RunUntil(() => m_PlacePopup.IsHidden, 1000));
		Assert.InRange(Time.time, 7f, 7.1f);
	}

	[Fact]
	public void SystemMessage_ANewerOneRestartsTheDelay()
	{
		MenuWorld.Boot();
		UIPopup system = null;
		UnityHost.Build(() =>
		{
			CreateHud();
			SetField(m_Messages, "_systemMessagePopup", system = Create<UIPopup>());
			SetField(m_Messages, "_systemMessageWritter", Create<TextMeshProUGUI>("SystemText").gameObject.AddComponent<Fungus.Writer>());
		});
		UnityHost.Step();

		m_Messages.ShowMessage(HUDMessagesTypes.SystemMesage, "Saved");
		UnityHost.RunUntil(() => Time.time >= 3f, 1000);
		m_Messages.ShowMessage(HUDMessagesTypes.SystemMesage, "Saved again");
		UnityHost.RunUntil(() => Time.time >= 5f, 1000);
		Assert.True(system.IsVisible);
		Assert.True(UnityHost.RunUntil(() => system.IsHidden, 1000));
		Assert.InRange(Time.time, 7f, 7.1f);
	}

	[Fact]
	public void Messages_HiddenHudDropsAllButBossNames_LevelEndClearsThem()
	{
		MenuWorld.Boot();
		UIPopup timeZone = null;
		TextMeshProUGUI timeZoneText = null;
		UnityHost.Build(() =>
		{
			CreateHud();
			SetField(m_Messages, "_timeZoneMessagePopup", timeZone = Create<UIPopup>());
			timeZoneText = Create<TextMeshProUGUI>("TimeZoneText");
			SetField(m_Messages, "_timeZoneMessageWritter", timeZoneText.gameObject.AddComponent<Fungus.Writer>());
		});
		UnityHost.Step();
		m_Messages.ShowMessage(HUDMessagesTypes.TimeZoneMessage, "Past");
		UnityHost.RunFrames(10);
		Assert.Equal("Past", timeZoneText.text);

		m_Hud.HUDMessages.Hide();
		m_Messages.ShowMessage(HUDMessagesTypes.PlaceMessage, "Village");
		m_Messages.ShowMessage(HUDMessagesTypes.BossName, "Tormentor");
		Assert.True(m_PlacePopup.IsHidden);
		Assert.Equal("", m_PlaceName.text);
		Assert.True(m_BossPopup.IsVisible);
		Assert.Equal("Tormentor", m_BossName.text);

		MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.LevelEnd));
		Assert.True(m_BossPopup.IsHidden);
		Assert.True(timeZone.IsHidden);
	}

	[Fact]
	public void Counters_ShowTheInventorysCrystalsAndShards_HiddenWithoutCollectorCapacity()
	{
		MenuWorld.Boot();
		Inventory inventory = null;
		UnityHost.Build(() =>
		{
			inventory = Create<Inventory>("MainInventory");
			inventory.Content = new InventoryItem[4];
			BGCharacter player = Create<BGCharacter>("Player");
			BGHealth health = player.gameObject.AddComponent<BGHealth>();
			health.InitialHealth = health.MaximumHealth = 3;
			player.gameObject.AddComponent<BGCharacterInventory>();
			player.gameObject.AddComponent<AncientInterfaceCrystalCollector>();
			LevelManager level = Create<LevelManager>();
			level.SceneCharacters.Add(player);
			level.enabled = false;
			CreateHud();
		});
		UnityHost.Step();
		foreach (string id in new[] { "Crystal", "MonolithShard" })
		{
			InventoryItem item = ScriptableObject.CreateInstance<InventoryItem>();
			item.ItemID = id;
			item.MaximumStack = 99;
			inventory.AddItem(item, id.Length);
		}
		GameManager.Instance.AncientInterfaceCrystalCollectorLevel = 1;

		m_Hud.InitHUD();
		m_Hud.RefreshHUD();
		Assert.Equal("7/10", m_Crystals.text);
		Assert.Equal("13", m_Shards.text);

		GameManager.Instance.AncientInterfaceCrystalCollectorLevel = 0;
		m_Hud.RefreshHUD();
		Assert.False(m_CrystalsAndShards.activeSelf);
	}

	[Fact]
	public void LocationPointer_UnknownOrUnassignedKeysLeaveTheirDirectionEmpty()
	{
		MenuWorld.Boot();
		MenuWorld.ReadTable("Key,English\nPLACES.Village,Village\n");
		LocationPointer pointer = null;
		Text left = null, right = null;
		UnityHost.Build(() =>
		{
			CreateHud();
			PointerPromptObject prompt = Create<PointerPromptObject>();
			GameObject texts = Child(prompt.gameObject, "Texts");
			left = Child(texts, "Left").AddComponent<Text>();
			right = Child(texts, "Right").AddComponent<Text>();
			prompt.TextLeft = left.gameObject;
			prompt.TextRight = right.gameObject;
			prompt.TextUp = Child(texts, "Up");
			prompt.TextDown = Child(texts, "Down");
			prompt.CanvasGroup = prompt.gameObject.AddComponent<CanvasGroup>();
			m_Hud._pointerPromptObject = prompt;
			pointer = Create<LocationPointer>();
			pointer.LeftLocation = "PLACES.Village";
			pointer.RightLocation = "PLACES.Nowhere";
			pointer.UpLocation = pointer.DownLocation = "UNASSIGNED STRING!";
		});
		UnityHost.Step();

		pointer.Show();
		Assert.Equal("Village", left.text);
		Assert.True(left.gameObject.activeSelf);
		Assert.Equal("", right.text);
		Assert.False(right.gameObject.activeSelf);
	}

	[Fact]
	public void CameraFades_CoverThenUncoverTheScreen_CallingBackAfterTheDuration()
	{
		MenuWorld.Boot();
		Image overlay = null;
		UnityHost.Build(() =>
		{
			CreateHud();
			m_Hud.FadeOverlayImage = overlay = Create<Image>("FadeOverlay");
			overlay.gameObject.AddComponent<CanvasGroup>();
		});
		UnityHost.Step();
		CanvasGroup group = overlay.GetComponent<CanvasGroup>();
		bool done = false;
		float start = Time.unscaledTime;

		m_Hud.FadeOutCamera(0.5f, () => done = true, true, true);
		Assert.True(BGInputManager.Instance.IsCutsceneMode);
		Assert.Equal(Color.white, overlay.color);
		Assert.True(UnityHost.RunUntil(() => done, 100));
		Assert.InRange(Time.unscaledTime - start, 0.5f, 0.55f);
		Assert.Equal(1f, group.alpha);
		Assert.False(BGInputManager.Instance.IsCutsceneMode);

		done = false;
		m_Hud.FadeInCamera(0.5f, () => done = true);
		Assert.True(UnityHost.RunUntil(() => done, 100));
		Assert.Equal(0f, group.alpha);
	}
}
