/*
 * Builds small Unity scenes for the in-game journal menu. It checks, through MMEventManager events
 * and the active state of objects read from private fields, how unlocked map fragments are marked,
 * how seeing them clears the marks, and when the achievement is given. Wired fills a component's
 * unset serialized engine and UI fields with new child objects after the test has set its own
 * fields. Part reads a private GameObject field back by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Doozy.Engine.UI;
using JALVIBEX.ConsoleManagers;
using JALVIBEX.ConsoleManagers.Achievements;
using JALVIBEX.ConsoleManagers.User;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Job 28: the in-game journal menu — its tabs, and the map tab whose fragments show unlocked and "new" until seen.
/// </summary>
public class JournalTests : GameTestBase
{
	public override void Dispose()
	{
		// The callback is static, and the map test points it at a lambda holding that test's own
		// list, so it is cleared before the base teardown.
		AchievementsManager.OnAchievementCompleted = null;
		base.Dispose();
	}

	/// <summary>Gives every unset serialized object, engine or UI part of a component a child of its own, as its
	/// prefab holds them; the game's own parts are given by the test.</summary>
	private static T Wired<T>(T component) where T : Component
	{
		for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
		{
			// DeclaredOnly returns only each class's own fields, and a base class's private fields
			// are found only by looking at that class, hence the walk up towards MonoBehaviour.
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				Type kind = field.FieldType;
				bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
				// && binds tighter than ||, so this means a GameObject, or a concrete Component
				// type from outside the assembly holding MapEntry. Abstract types cannot be added,
				// and game types are left for the test to set.
				bool part = kind == typeof(GameObject) || typeof(Component).IsAssignableFrom(kind) && !kind.IsAbstract && kind.Assembly != typeof(MapEntry).Assembly;
				// Casting to UnityEngine.Object makes != use Unity's comparison, so a field
				// already holding a live object is kept; that is why Fragment can set _UIbutton
				// before calling Wired.
				if (!serialized || !part || field.GetValue(component) as Object != null) continue;
				GameObject child = new GameObject(field.Name);
				child.transform.SetParent(component.transform);
				field.SetValue(component, kind == typeof(GameObject) ? (object)child : child.AddComponent(kind));
			}
		}
		return component;
	}

	/// <summary>An object a component holds in a serialized field of its own or of a base class.</summary>
	private static GameObject Part(object owner, string field)
	{
		Type type = owner.GetType();
		while (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) == null) type = type.BaseType;
		return (GameObject)type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).GetValue(owner);
	}

	/// <summary>
	/// The map area and map view are game types that Wired skips, so each is created and wired
	/// separately and then set here.
	/// </summary>
	private static MapEntry Fragment(string id)
	{
		MapEntry entry = Create<MapEntry>(id);
		SetField(entry, "_UIbutton", entry.GetComponent<UIButton>());
		Wired(entry);
		SetField(entry, "_contentID", id);
		SetField(entry, "_mapArea", Wired(Create<MapArea>()));
		SetField(entry, "_mapAreasDisplay", Wired(Create<MapView>()));
		return entry;
	}

	private static MapUnlockableContent Content(string id)
	{
		// For ForestIslandMap1 the key is MAP.ForestIslandMap1, which the map test's table turns
		// into Old bridge.
		MapUnlockableContent content = new MapUnlockableContent { Island = MapIslandsEnum.Forest, localizationKey = "MAP." + id };
		SetField(content, "_id", id);
		return content;
	}

	[Fact]
	public void MapFragments_ShowUnlockedAndNewUntilSeen_AllOfThemGiveTheAchievement()
	{
		MenuWorld.Boot();
		// The table has Key and English columns; the popup text checked below is Map fragment: and
		// Old bridge joined by a space.
		MenuWorld.ReadTable("Key,English\nGAMETEXT.MapFragmentUnlocked,Map fragment:\nMAP.ForestIslandMap1,Old bridge\n");
		UnlockablesTests.Database(UnlockablesTests.Entry("ForestIslandMap1"), UnlockablesTests.Entry("ForestIslandMap2"));
		UnlockablesManager.LoadUnlockablesData(null);
		GameObject popupPrefab = UnityHost.CreatePrefab("UnlockedUnlockableMessage", typeof(UIPopup));
		GameObject label = new GameObject("Label", typeof(TextMeshProUGUI));
		label.transform.SetParent(popupPrefab.transform);
		popupPrefab.GetComponent<UIPopup>().Data.Labels.Add(label);
		UIPopupManager.Database["UnlockedUnlockableMessage"] = popupPrefab;
		UnityHost.IsEditor = true;
		MapEntry bridge = null;
		MapMenuController map = null;
		UIView view = null;
		InGameMenuController menu = null;
		MapMenuTabContent mapTab = null;
		InGameMenuTabContent status = null;
		ExpandableListItem forest = null;
		UnityHost.Build(() =>
		{
			CreateRoot();
			Create<ConsoleUserManager>();
			Create<AchievementsManager>();
			HUDController hud = Create<HUDController>();
			GameObject lives = new GameObject("Lives");
			new GameObject("Life").transform.SetParent(lives.transform);
			SetField(hud, "_livesInfoContainer", lives);
			hud.HUDMessages = MenuWorld.View();
			hud.HUDMessagesController = Wired(Create<HUDMessagesController>());
			Animator button = hud.HUDMessagesController.GetComponentInChildren<Animator>();
			button.gameObject.AddComponent<IngameButtonReference>().IngameButton = button;
			Create<UnlockablesRules>();

			map = Wired(Create<MapMenuController>());
			MapUnlockablesDataBase database = ScriptableObject.CreateInstance<MapUnlockablesDataBase>();
			SetField(database, "_mapUnlockableContentList", new List<MapUnlockableContent> { Content("ForestIslandMap1"), Content("ForestIslandMap2") });
			SetField(map, "_mapUnlockablesDB", database);
			SetField(map, "_mapContentController", Wired(Create<MapContentController>()));
			SetField(map, "_mapIslandsCategoriesList", new List<MapMenuController.MapIslandCategory>
			{
				new MapMenuController.MapIslandCategory { IslandCategory = MapIslandsEnum.Forest, Item = forest = Wired(Create<ExpandableListItem>()) }
			});
			bridge = Fragment("ForestIslandMap1");
			SetField(map, "_mapEntriesList", new List<MapEntry> { bridge, Fragment("ForestIslandMap2") });

			menu = Create<InGameMenuController>();
			SetField(menu, "_UIview", view = MenuWorld.View());
			mapTab = Wired(Create<MapMenuTabContent>());
			SetField(mapTab, "_toggleButton", Wired(Create<DifferentPlatformsIcons>()));
			status = Wired(Create<InGameMenuTabContent>());
			// The menu opens on the first tab, the map one, and ChangeTabRight later moves to the
			// second, the status one.
			SetField(menu, "_inGameMenuTabsList", new List<InGameMenuController.InGameMenuTabs>
			{
				new InGameMenuController.InGameMenuTabs { UIToggle = Create<UIToggle>(), TabContent = mapTab },
				new InGameMenuController.InGameMenuTabs { UIToggle = Create<UIToggle>(), TabContent = status },
			});
			// Wired runs last, so the view and tab list set above are kept.
			Wired(menu);
		});
		UnityHost.Step();
		List<string> achieved = new List<string>();
		AchievementsManager.OnAchievementCompleted = a => achieved.Add(a.m_Title);
		MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.LevelReady));
		GameObject newIcon = Part(bridge, "_newUnlockedIcon"), unlockedGraphic = Part(bridge, "_unlockedGraphic"), tabIcon = Part(map, "_mapTabNewsIcon");
		Assert.False(unlockedGraphic.activeSelf);

		// Unlocking ForestIslandMap1 turns on its unlocked graphic, its new icon and the map tab's
		// news icon, and shows one popup.
		MMEventManager.TriggerEvent(new UnlockablesEvent("ForestIslandMap1"));
		Assert.True(unlockedGraphic.activeSelf && newIcon.activeSelf && tabIcon.activeSelf);
		UIPopup shown = Object.FindObjectsOfType<UIPopup>().Single(p => p.IsVisible);
		Assert.Equal("Map fragment: Old bridge", shown.GetComponentInChildren<TextMeshProUGUI>().text);

		// the menu opens on its first tab; seeing the fragment clears "new"; the next tab follows
		view.Show();
		Assert.True(menu.IsOpen && Part(mapTab, "_contentPanel").activeSelf && !Part(status, "_contentPanel").activeSelf);
		// Selecting the entry in the event system counts as seeing it: both new icons go off and
		// the manager stops reporting it as newly unlocked.
		UIView.UnityEventSystem.SetSelectedGameObject(bridge.gameObject);
		Assert.False(newIcon.activeSelf || tabIcon.activeSelf);
		Assert.False(UnlockablesManager.CheckNewlyUnlocked("ForestIslandMap1"));
		// the next level load keeps the island's badge off
		MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.LevelReady));
		Assert.False(forest.NewUnlockedCategoryIcon.activeSelf);
		menu.ChangeTabRight();
		Assert.True(Part(status, "_contentPanel").activeSelf);
		Assert.Empty(achieved);

		MMEventManager.TriggerEvent(new UnlockablesEvent("ForestIslandMap2"));
		// The second fragment completes the set, and the callback records a single title.
		Assert.Equal(new[] { "RUNIC_CARTOGRAPHY" }, achieved);
		Assert.Empty(UnityHost.Exceptions);
	}

	/// <summary>
	/// Both buttons, the second being the first's down neighbour, are turned off before the tab
	/// opens; the panel must still open, with nothing selected.
	/// </summary>
	[Fact]
	public void Tab_FirstEntryAndTheLastEntryBelowItHidden_OpensWithNothingSelected()
	{
		InGameMenuTabContent tab = null;
		UnityEngine.UI.Button first = null, last = null;
		UnityHost.Build(() =>
		{
			first = Create<UnityEngine.UI.Button>("First");
			last = Create<UnityEngine.UI.Button>("Last");
			// Navigation is a struct, so it is copied, changed and assigned back; setting
			// first.navigation.selectOnDown directly would not compile.
			UnityEngine.UI.Navigation navigation = first.navigation;
			navigation.selectOnDown = last;
			first.navigation = navigation;
			tab = Create<InGameMenuTabContent>();
			SetField(tab, "_firstSelectedElement", first);
			Wired(tab);
		});
		UnityHost.Step();
		// both entries of the tab locked away
		first.gameObject.SetActive(false);
		last.gameObject.SetActive(false);

		tab.OpenContent();
		// Frames run after opening, so the check also covers what the tab does after OpenContent
		// returns.
		UnityHost.RunFrames(3);
		Assert.True(Part(tab, "_contentPanel").activeSelf);
		Assert.Null(UIView.UnityEventSystem.currentSelectedGameObject);
	}
}
