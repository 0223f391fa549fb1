using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 27: unlockables, unlocked by the game's events through UnlockablesRules, kept by UnlockablesManager and saved
/// with the profile.
/// </summary>
public class UnlockablesTests : GameTestBase
{
	internal static Unlockable Entry(string id, UnlockableTypes type = UnlockableTypes.OneTime, string link = null, int target = 0)
	{
		Unlockable entry = new Unlockable { ID = id, UnlockableType = type, LinkID = link, LinkedToAnotherID = link != null };
		SetField(entry, "_progressTarget", target);
		return entry;
	}

	/// <summary>The database asset in the game's Resources folder.</summary>
	internal static void Database(params Unlockable[] entries)
	{
		UnlockablesDataBase database = ScriptableObject.CreateInstance<UnlockablesDataBase>();
		database.unlockables = new List<Unlockable>(entries);
		UnityHost.Resources["Unlockables/UnlockablesDataBase"] = database;
	}

	[Fact]
	public void GameEventsUnlockEntries_NewUntilSeen_AndTheProfileSaveRestoresThem()
	{
		Database(Entry("Creation1"), Entry("Frog", link: "Frog1"), Entry("Other"));
		// a new profile: the level's load finds no saved unlockables and builds the database afresh
		UnlockablesManager.LoadUnlockablesData(null);
		CreationUnlockable creation = null;
		UnityHost.Build(() =>
		{
			Create<UnlockablesRules>();
			creation = Create<CreationUnlockable>();
			creation.UnlockableID = "Creation1";
		});

		creation.Activate();
		MMEventManager.TriggerEvent(new KilledCreatureEvent("Frog1"));
		Assert.True(UnlockablesManager.CheckUnlocked("Creation1") && UnlockablesManager.CheckNewlyUnlocked("Creation1"));
		Assert.True(UnlockablesManager.CheckUnlocked("Frog"));
		Assert.False(UnlockablesManager.CheckUnlocked("Other"));
		// seen in the journal
		UnlockablesManager.MarkUnlockableAsNewUnlocked("Creation1", false);
		// the profile save (SaveData.unlockablesData), loaded in a later session
		SerializedUnlockablesDatabase saved = new SerializedUnlockablesDatabase();
		UnlockablesManager.SaveUnlockablesData(saved);
		UnlockablesManager.LoadUnlockablesData(null);
		Assert.False(UnlockablesManager.CheckUnlocked("Frog"));
		UnlockablesManager.LoadUnlockablesData(saved);
		Assert.True(UnlockablesManager.CheckUnlocked("Creation1"));
		Assert.False(UnlockablesManager.CheckNewlyUnlocked("Creation1"));
		Assert.True(UnlockablesManager.CheckUnlocked("Frog") && UnlockablesManager.CheckNewlyUnlocked("Frog"));
		Assert.False(UnlockablesManager.CheckUnlocked("Other"));
		Assert.Empty(UnityHost.Exceptions);
	}

	private class UnlockedCounter : MMEventListener<UnlockablesEvent>
	{
		public int Count;
		public UnlockedCounter() { this.MMEventStartListening<UnlockablesEvent>(); }
		public void OnMMEvent(UnlockablesEvent e) { if (e.Type == UnlockableEventType.Unlocked) Count++; }
	}

	/// <summary>
	/// A Multiple entry counts unlock and progress events up to its target, unlocking (and announcing it) once;
	/// progress events that don't unlock are ignored. A save made before the database changed still loads.
	/// </summary>
	[Fact]
	public void ProgressEntries_CountToTheirTargetAndUnlockOnce_StaleSavesStillLoad()
	{
		Database(Entry("Shards", UnlockableTypes.Multiple, target: 3));
		UnlockablesManager.LoadUnlockablesData(null);
		UnityHost.Build(() => Create<UnlockablesRules>());
		UnlockedCounter unlocked = new UnlockedCounter();

		MMEventManager.TriggerEvent(new UnlockablesEvent("Shards", UnlockableEventType.Progress, true, 2));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Shards", UnlockableEventType.Progress, false, 5));
		Assert.False(UnlockablesManager.CheckUnlocked("Shards"));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Shards"));
		Assert.True(UnlockablesManager.CheckUnlocked("Shards"));
		MMEventManager.TriggerEvent(new UnlockablesEvent("Shards", UnlockableEventType.Progress, true, 5));
		Assert.Equal(3, UnlockablesManager.Unlockables["Shards"].ProgressCurrent);
		Assert.Equal(1, unlocked.Count);

		SerializedUnlockable removed = new SerializedUnlockable("Removed", null, true, 1, true);
		UnlockablesManager.LoadUnlockablesData(new SerializedUnlockablesDatabase { Unlockables = new[] { removed } });
		Assert.False(UnlockablesManager.CheckUnlocked("Shards"));
		Assert.False(UnlockablesManager.CheckUnlocked("Removed"));
		Assert.Empty(UnityHost.Exceptions);
	}
}
