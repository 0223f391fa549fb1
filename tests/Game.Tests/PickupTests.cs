using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// Job 14 (pickups and inventory): crystals from a chest, pulled in by the player's magnet, counted on the HUD
/// and spent at a crystal lock.
/// </summary>
public class PickupTests : PlayerLevelTestBase
{
	private Inventory m_Inventory;
	private TextMeshProUGUI m_CrystalsText;
	private BaseItem m_CrystalItem;

	/// The level with the main inventory, the player's inventory ability and magnet shield, the HUD's counters,
	/// and a chest 2 units ahead that drops three crystals (a pooled prefab that switches off once picked).
	private Chest CreatePickupLevel()
	{
		CreateLevel();
		Chest chest = null;
		UnityHost.Build(() =>
		{
			m_Inventory = Create<Inventory>("MainInventory");
			m_Inventory.Content = new InventoryItem[4];
			GameObject player = m_Player.gameObject;
			player.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			player.AddComponent<BGCharacterInventory>();
			player.AddComponent<BGCharacterButtonActivation>();
			GameObject magnet = new GameObject("MagnetShield");
			magnet.tag = "MagneticField";
			magnet.transform.SetParent(player.transform, false);
			magnet.AddComponent<CircleCollider2D>().isTrigger = true;
			player.GetComponent<AncientInterfaceCrystalCollector>().MagnetShield = magnet;
			SetField(HUDController.Instance, "_crystalsCountText", m_CrystalsText = Create<TextMeshProUGUI>());
			SetField(HUDController.Instance, "_shardsCountText", Create<TextMeshProUGUI>());
			HUDController.Instance._promptObject = PuzzleTests.CreatePrompt();

			// the crystal asset: stackable, and usable so that spending uses it up
			BaseItem crystalItem = m_CrystalItem = ScriptableObject.CreateInstance<BaseItem>();
			crystalItem.ItemID = "Crystal";
			crystalItem.MaximumStack = 99;
			crystalItem.Usable = true;
			GameObject crystal = UnityHost.CreatePrefab("Crystal", typeof(CircleCollider2D), typeof(CrystalPicker));
			crystal.GetComponent<CircleCollider2D>().isTrigger = true;
			crystal.GetComponent<CrystalPicker>().Item = crystalItem;
			crystal.GetComponent<CrystalPicker>().DisableOnPick = true;

			chest = new GameObject("Chest").AddComponent<Chest>();
			chest.transform.position = new Vector3(2f, 0f, 0f);
			chest.DeckOpen = new GameObject("DeckOpen");
			chest.DeckClosed = new GameObject("DeckClosed");
			BonusOnHit bonus = chest.gameObject.AddComponent<BonusOnHit>();
			bonus.BonusesOnKill = new List<Bonus> { new Bonus { BonusPrefab = crystal, BonusProbability = 1f, BonusCount = 3 } };
		});
		m_Player.CacheAbilities();
		m_Player.SetInputManager();
		UnityHost.Step();
		// what the level's start does for the HUD; the crystal collector is upgraded at its altar
		HUDController.Instance.InitHUD();
		m_Player.GetComponent<AncientInterfaceCrystalCollector>().SetLevel(1);
		return chest;
	}

	[Fact]
	public void ChestCrystalsAreMagnetisedIntoTheInventory_ACrystalLockSpendsThem()
	{
		Chest chest = CreatePickupLevel();
		chest.Open();
		Assert.Equal(Chest.States.Open, chest.State);

		// they rise from the chest, settle (0.6 s), then fly to the player and are taken one by one
		Assert.True(UnityHost.RunUntil(() => m_Inventory.GetQuantity("Crystal") == 3, 120));
		Assert.Equal("3/10", m_CrystalsText.text);
		Assert.Empty(Object.FindObjectsOfType<CrystalPicker>());

		// a lock that takes two crystals, where the player stands
		int opened = 0;
		UnityHost.Build(() =>
		{
			BGKeyOperatedZone zone = new GameObject("CrystalLock").AddComponent<BGKeyOperatedZone>();
			zone.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			zone.KeyID = "Crystal";
			zone.KeyCount = 2;
			zone.KeyAction = new UnityEvent();
			zone.KeyAction.AddListener(() => opened++);
		});
		UnityHost.RunFrames(2);
		m_Input.InteractButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
		UnityHost.Step();

		Assert.Equal(1, opened);
		Assert.Equal(1, m_Inventory.GetQuantity("Crystal"));
		Assert.Equal("1/10", m_CrystalsText.text);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void CrystalsStopAtTheCollectorsCapacity()
	{
		Chest chest = CreatePickupLevel();
		m_Inventory.AddItem(m_CrystalItem, 9);
		chest.Open();

		// one short of the 10 the collector holds: the chest still drops three, only one is taken
		Assert.True(UnityHost.RunUntil(() => m_Inventory.GetQuantity("Crystal") == 10, 120));
		UnityHost.RunFrames(60);
		Assert.Equal(10, m_Inventory.GetQuantity("Crystal"));
		Assert.Equal(2, Object.FindObjectsOfType<CrystalPicker>().Length);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void AChestOpenedAtFullCapacity_DropsNoCrystal()
	{
		Chest chest = CreatePickupLevel();
		m_Inventory.AddItem(m_CrystalItem, 10);
		chest.Open();

		// the collector is full: no crystal comes out of the chest, none appears elsewhere
		UnityHost.RunFrames(60);
		Assert.Equal(10, m_Inventory.GetQuantity("Crystal"));
		Assert.Empty(Object.FindObjectsOfType<CrystalPicker>());
		Assert.Empty(UnityHost.Exceptions);
	}
}
