/*
 * Tests game classes in isolation: achievement progress from petting animals, a timed spawner that
 * places a prefab at an offset, and UniqueId objects whose active state and position survive a
 * save and load. Each test runs frames through UnityHost and ends by checking that nothing threw.
 */
using System.Collections.Generic;
using JALVIBEX.ConsoleManagers;
using JALVIBEX.ConsoleManagers.Achievements;
using JALVIBEX.ConsoleManagers.User;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own classes that the build had to supply: the achievements table (job 37), the spawner's pool, and the
/// unique ids the level save keeps objects by.
/// </summary>
public class OwnTypesTests : PlayerLevelTestBase
{
	public override void Dispose()
	{
		// The completion callback is static, so it is cleared here; otherwise the lambda and the
		// list it captured would keep receiving completions in later tests.
		AchievementsManager.OnAchievementCompleted = null;
		base.Dispose();
	}

	[Fact]
	public void PettingAnimals_ProgressesTheTablesAchievements_CappedAtTheirTotals()
	{
		UnityHost.IsEditor = true;
		CreateRoot();
		Create<ConsoleUserManager>();
		Create<AchievementsManager>();
		Create<GameManager>();
		UnityHost.Step();
		List<string> completed = new List<string>();
		AchievementsManager.OnAchievementCompleted = a => completed.Add(a.m_Title);

		// ten animals, each petted for the first time
		for (int i = 0; i < 10; i++)
		{
			PetAnimal animal = Create<PetAnimal>();
			animal.HeartParticles = new GameObject("Hearts");
			animal.PettedIndicator = new GameObject("Petted").AddComponent<SpriteRenderer>();
			animal.PettedIndicator.gameObject.SetActive(false);
			animal.SetPetted();
		}
		UnityHost.RunFrames(60);

		// Worked case: ten pets leave PET_PAL at 1 and PET_CUDDLER at 10, completed in that order,
		// while PET_LOVER reaches 10 without completing, so its total is above ten and progress is
		// never stored past a total.
		Assert.Equal(1, ConsolePlayerPrefs.GetInt("Achievement_" + YesterMorrowAchievements.PET_PAL.m_ID));
		Assert.Equal(10, ConsolePlayerPrefs.GetInt("Achievement_" + YesterMorrowAchievements.PET_CUDDLER.m_ID));
		Assert.Equal(10, ConsolePlayerPrefs.GetInt("Achievement_" + YesterMorrowAchievements.PET_LOVER.m_ID));
		Assert.Equal(new[] { "PET_PAL", "PET_CUDDLER" }, completed);
		Assert.Equal(10, GameManager.Instance.AnimalsPetCounter);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void Spawner_PlacesEachDropAtItsOffset_AfterTheRestartTime()
	{
		Create<SoundManager>();
		GameObject drop = UnityHost.CreatePrefab("Drop", typeof(SpriteRenderer));
		RandomTimeSpawner spawner = Create<RandomTimeSpawner>();
		spawner.ObjectToSpawn = drop;
		// With the spawner at (4, 2, 0) and a y offset of -1, the drop is expected at (4, 1, 0).
		spawner.SpawnPositionYOffset = -1f;
		spawner.TimeToRestartMin = spawner.TimeToRestartMax = 1f;
		spawner.transform.position = new Vector3(4f, 2f, 0f);

		Assert.True(UnityHost.RunUntil(() => Object.FindObjectsOfType<SpriteRenderer>().Length == 1, 30));
		Assert.Equal(new Vector3(4f, 1f, 0f), Object.FindObjectOfType<SpriteRenderer>().transform.position);
		// The second drop must not appear within 40 frames but must appear within the next 90,
		// which brackets the fixed 1 s restart time.
		Assert.False(UnityHost.RunUntil(() => Object.FindObjectsOfType<SpriteRenderer>().Length == 2, 40));
		Assert.True(UnityHost.RunUntil(() => Object.FindObjectsOfType<SpriteRenderer>().Length == 2, 90));
		Assert.Empty(UnityHost.Exceptions);
	}

	/// A Saveable's state (UniqueId.GameStateEvent's first persistent target) is covered by CheckpointTests.
	[Fact]
	public void LevelObjectsWithUniqueIds_KeepTheirStateThroughSaveAndLoad()
	{
		CreateLevel();
		UniqueId door = new GameObject("Door").AddComponent<UniqueId>();
		door.uniqueId = "door-1";
		UniqueId crate = new GameObject("Crate").AddComponent<UniqueId>();
		crate.uniqueId = "crate-1";
		crate.SavePosition = true;
		UnityHost.Step();

		door.gameObject.SetActive(false);
		crate.transform.position = new Vector3(5f, 1f, 0f);
		SaveLoad.SaveGame(true);
		// Both objects are put back after saving, so the checks pass only if LoadGame restores the
		// saved active state and position.
		door.gameObject.SetActive(true);
		crate.transform.position = Vector3.zero;

		SaveLoad.LoadGame();
		Assert.False(door.gameObject.activeSelf);
		Assert.Equal(new Vector3(5f, 1f, 0f), crate.transform.position);
		Assert.Empty(UnityHost.Exceptions);
	}
}
