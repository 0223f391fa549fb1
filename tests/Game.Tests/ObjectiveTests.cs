using System.Collections.Generic;
using Assets.SimpleLocalization;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 26: scene triggers set and complete objectives through ObjectiveEvents; the ObjectiveManager (with the map
/// markers and the journal's completed entries, in the persistent UI) tracks the current ones, counts picked items
/// toward an objective, completes it at its target, and the save keeps it all for a later run.
/// </summary>
public class ObjectiveTests : LevelTestBase
{
	private const string Objectives = "{\"_objectivesList\":["
		+ "{\"ObjectiveID\":\"CollectShards\",\"ObjectiveText\":\"OBJECTIVES.CollectShards\",\"_objectiveMarkerID\":\"Forest\",\"_targetProgress\":2,\"_countProgress\":true,\"_hasLinkedID\":true,\"_linkedID\":\"Shard\"},"
		+ "{\"ObjectiveID\":\"FindDog\",\"ObjectiveText\":\"OBJECTIVES.FindDog\",\"_objectiveMarkerID\":\"Village\",\"_targetProgress\":1}]}";
	private GameObject m_ForestMarker, m_VillageMarker, m_ShardsDone;
	private TextMeshProUGUI m_Message;

	public ObjectiveTests()
	{
		LocalizationManager.Dictionary.Clear();
		LocalizationManager.Language = "English";
		LocalizationManager.ReadTable("Key,English\nOBJECTIVES.CollectShards,Collect two shards\nOBJECTIVES.FindDog,Find the dog\n");
		System.Action<Scene> populate = UnityHost.PopulateScene;
		UnityHost.PopulateScene = scene =>
		{
			populate(scene);
			// the manager lives with the markers and entries it references, in the persistent UI (made below)
			if (scene.name == Area1) Object.DestroyImmediate(GameObject.Find("ObjectiveManager"));
		};
		CreateObjectivesUI();
	}

	/// The boot scene's objective parts: the manager, its database asset, a map marker per objective, the journal
	/// entry of the shards objective, and the HUD's objective message writer.
	private void CreateObjectivesUI()
	{
		UnityHost.Build(() =>
		{
			ObjectivesDatabase database = ScriptableObject.CreateInstance<ObjectivesDatabase>();
			JsonUtility.FromJsonOverwrite(Objectives, database);
			ObjectiveManager manager = Create<ObjectiveManager>("ObjectiveManager");
			Object.DontDestroyOnLoad(manager.gameObject);
			SetField(manager, "objectivesDatabase", database);
			m_ForestMarker = Marker(manager, "Forest");
			m_VillageMarker = Marker(manager, "Village");
			SetField(manager, "_objectivesMarkersList", new List<ObjectiveMarker>(manager.GetComponentsInChildren<ObjectiveMarker>()));
			CompletedObjectiveEntry shards = Child(manager.gameObject, "ShardsEntry").AddComponent<CompletedObjectiveEntry>();
			SetField(shards, "_objectiveID", "CollectShards");
			SetField(shards, "_completedObjectiveEntry", m_ShardsDone = Child(shards.gameObject, "Done"));
			SetField(manager, "_completedObjectivesList", new List<CompletedObjectiveEntry> { shards });
			m_Message = Child(HUDController.Instance.gameObject, "ObjectiveText").AddComponent<TextMeshProUGUI>();
			SetField(HUDController.Instance.HUDMessagesController, "_objectiveMessageWritter", m_Message.gameObject.AddComponent<Writer>());
		});
	}

	private static GameObject Marker(ObjectiveManager manager, string id)
	{
		ObjectiveMarker marker = Child(manager.gameObject, id).AddComponent<ObjectiveMarker>();
		SetField(marker, "_markerID", id);
		GameObject icon = Child(marker.gameObject, "Icon");
		SetField(marker, "_markerObject", icon);
		return icon;
	}

	private static void PickShard()
	{
		InventoryItem shard = ScriptableObject.CreateInstance<InventoryItem>();
		shard.ItemID = "Shard";
		MMInventoryEvent.Trigger(MMInventoryEventType.Pick, "MainInventory", shard, 1, 0);
	}

	[Fact]
	public void TriggeredObjective_IsShownAndCounted_CompletesAtItsTarget_AndTheSaveKeepsIt()
	{
		PlayLevel(() => m_Game.NewGame());
		ObjetiveTrigger trigger = Create<ObjetiveTrigger>();
		ObjectiveManager manager = ObjectiveManager.Instance;

		trigger.SetNewObjective("CollectShards");
		Assert.Equal(new[] { "CollectShards" }, manager.CurrentObjectivesID);
		Assert.True(m_ForestMarker.activeSelf);
		Assert.True(UnityHost.RunUntil(() => m_Message.text == "Collect two shards", 300));

		PickShard();
		Assert.False(manager.GetObjective("CollectShards").IsCompleted);
		PickShard();
		Assert.True(manager.GetObjective("CollectShards").IsCompleted);
		Assert.Empty(manager.CurrentObjectivesID);
		Assert.False(m_ForestMarker.activeSelf);
		Assert.True(m_ShardsDone.activeSelf);

		// completed: setting it again does nothing
		trigger.SetNewObjective("CollectShards");
		Assert.Empty(manager.CurrentObjectivesID);
		trigger.SetNewObjective("FindDog");
		m_Game.GameEvents.SaveGame(true);
		Assert.Empty(UnityHost.Exceptions);

		// a later run continues the profile
		Restart();
		CreateObjectivesUI();
		m_Game.RefreshSavedCheckpointInfo();
		PlayLevel(m_Game.ContinueGame);
		manager = ObjectiveManager.Instance;
		Assert.Equal(new[] { "FindDog" }, manager.CurrentObjectivesID);
		Assert.True(m_VillageMarker.activeSelf && !m_ForestMarker.activeSelf);
		Assert.True(manager.GetObjective("CollectShards").IsCompleted);
		Assert.True(m_ShardsDone.activeSelf);
	}

	[Fact]
	public void DestroyedStatusMenu_NoLongerListsNewObjectives()
	{
		PlayLevel(() => m_Game.NewGame());
		GameObject entryPrefab = UnityHost.CreatePrefab("ObjectiveEntry", typeof(ObjectivesEntry));
		entryPrefab.GetComponent<ObjectivesEntry>().ObjectiveText = Child(entryPrefab, "Text").AddComponent<LocalizedTextMeshProUGUI>();
		entryPrefab.GetComponent<ObjectivesEntry>().ProgressText = Child(entryPrefab, "Progress").AddComponent<LocalizedTextMeshProUGUI>();
		StatusMenuController status = null;
		RectTransform entries = null;
		UnityHost.Build(() =>
		{
			status = Create<StatusMenuController>("StatusMenu");
			SetField(status, "_objectiveEntriesParent", entries = Child(status.gameObject, "Entries").AddComponent<RectTransform>());
			SetField(status, "_objectiveEntryPrefab", entryPrefab.GetComponent<ObjectivesEntry>());
		});
		ObjetiveTrigger trigger = Create<ObjetiveTrigger>();
		trigger.SetNewObjective("CollectShards");
		Assert.Single(entries.GetComponentsInChildren<ObjectivesEntry>());

		// the menu goes away; a later objective makes no entry under its destroyed list
		Object.Destroy(status.gameObject);
		UnityHost.Step();
		trigger.SetNewObjective("FindDog");
		Assert.Empty(entries.GetComponentsInChildren<ObjectivesEntry>(true));
		Assert.Empty(UnityHost.Exceptions);
	}
}
