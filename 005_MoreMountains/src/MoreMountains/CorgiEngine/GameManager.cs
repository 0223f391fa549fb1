/*
 * Keeps game-wide state that outlives scene loads: pause and timescale, ability unlocks and usage
 * flags, story completion, current and saved checkpoints, profile selection and level name lookup.
 * Pause and resume requests are raised as CorgiEngineEvents and come back through OnMMEvent, which
 * acts on them only while IsIngame is true. Listeners are registered in OnEnable and removed in
 * OnDisable. Scene changes go through GotoLevelAdditive, which announces LevelEnd and then runs a
 * coroutine that stops all audio, raises ResumeGame and loads the named scene. Achievement checks
 * combine the island story flags with map and bestiary completion before reporting progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using System.Linq;
using JALVIBEX.ConsoleManagers.Achievements;
using JALVIBEX.Console;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// A persistent singleton class to handle points, lives, and the passage of time.
	/// </summary>
	[AddComponentMenu("Corgi Engine/Managers/Game Manager")]
	public class GameManager : PersistentSingleton<GameManager>, MMEventListener<MMGameEvent>, MMEventListener<CorgiEngineEvent>, MMEventListener<CorgiEngineGameEvent>
	{
		/// the current fungus flowchart
		public Fungus.Flowchart Flowchart { get; set; }

		public Fungus.Localization FlowchartLocalisation { get; set; }

		public InventoryInputManager InventoryInputManager { get; set; }

		/// <summary>
		/// Set by Initialize from a component on this same object; LoadPlayerValues does nothing
		/// while it is unset.
		/// </summary>
		public GameEvents GameEvents { get; set; }

		/// <summary>
		/// Pause returns early when this is already true; UnPause and TogglePauseWithoutScreen
		/// clear it.
		/// </summary>
		[ReadOnly]
		public bool Paused;
		/// true if the level is in game ( = not in start or end screen)
		[ReadOnly]
		public bool IsIngame;

		/// <summary>
		/// Ability usage flags; CheckAllAbilitiesUsedAchivement reports its achievement only when
		/// all six are true.
		/// </summary>
		public bool DashUsed;
		public bool DoubleJumpUsed;
		public bool MegaStompUsed;
		public bool TimeFreezeUsed;
		public bool BombUsed;
		public bool LightUsed;
		/// <summary>
		/// Story completion flags set by the Set...IslandStoryComplete methods; only the forest
		/// flag is read by its achievement check.
		/// </summary>
		public bool CompletedForestIslandStory;
		public bool CompletedDesertIslandStory;
		public bool CompletedIceIslandStory;

		/// <summary>
		/// Unlock states that LoadPlayerValues pushes to GameEvents, locking each ability whose
		/// flag is false.
		/// </summary>
		public bool DoubleJumpEnabled { get; set; }
		public bool DashEnabled { get; set; }
		public bool MegastompEnabled { get; set; }
		public bool WallJumpEnabled { get; set; }
		public bool BombEnabled { get; set; }
		public bool TimeFreezeEnabled { get; set; }
		public bool EnergyLightEnabled { get; set; }

		/// <summary>
		/// Passed unchanged to GameEvents.SetAncientInterfaceCrystalCollector by LoadPlayerValues.
		/// </summary>
		public int AncientInterfaceCrystalCollectorLevel { get; set; }

		/// <summary>
		/// NewGame resets AnimalsPetCounter to zero; ShadowsKilledCounter is not reset there.
		/// </summary>
		public int AnimalsPetCounter;
		public int ShadowsKilledCounter;

		public bool FirstTimeTravelActivated { get; set; }
		/// <summary>
		/// Cast to int and used as a level id by NewGame, so its numeric value follows the 0
		/// forest, 1 ice, 2 desert, 3 clock tower mapping of GetLevelNameById.
		/// </summary>
		public Levels StartLevel;

		public bool FirstTimePopup;

		/// <summary>
		/// When true, Pause saves a screenshot through SaveTextureToFile on every call; toggled by
		/// TakeSshotOnPauseToggle.
		/// </summary>
		public bool TakeScreenShotOnPauseGame { get; set; }

		[Header("Settings")] public int TargetFrameRate = 60;

		/// <summary>
		/// Scene name prefixes returned by GetLevelNameById; NewGame and ContinueGame append
		/// "wrapper" to form the scene to load, e.g. LevelForest gives Forest_wrapper.
		/// </summary>
		[Space(10)] [Header("Levels")] public const string LevelForest = "Forest_";
		public const string LevelIce = "Ice_";
		public const string LevelDesert = "Desert_";
		public const string LevelClockTower = "ClockTower_";

		/// <summary>
		/// Per-area scene lists handed out by GetLevelNamesById, filled in the inspector.
		/// </summary>
		[SerializeField] private List<string> ForestLevels;
		[SerializeField] private List<string> IceLevels;
		[SerializeField] private List<string> DesertLevels;
		[SerializeField] private List<string> ClockTowerLevels;


		#region Checkpoint

		[Space(10)] [Header("Current Checkpoint")]
		public string CheckpointGUID;

		public string CheckpointName;
		public int CheckpointLevelId;
		public string CheckpointLocationName;

		/// <summary>
		/// Checkpoint read back from the save file by RefreshSavedCheckpointInfo; ContinueGame
		/// loads the level named by SavedCheckpointLevelId.
		/// </summary>
		[Space(10)] [Header("Saved Checkpoint")] [ReadOnly]
		public string SavedCheckpointGUID;
		[ReadOnly]
		public string SavedCheckpointName;

		[ReadOnly]
		public int SavedCheckpointLevelId;

		/// <summary>
		/// Level id that SetCheckpoint and SetCheckpointLevelToCurrentLevel copy, so it must be
		/// current before either runs.
		/// </summary>
		[Space(10)] [ReadOnly]
		public int CurrentLevelId;

		#endregion

		#region Profiles

		/// <summary>
		/// Selects which profile DeleteSave removes: 0, 1 and 2 map to profiles 1, 2 and 3.
		/// </summary>
		[Space(10)] [Header("Profile")] [ReadOnly]
		public int ProfileId;

		#endregion

		#region Camera

		[Space(10)] [Header("Camera")]
		public float CameraHorizontalFollowSmoothness;

		public float CameraVerticalFollowSmoothness = 0.1f;

		#endregion

		#region Item Names

		/// <summary>
		/// Inventory item names; ConsumeCrystal uses C_ItemCrystal when removing crystals.
		/// </summary>
		public const string C_ItemCrystal = "Crystal";
		public const string C_ItemMonolithShard = "MonolithShard";
		public const string C_ItemHeartPiece = "HeartPiece";
		public const string C_WeaponBombPack = "WeaponBombPack";
		public const string C_AmmoBombPack = "BombBagProjectile";
		public const string C_WeaponLamp = "WeaponLamp";
		public const string C_WeaponShield = "WeaponShield";

		#endregion

		/// bool for hidden God mode. Use the toggle method to change it.
		protected bool _godModeEnabled;

		/// <summary>
		/// Set when a StarGameFromMainMenu event arrives, which NewGame and ContinueGame raise
		/// before loading.
		/// </summary>
		[ReadOnly]
		public bool SceneLoadedFromMainMenu;

		/// <summary>
		/// Suspends the AkSoundEngine while the application is paused and wakes it on return.
		/// </summary>
		private void OnApplicationPause(bool a_Paused)
		{
			if (a_Paused)
				AkSoundEngine.Suspend();
			else
				AkSoundEngine.WakeupFromSuspend();
		}

		/// <summary>
		/// Initialization
		/// </summary>
		public void Initialize()
		{
			// Must run before LoadPlayerValues, which skips all work while GameEvents is missing.
			GameEvents = GetComponent<GameEvents>();
		}

		public void RefreshSavedCheckpointInfo()
		{
			// When no saved data is returned, the saved checkpoint fields keep their previous
			// values.
			PlayerData playerCheckpointdata = SaveLoad.GetSavedCheckpointInfoFromSave();

			if (playerCheckpointdata != null)
			{
				SavedCheckpointGUID = playerCheckpointdata.checkPointGUID;
				SavedCheckpointName = playerCheckpointdata.checkPointName;
				SavedCheckpointLevelId = playerCheckpointdata.checkpointLevelId;
			}
		}

		/// <summary>
		/// Gets references to the Fungus Flowchart and Fungus Localisation that exists on Level
		/// </summary>
		protected void Start()
		{
			// The lookups below run once when this component starts and see only the scenes loaded
			// at that moment.
			Application.targetFrameRate = TargetFrameRate;

			IsIngame = false;

			Flowchart = FindObjectOfType(typeof(Fungus.Flowchart)) as Fungus.Flowchart;
			FlowchartLocalisation = FindObjectOfType(typeof(Fungus.Localization)) as Fungus.Localization;
			InventoryInputManager = FindObjectOfType<BGInventoryInputManager>();

			// Keeps the game running in the editor while its window is unfocused.
			if (UnityEngine.Application.isEditor)
			{
				UnityEngine.Application.runInBackground = true;
			}
		}

		/// <summary>
		/// Sets time.timescale back to 1 and unpauses the game
		/// </summary>
		public void Reset()
		{
			// Unity also calls a method named Reset in the editor when the component is added or
			// reset from the inspector.
			Time.timeScale = 1f;
			Paused = false;
		}

		/// <summary>
		/// Sets the timescale to a specific value
		/// </summary>
		/// <param name="newTimeScale"></param>
		public void SetTimeScale(float newTimeScale)
		{
			Time.timeScale = newTimeScale;
		}

		public void ResetTimeScale()
		{
			// Unlike Reset, this leaves Paused untouched.
			Time.timeScale = 1f;
		}

		public void InvokePauseGame()
		{
			// Goes through the event bus, so the pause takes effect only if OnMMEvent sees
			// IsIngame as true.
			MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.PauseGame));
		}

		public void InvokeResumeGame()
		{
			MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.ResumeGame));
		}

		/// <summary>
		/// Pauses the game and sets time.timescale to 0
		/// </summary>
		public void Pause()
		{
			// The screenshot is taken before the already-paused check, so each repeated pause call
			// saves one.
			if (TakeScreenShotOnPauseGame) SaveTextureToFile.Save();

			if (GameManager.Instance.Paused)
				return;

			// Input is disabled even when the timescale is already zero and the steps below are
			// skipped.
			BGInputManager.Instance.DisablePlayerInput();

			// we prevent the user from pausing if the Time.timescale is already at zero (useful if you have menus triggering a pause
			// and you don't want your user to hit escape to unpause your game
			if (Time.timeScale > 0.0f)
			{
				CharacterPause();
				GameManager.Instance.SetTimeScale(0.0f);
				GameManager.Instance.Paused = true;
				SoundManager.Instance.PauseAllLoopedSounds();
				SoundManager.Instance.PauseSoundWhenInIngameMenu();
			}
		}

		public void UnPause()
		{
			// There is no already-running guard: input mode, timescale, flag and sounds are
			// restored on every call.
			BGInputManager.Instance.ChangeControllerBackToPreviousInputMode();

			GameManager.Instance.ResetTimeScale();
			GameManager.Instance.Paused = false;
			SoundManager.Instance.UnpauseAllLoopedSounds();
			SoundManager.Instance.ResumeSoundWhenInIngameMenu();

			// Called by name after a short delay that counts in scaled time, so the timescale is
			// reset first to let it elapse; renaming CharacterUnPause breaks this call.
			Invoke("CharacterUnPause", 0.01f);
		}

		/// <summary>
		/// Flips only timescale and Paused, leaving input, sounds and characters as they are; any
		/// timescale above zero, e.g. 0.5, counts as running and gets paused.
		/// </summary>
		public void TogglePauseWithoutScreen()
		{
			if (Time.timeScale > 0.0f)
			{
				GameManager.Instance.SetTimeScale(0.0f);
				GameManager.Instance.Paused = true;
			}
			else
			{
				GameManager.Instance.ResetTimeScale();
				GameManager.Instance.Paused = false;
			}
		}

		public void CharacterPause()
		{
			foreach (BGCharacter character in LevelManager.Instance.Players)
			{
				BGCharacterPause pauseComponent = character.GetComponent<BGCharacterPause>();
				// The loop ends at the first player without a BGCharacterPause, so players listed
				// after it are not paused.
				if (pauseComponent == null)
				{
					return;
				}

				pauseComponent.PauseCharacter();
			}
		}

		public void CharacterUnPause()
		{
			// The LevelManager may already be destroyed when the player goes back to the main screen
			if (LevelManager.Instance != null)
			{
				foreach (BGCharacter character in LevelManager.Instance.Players)
				{
					BGCharacterPause pauseComponent = character.GetComponent<BGCharacterPause>();
					if (pauseComponent == null)
					{
						// As in CharacterPause, the first player lacking the component ends the
						// loop.
						return;
					}

					pauseComponent.UnPauseCharacter();
				}
			}
		}

		public void ResetAllSaves()
		{
			SaveLoadManager.DeleteSaveFolder();
		}

		/// <summary>
		/// Catches MMGameEvents
		/// </summary>
		/// <param name="gameEvent">MMGameEvent event.</param>
		public void OnMMEvent(MMGameEvent gameEvent)
		{
		}

		/// <summary>
		/// When a corgi engine event occurs we act, depending on its type
		/// </summary>
		/// <param name="engineEvent"></param>
		public void OnMMEvent(CorgiEngineEvent engineEvent)
		{
			// Pause and resume requests are ignored outside gameplay, such as on start or end
			// screens.
			switch (engineEvent.EventType)
			{
				case CorgiEngineEventTypes.PauseGame:
					if (IsIngame == true) Pause();
					break;

				case CorgiEngineEventTypes.ResumeGame:
					if (IsIngame == true) UnPause();
					break;

				case CorgiEngineEventTypes.StarGameFromMainMenu:
					SceneLoadedFromMainMenu = true;
					break;
			}
		}

		public void OnMMEvent(CorgiEngineGameEvent gameEvent)
		{
			switch (gameEvent.GameMethod)
			{
				case GameMethods.ConsumeCrystal:
					BGCharacterInventory inventory = BGLevelManager.Instance.GetInventory();
					// Removes one crystal per unit of Count, e.g. Count 3 makes three UseItem
					// calls; Count 0 or less removes none but still refreshes the HUD.
					for (int i = 0; i < gameEvent.Count; i++)
					{
						inventory.MainInventory.UseItem(C_ItemCrystal);
					}

					HUDController.Instance.RefreshHUD();
					break;

				case GameMethods.TakeOrUseInventoryItem:
					HUDController.Instance.RefreshHUD();
					break;
			}
		}

		protected void OnEnable()
		{
			// Each subscription here is mirrored in OnDisable so the manager is not left
			// registered while disabled.
			this.MMEventStartListening<MMGameEvent>();
			this.MMEventStartListening<CorgiEngineEvent>();
			this.MMEventStartListening<CorgiEngineGameEvent>();
		}

		protected void OnDisable()
		{
			this.MMEventStopListening<MMGameEvent>();
			this.MMEventStopListening<CorgiEngineEvent>();

			this.MMEventStopListening<CorgiEngineGameEvent>();
		}

		public void SetForestIslandStoryComplete()
		{
			CompletedForestIslandStory = true;
			// The flag is recorded before the check, so a check that does not pass now can pass on
			// a later call once maps and bestiary are done.
			CheckForestCompleteAchievement();
		}

		public void SetDesertIslandStoryComplete()
		{
			CompletedDesertIslandStory = true;
			CheckDesertCompleteAchievement();
		}

		public void SetIceIslandStoryComplete()
		{
			CompletedIceIslandStory = true;
			CheckIceCompleteAchievement();
		}

		public void CheckForestCompleteAchievement()
		{
			// Needs the story flag, all forest maps and the forest bestiary; every call that
			// passes reports one more unit of progress.
			if (CompletedForestIslandStory == true)
			{
				MapMenuController mapController = MapMenuController.Instance;
				bool forestAreaMapsCompleted = mapController.CheckForestMapCompleted();
				if (forestAreaMapsCompleted)
				{
					BeastiaryController beastiaryControler = BeastiaryController.Instance;
					if (beastiaryControler.CheckForestCompleted())
					{
						AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.NATURE_WILL_HEAL_IN_TIME, 1);
					}
				}
			}
		}

		public void CheckDesertCompleteAchievement()
		{
			// The desert check looks only at maps and bestiary, not at CompletedDesertIslandStory.
			MapMenuController mapController = MapMenuController.Instance;
			bool areaMapsCompleted = mapController.CheckDesertMapCompleted();
			if (areaMapsCompleted)
			{
				BeastiaryController beastiaryControler = BeastiaryController.Instance;
				if (beastiaryControler.CheckDesertCompleted())
				{
					AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.WINDS_HAVENT_DIED_YET, 1);
				}
			}
		}
		public void CheckIceCompleteAchievement()
		{
			// Same map-then-bestiary order as the desert check, for the ice area.
			MapMenuController mapController = MapMenuController.Instance;
			bool areaMapsCompleted = mapController.CheckIceMapCompleted();
			if (areaMapsCompleted)
			{
				BeastiaryController beastiaryControler = BeastiaryController.Instance;
				if (beastiaryControler.CheckIceCompleted())
				{

					AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.ICE_HELD_ITS_GROUND, 1);
				}
			}
		}


		public void CheckAllAbilitiesUsedAchivement()
		{
			// All six usage flags must be true; any single false one skips the report.
			if (DashUsed == true &&
			    DoubleJumpUsed == true &&
			    MegaStompUsed == true &&
			    TimeFreezeUsed == true &&
			    BombUsed == true &&
			    LightUsed == true)
			{
				AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.FIRST_FEMALE_TIMEKEEPER, 1);
			}
		}

		public void LoadPlayerValues()
		{
			// Each ability is set both ways, so a false flag actively locks the ability instead of
			// leaving its current state.
			if (GameEvents)
			{
				if (DoubleJumpEnabled)
				{
					GameEvents.UnlockDoubleJumpAbility();
				}
				else
				{
					GameEvents.LockDoubleJumpAbility();
				}

				if (DashEnabled)
				{
					GameEvents.UnlockDashAbility();
				}
				else
				{
					GameEvents.LockDashAbility();
				}

				if (MegastompEnabled)
				{
					GameEvents.UnlockMegastompAbility();
				}
				else
				{
					GameEvents.LockMegastompAbility();
				}

				if (BombEnabled)
				{
					GameEvents.UnlockBombAbility();
				}
				else
				{
					GameEvents.LockBombAbility();
				}

				if (TimeFreezeEnabled)
				{
					GameEvents.UnlockTimeFreezeAbility();
				}
				else
				{
					GameEvents.LockTimeFreezeAbility();
				}

				if (WallJumpEnabled)
				{
					GameEvents.UnlockWallJumpingAbility();
				}
				else
				{
					GameEvents.LockWallJumpingAbility();
				}

				if (EnergyLightEnabled)
				{
					GameEvents.UnlockEnergyLight();
				}
				else
				{
					GameEvents.LockEnergyLight();
				}

				GameEvents.SetAncientInterfaceCrystalCollector(AncientInterfaceCrystalCollectorLevel);
			}
		}

		#region Checkpoint Entry Gate

		/// <summary>
		/// Gate name kept across a scene change; stored by SetGateNameInDifferentScene and returned
		/// unchanged by GetGateNameInDifferentScene.
		/// </summary>
		protected string _gateNameInDifferentScene = "";

		public void SetGateNameInDifferentScene(string checkpointName)
		{
			_gateNameInDifferentScene = checkpointName;
		}

		public string GetGateNameInDifferentScene()
		{
			return _gateNameInDifferentScene;
		}

		#endregion

		/// <summary>
		/// Saves the checkpoint to a global persistent value
		/// </summary>
		/// <param name="checkpoint">Checkpoint.</param>
		public void SetCheckpoint(CheckPoint checkpoint)
		{
			// Requires a UniqueId component on the checkpoint; the level id comes from
			// CurrentLevelId, not from the checkpoint.
			CheckpointGUID = checkpoint.GetComponent<UniqueId>().uniqueId;
			CheckpointName = checkpoint.name;
			CheckpointLevelId = CurrentLevelId;
			CheckpointLocationName = checkpoint.LocationName;
		}

		/// <summary>
		/// Set Last checkpoint level to the current level
		/// </summary>
		public void SetCheckpointLevelToCurrentLevel()
		{
			SavedCheckpointLevelId = CurrentLevelId;
		}

		/// <summary>
		/// Reset the game to a ready state to start playing.
		/// </summary>
		public void NewGame()
		{
			// The save is deleted before RefreshSavedCheckpointInfo runs, so the saved checkpoint
			// fields are refreshed from what remains afterwards.
			SaveLoadManager.DeleteCurrentSave();
			MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.StarGameFromMainMenu));
			AnimalsPetCounter = 0;

			RefreshSavedCheckpointInfo();

			// A StartLevel that casts to 0 loads Forest_wrapper; an id outside 0 to 3 gives just
			// "wrapper".
			GotoLevelAdditive(GetLevelNameById((int)StartLevel) + "wrapper");
		}

		public void ContinueGame()
		{
			MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.StarGameFromMainMenu));
			// Relies on SavedCheckpointLevelId as filled by RefreshSavedCheckpointInfo; e.g. id 2
			// loads Desert_wrapper.
			string saveMap2Scene = GameManager.Instance.GetLevelNameById(SavedCheckpointLevelId);
			GotoLevelAdditive(saveMap2Scene + "wrapper");
			UIController.Instance.GoToNode("HideAll");
		}

		public void GoToLevel(string levelName)
		{
			GotoLevelAdditive(levelName);
		}

		public void DeleteSave()
		{
			// Profile ids other than 0, 1 or 2 delete nothing.
			switch (ProfileId)
			{
				case 0:
					SaveLoad.DeleteGameProfile1();
					break;
				case 1:
					SaveLoad.DeleteGameProfile2();
					break;
				case 2:
					SaveLoad.DeleteGameProfile3();
					break;
			}
		}

		public void ReturnToMainMenu()
		{
			CFX_SpawnSystem.DisableAllObjects();
			UIController.Instance.GoToNode("BackToMainMenu");
			// MainMenu is loaded through LevelManager here, not through GotoLevelAdditive.
			MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.BackToMainMenu));
			LevelManager.Instance.GotoLevel("MainMenu");
			MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance.TurnOffAllSoundsMusic();

			// The resume event is raised while IsIngame is still true, since OnMMEvent ignores
			// ResumeGame once it is false.
			GameManager.Instance.InvokeResumeGame();
			GameManager.Instance.IsIngame = false;
		}

		public void Quit()
		{
			Application.Quit();
		}

		public void SetProfile(int profileId)
		{
			ProfileId = profileId;
			// The menu label shows the raw id, e.g. profile 0 displays "0".
			MenuManager.Instance.CurrentProfileName.text = profileId.ToString();
		}

		/// <summary>
		/// Toggles on and off the god mode.
		/// </summary>
		public void ToggleGodMode()
		{
			// you can check if god mode was enabled via "IsGodModeEnabled()"
			_godModeEnabled = !_godModeEnabled;
			Helpers.GodModeInfo(_godModeEnabled);
		}

		public bool IsGodModeEnabled()
		{
			return _godModeEnabled;
		}

		#region Scenes Methods

		public List<string> GetLevelNamesById(int levelId)
		{
			// Mapping is 0 forest, 1 ice, 2 desert, 3 clock tower; any other id falls back to the
			// forest list.
			switch (levelId)
			{
				case 0:
					return ForestLevels;
				case 2:
					return DesertLevels;
				case 1:
					return IceLevels;
				case 3:
					return ClockTowerLevels;
				default:
					return ForestLevels;
			}
		}

		public string GetLevelNameById(int levelId)
		{
			// Same mapping as GetLevelNamesById, but an unknown id returns an empty string instead
			// of the forest prefix.
			string saveMap = "";
			if (levelId == 0)
			{
				saveMap = LevelForest;
			}
			else if (levelId == 2)
			{
				saveMap = LevelDesert;
			}
			else if (levelId == 1)
			{
				saveMap = LevelIce;
			}
			else if (levelId == 3)
			{
				saveMap = LevelClockTower;
			}

			return saveMap;
		}

	#endregion

	#region Console Methods
	
	public void TakeSshotOnPauseToggle()
	{
		TakeScreenShotOnPauseGame = !TakeScreenShotOnPauseGame;
	}
	
	#endregion

	#region Async
	
	/// <summary>
	/// LevelEnd is announced right away; the actual load happens later in the coroutine.
	/// </summary>
	public virtual void GotoLevelAdditive(string levelName)
		{
			MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.LevelEnd));

			StartCoroutine(GotoLevelCoAdditive(levelName));
		}

		/// <summary>
		/// Coroutine used to load a scene
		/// </summary>
		/// <returns>The level co.</returns>
		/// <param name="levelName">Level name.</param>
		protected virtual IEnumerator GotoLevelCoAdditive(string levelName)
		{
			// WaitForSeconds counts scaled time, so the coroutine only advances while
			// Time.timeScale is above zero.
			yield return new WaitForSeconds(0.1f);

			AkSoundEngine.StopAll();

			yield return new WaitForSeconds(0.1f);

			// ResumeGame is raised before loading, which unpauses through OnMMEvent when IsIngame
			// is true.
			MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.ResumeGame));
			// A null or empty name loads StartScreen instead; the true argument is passed only for
			// named levels.
			if (string.IsNullOrEmpty(levelName))
			{
				LoadingSceneManager.LoadScene("StartScreen");
			}
			else
			{
				LoadingSceneManager.LoadScene(levelName, true);
			}
		}
	#endregion
	}
}
