/*
 * Persists and restores game progress as one SaveData record, stored through SaveLoadManager under
 * the key "MainSave". The record holds a snapshot per scene of UniqueId-tagged objects, the
 * player's abilities, health, story flags and objectives, and the unlockables database. SaveGame
 * reads the existing record, refreshes the current scene's entry, the player data and the
 * unlockables, and writes it back, so other scenes' entries survive. LoadGame picks a fallback
 * checkpoint; with no save it spawns there, resets progress and writes a first save, otherwise it
 * applies level data, player data, then unlockables. The static gateNameInDifferentScene links
 * LoadLevelData to LoadPlayerData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fungus;
using MoreMountains.Tools;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = System.Random;


namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Root record written under "MainSave"; in a freshly created instance all three members are
    /// null, and each loader skips a null member.
    /// </summary>
    [System.Serializable]
    class SaveData
    {
        public List<LevelData> levelsData;
        public PlayerData playerData;
        public SerializedUnlockablesDatabase unlockablesData;
    }

    /// <summary>
    /// Snapshot of one scene's UniqueId-tagged objects, matched to the active scene by levelName.
    /// </summary>
    [System.Serializable]
    class LevelData
    {
        public string levelName;
        public List<LevelObjectsData> levelObjectData;
    }

    public static class SaveLoad
    {
        public const string FolderName = "Profile";

        /// <summary>
        /// Existence is judged by a per-profile ConsolePlayerPrefs key, "save" followed by the
        /// profile id (a ProfileId of 2 gives "save2"), not by the "MainSave" record the loaders
        /// read. A false result also logs a warning.
        /// </summary>
        public static bool DoesSaveGameExists()
        {
            if (ConsolePlayerPrefs.HasKey("save" + PersistentSingleton<GameManager>.Instance.ProfileId))
            {
                return true;
            }

            Debug.LogWarning(" Path or File does not exists = " + "save" + PersistentSingleton<GameManager>.Instance.ProfileId);
            return false;
        }

        public static void LoadGame()
        {
            // Camera Bounds
            Singleton<BGLevelManager>.Instance.Camera2d.GetComponent<ProCamera2DNumericBoundaries>().UseLeftBoundary = false;
            // Every numeric boundary on the camera is turned off at the start of each load, before
            // the player is placed.
            Singleton<BGLevelManager>.Instance.Camera2d.GetComponent<ProCamera2DNumericBoundaries>().UseRightBoundary = false;
            Singleton<BGLevelManager>.Instance.Camera2d.GetComponent<ProCamera2DNumericBoundaries>().UseBottomBoundary = false;
            Singleton<BGLevelManager>.Instance.Camera2d.GetComponent<ProCamera2DNumericBoundaries>().UseTopBoundary = false;

            Flowchart flowchart = PersistentSingleton<GameManager>.Instance.Flowchart;
            
            if (flowchart)
            {   
                // The flowchart blocks run in a fixed order, DeleteVariables and then
                // LoadVariables. A block the flowchart lacks is skipped, and nothing runs when no
                // flowchart is set.
                Block loadVariablesBlock = flowchart.FindBlock("DeleteVariables");
                if (loadVariablesBlock != null)
                {
                    flowchart.ExecuteBlock(loadVariablesBlock);
                }
                
                loadVariablesBlock = flowchart.FindBlock("LoadVariables");
                if (loadVariablesBlock != null)
                {
                    flowchart.ExecuteBlock(loadVariablesBlock);
                }
            }
            
            // Do our temporary default initializations
            // CheckpointDefault is set in the LevelManager
            PersistentSingleton<GameManager>.Instance.SetCheckpoint(Singleton<BGLevelManager>.Instance.CheckpointDefault);

            // If nothing is set in the CheckpointDefault, we fall back to the debug spawn if there is one.
            var checkpointCheck = (BGCheckPoint) Singleton<BGLevelManager>.Instance.CheckpointDefault;
            // The net priority for the fallback spawn is DebugSpawn, then CheckpointDefault, then
            // the level's CurrentCheckPoint. With a default A and a debug spawn B the result is B;
            // with neither set it is CurrentCheckPoint.
            if (checkpointCheck == null && Singleton<LevelManager>.Instance.DebugSpawn != null)
            {
                PersistentSingleton<GameManager>.Instance.SetCheckpoint(Singleton<LevelManager>.Instance.DebugSpawn);
                checkpointCheck = (BGCheckPoint) Singleton<LevelManager>.Instance.DebugSpawn;
            }

            // Check if debug spawn is set
            if (Singleton<LevelManager>.Instance.DebugSpawn != null)
            {
                // A debug spawn overrides the default even when the default is set.
                PersistentSingleton<GameManager>.Instance.SetCheckpoint(Singleton<LevelManager>.Instance.DebugSpawn);
                checkpointCheck = (BGCheckPoint) Singleton<LevelManager>.Instance.DebugSpawn;
            }
            

            // If still no checkpoint is set, we go with the level's current checkpoint as a last resort.
            if (checkpointCheck == null)
            {
                PersistentSingleton<GameManager>.Instance.SetCheckpoint(Singleton<LevelManager>.Instance.CurrentCheckPoint);
                checkpointCheck = (BGCheckPoint) Singleton<LevelManager>.Instance.CurrentCheckPoint;
            }
            

            // Only this branch uses checkpointCheck: player 0 respawns there, progress resets, and
            // SaveGame(true) writes a record that includes the checkpoint fields. When a save
            // exists, LoadPlayerData chooses the spawn from the saved GUID instead.
            if (!DoesSaveGameExists())
            {
                Singleton<LevelManager>.Instance.Players[0].RespawnAt(checkpointCheck.transform, checkpointCheck.FacingDirection);
                checkpointCheck.AdjustSpawnPlayerPosition(Singleton<LevelManager>.Instance.Players[0]);
                checkpointCheck.ActivateCheckpoint(true);
                
                ResetGameData();
                SaveGame(true);
                return;
            }

            using (MemoryStream fileMemoryStream = new MemoryStream())
            {
                SaveData saveData;
                // When the existence key is present but "MainSave" is not, an empty SaveData is
                // used, and its null members make each loader below do nothing.
                if (SaveLoadManager.HasKey("MainSave"))
                {
                    saveData = SaveLoadManager.Load("MainSave") as SaveData;
                }
                else
                {
                    saveData = new SaveData();
                }

                // Level data must load first, because LoadLevelData sets gateNameInDifferentScene,
                // which LoadPlayerData reads to pick the spawn checkpoint.
                LoadLevelData(saveData.levelsData);
                LoadPlayerData(saveData.playerData);
                LoadUnlockablesData(saveData.unlockablesData);

                // LoadLevelData copies this value on every load, so clearing it here makes the
                // next load use the saved checkpoint unless a new gate name is set.
                PersistentSingleton<GameManager>.Instance.SetGateNameInDifferentScene("");

            }
        }
        
        
        /// <summary>
        /// Puts abilities and world state at their new-game values. Every listed ability is off
        /// except wall jump, the crystal collector level is 0, dream is on, future is off and first
        /// time travel is not activated. Used-ability flags, story flags and counters are not
        /// changed here.
        /// </summary>
        public static void ResetGameData()
        {
            PersistentSingleton<GameManager>.Instance.DoubleJumpEnabled = false;
            PersistentSingleton<GameManager>.Instance.DashEnabled = false;
            PersistentSingleton<GameManager>.Instance.MegastompEnabled = false;
            PersistentSingleton<GameManager>.Instance.WallJumpEnabled = true;
            PersistentSingleton<GameManager>.Instance.BombEnabled = false;
            PersistentSingleton<GameManager>.Instance.TimeFreezeEnabled = false;
            PersistentSingleton<GameManager>.Instance.EnergyLightEnabled = false;
            PersistentSingleton<GameManager>.Instance.AncientInterfaceCrystalCollectorLevel = 0;

            Singleton<BGLevelManager>.Instance.IsDream = true;
            Singleton<BGLevelManager>.Instance.IsFuture = false;
            
            PersistentSingleton<GameManager>.Instance.FirstTimeTravelActivated = false;
        }

        /// <summary>
        /// Returns null when DoesSaveGameExists is false; otherwise returns the playerData of a
        /// fresh read of "MainSave", which may itself be null.
        /// </summary>
        static public PlayerData GetSavedCheckpointInfoFromSave()
        {
            PlayerData playerData = null;
            if (DoesSaveGameExists())
            {
                SaveData saveData = SaveLoadManager.Load("MainSave") as SaveData;
                playerData = saveData.playerData;
            }

            return playerData;
        }

        /// <summary>
        /// The existing record is read first, so entries for other scenes and any player fields
        /// this call does not write are kept. saveCheckpointData only decides whether the
        /// checkpoint fields are refreshed.
        /// </summary>
        public static void SaveGame(bool saveCheckpointData = false)
        {
            SaveData saveData;
            if (SaveLoadManager.HasKey("MainSave"))
            {
                saveData = SaveLoadManager.Load("MainSave") as SaveData;
            }
            else
            {
                saveData = new SaveData();
            }
            
            Flowchart flowchart = PersistentSingleton<GameManager>.Instance.Flowchart;
            if (flowchart)
            {   
                // The SaveVariables block runs before anything is collected, mirroring
                // LoadVariables in LoadGame.
                Block saveVariablesBlock = flowchart.FindBlock("SaveVariables");
                if (saveVariablesBlock != null)
                {
                    flowchart.ExecuteBlock(saveVariablesBlock);
                }
            }
            
            SaveLevelData(saveData);
            SavePlayerData(saveData, saveCheckpointData);
            SaveUnlockablesData(saveData);


            // Notify listeners that the game is being saved.
            MMEventManager.TriggerEvent(new MMGameEvent("Save"));

            SaveLoadManager.Save(saveData, "MainSave");
            // The GameManager and HUD refreshes run only after the record has been written.
            PersistentSingleton<GameManager>.Instance.RefreshSavedCheckpointInfo();
            PersistentSingleton<HUDController>.Instance.RefreshHUD();
            PersistentSingleton<HUDController>.Instance.InitLivesBar();
        }

        /// <summary>
        /// Each delete method only logs and calls the matching SaveLoadManager folder deletion.
        /// </summary>
        public static void DeleteAllGameProfiles()
        {
            Debug.Log("All Game Profiles are deleted.");
            SaveLoadManager.DeleteSaveFolder();
        }
        
        public static void DeleteGameProfile1()
        {
            Debug.Log("Game Profile #1 is deleted.");
            SaveLoadManager.DeleteSaveFolder1();
        }
        
        public static void DeleteGameProfile2()
        {
            Debug.Log("Game Profile #2 is deleted.");
            SaveLoadManager.DeleteSaveFolder2();
        }
        
        public static void DeleteGameProfile3()
        {
            Debug.Log("Game Profile #3 is deleted.");
            SaveLoadManager.DeleteSaveFolder3();
        }

        /// <summary>
        /// Resources.FindObjectsOfTypeAll also returns inactive objects and assets such as prefabs.
        /// Keeping only objects whose scene has a name drops the assets but keeps inactive scene
        /// objects, so their active state can still be saved and restored. Returns null instead of
        /// an empty array when nothing matches, and both callers check for that.
        /// </summary>
        static GameObject[] FindGameObjectsWithUniqueId()
        {
            var goList = new List<GameObject>();
            UnityEngine.Object[] allObjects = Resources.FindObjectsOfTypeAll(typeof(UniqueId));

            foreach (var obj in allObjects)
            {
                var goFiltered = obj as UniqueId;
                if (goFiltered.gameObject.scene.name != null)
                    goList.Add(goFiltered.gameObject);
            }


            if (goList.Count == 0)
            {
                return null;
            }

            return goList.ToArray();
        }

        /// <summary>
        /// Scans every loaded object of the given type, inactive ones included, and returns the
        /// first whose GameObject carries a UniqueId equal to GUID, or null if none does.
        /// </summary>
        static Component FindGameObjectByTypeAndGUID(System.Type type, string GUID)
        {
            
            var gameObjects = Resources.FindObjectsOfTypeAll(type) as Component[];
            
            foreach (Component component in gameObjects)
            {
                if (component.GetComponent<UniqueId>() &&
                    component.GetComponent<UniqueId>().uniqueId == GUID)
                {
                    return component;
                }
            }

            return null;
        }

        
        /// <summary>
        /// The active scene's name is the key that links a LevelData entry to a scene.
        /// </summary>
        static string GetLevelName()
        {
            return SceneManager.GetActiveScene().name;
        }

        /// <summary>
        /// Applies every entry whose name equals the active scene, so two entries with the same
        /// name would both be applied in list order. A null list applies nothing, but the gate name
        /// is still read.
        /// </summary>
        static void LoadLevelData(List<LevelData> allLevelsData)
        {
            string currentLevelName = GetLevelName();
            Debug.Log("LoadLevelData = " + currentLevelName);
            if (null != allLevelsData)
            {
                foreach (var levelData in allLevelsData)
                {
                    if (levelData.levelName == currentLevelName)
                    {
                        ProcessLoadedGameObjects(levelData.levelObjectData);
                    }
                }
            }
            
            // Stored in the static field for LoadPlayerData, which LoadGame calls next.
            gateNameInDifferentScene = PersistentSingleton<GameManager>.Instance.GetGateNameInDifferentScene();
        }

        /// <summary>
        /// Replaces the current scene's entry with a fresh snapshot, or appends one: with entries
        /// [A, B], saving in B overwrites index 1, while saving in C gives [A, B, C]. If several
        /// entries share the name, the last one the loop meets is replaced. A null saveData stores
        /// nothing.
        /// </summary>
        static void SaveLevelData(SaveData saveData)
        {
            string currentLevelName = GetLevelName();
            LevelData currentLevelData = new LevelData();
            currentLevelData.levelName = currentLevelName;
            currentLevelData.levelObjectData = GetSaveGameObjects();


            bool levelDataFound = false;
            int levelDataIndex = -1;
            if (saveData != null && saveData.levelsData != null)
            {
                foreach (var levelData in saveData.levelsData)
                {
                    if (levelData.levelName == currentLevelName)
                    {
                        levelDataFound = true;
                        levelDataIndex = saveData.levelsData.IndexOf(levelData);
                    }
                }
            }

            if (levelDataIndex > -1)
            {
                saveData.levelsData[levelDataIndex] = currentLevelData;
            }

            if (saveData != null)
            {
                if (!levelDataFound)
                {
                    // A record created by new SaveData has no list yet, so the list is created on
                    // the first save.
                    if (saveData.levelsData == null)
                        saveData.levelsData = new List<LevelData>();
                    
                    saveData.levelsData.Add(currentLevelData);
                }
            }
        }

        /// <summary>
        /// Builds one record per UniqueId object in the loaded scenes. The GUID is always stored,
        /// and fields whose Save flag is off keep their default values.
        /// </summary>
        static List<LevelObjectsData> GetSaveGameObjects()
        {
            GameObject[] flaggedGOs = FindGameObjectsWithUniqueId();
            List<LevelObjectsData> saveObjects = new List<LevelObjectsData>();
            if (flaggedGOs == null) return saveObjects;
            for (int i = 0; i < flaggedGOs.Length; i++)
            {
                LevelObjectsData saveObject = new LevelObjectsData();
                UniqueId uniqueI = flaggedGOs[i].GetComponent<UniqueId>();
                saveObject.GUID = uniqueI.uniqueId;

                if (uniqueI.SaveActiveState)
                {
                    // activeSelf is the object's own flag, regardless of parents, which matches
                    // the SetActive call used on load.
                    saveObject.isActive = flaggedGOs[i].activeSelf;
                    
                }

                if (uniqueI.SavePosition)
                {
                    // Only x and y are stored.
                    saveObject.xPos = flaggedGOs[i].transform.position.x;
                    saveObject.yPos = flaggedGOs[i].transform.position.y;
                }

                if (uniqueI.SaveHealth)
                {
                    // With SaveHealth set, this line reads a BGHealth component from the same
                    // object.
                    saveObject.health = flaggedGOs[i].GetComponent<BGHealth>().CurrentHealth;
                }

                // Custom state comes from the target of the event's first persistent listener,
                // cast to Saveable. If the cast or GetState throws, the error is logged and the
                // record is kept without gameState.
                if (uniqueI.GameStateEvent.GetPersistentEventCount() > 0)
                {
                    try
                    {
                        saveObject.gameState = ((Saveable)uniqueI.GameStateEvent.GetPersistentTarget(0)).GetState();
                
                    }
                    catch
                    {
                        Debug.Log("CATCH ERROR: " + flaggedGOs[i].name + " " + uniqueI.uniqueId + " in scene: " + flaggedGOs[i].scene.name);                
                
                    }
                }


                saveObjects.Add(saveObject);
            }

            return saveObjects;
        }

        /// <summary>
        /// For each saved record every tagged object is scanned, so all objects sharing the GUID
        /// receive that record, and objects without a record are left unchanged. Nothing happens
        /// when either the data or the object list is null.
        /// </summary>
        static void ProcessLoadedGameObjects(List<LevelObjectsData> data)
        {
            Debug.Log("ProcessLoadedGameObjects");
            GameObject[] gameObjects = FindGameObjectsWithUniqueId();
            if (null == data || null == gameObjects) return;
            for (int i = 0; i < data.Count; i++)
            {
                string uniqueId = data[i].GUID;
                for (int j = 0; j < gameObjects.Length; j++)
                {
                    UniqueId uniqueI = gameObjects[j].GetComponent<UniqueId>();
                    if (uniqueI.uniqueId == uniqueId)
                    {
                        // Active state is applied before health, position and custom state.
                        if (uniqueI.SaveActiveState)
                        {
                            gameObjects[j].SetActive(data[i].isActive);
                        }
                        
                        // Health is restored only when a BGHealth is present.
                        if (uniqueI.SaveHealth && gameObjects[j].GetComponent<BGHealth>())
                        {
                            gameObjects[j].GetComponent<BGHealth>().CurrentHealth = data[i].health;
                        }
                        
                        if (uniqueI.SavePosition)
                        {
                            // Assigning a Vector2 to the position sets z to 0.
                            gameObjects[j].transform.position = new Vector2( data[i].xPos, data[i].yPos);
                        }

                        // After SetState passes the saved state to the first persistent target,
                        // the event is invoked so its listeners can act on the restored state.
                        if (uniqueI.GameStateEvent.GetPersistentEventCount() > 0)
                        {
                            ((Saveable)uniqueI.GameStateEvent.GetPersistentTarget(0)).SetState(data[i].gameState);
                            uniqueI.GameStateEvent.Invoke();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The previous playerData object is reused, so fields left unwritten keep their stored
        /// values, for example the checkpoint fields when saveCheckpointData is false. The result
        /// is assigned to saveData at the end.
        /// </summary>
        static void SavePlayerData(SaveData saveData, bool saveCheckpointData)
        {
            PlayerData playerData = new PlayerData();

            if (saveData != null && saveData.playerData != null)
            {
                playerData = saveData.playerData;
            }
            
            // Level Manager
            playerData.isDream = Singleton<BGLevelManager>.Instance.IsDream;
            playerData.isInFuture = Singleton<BGLevelManager>.Instance.IsFuture;
            playerData.dayTime = Singleton<BGLevelManager>.Instance.DayNightManager.DayTime;
            
            // GameManager
            playerData.isDoubleJumpEnabled = PersistentSingleton<GameManager>.Instance.DoubleJumpEnabled;
            playerData.isDashEnabled = PersistentSingleton<GameManager>.Instance.DashEnabled;
            playerData.isMegastompEnabled = PersistentSingleton<GameManager>.Instance.MegastompEnabled;
            playerData.isWallJumpEnabled = PersistentSingleton<GameManager>.Instance.WallJumpEnabled;
            playerData.isBombEnabled = PersistentSingleton<GameManager>.Instance.BombEnabled;
            playerData.isTimeFreezeEnabled = PersistentSingleton<GameManager>.Instance.TimeFreezeEnabled;
            playerData.isEnergyLightEnabled = PersistentSingleton<GameManager>.Instance.EnergyLightEnabled;
            playerData.ancientInterfaceCrystalCollectoryLevel = PersistentSingleton<GameManager>.Instance.AncientInterfaceCrystalCollectorLevel;
            playerData.isFirstTimeTravelActivated = PersistentSingleton<GameManager>.Instance.FirstTimeTravelActivated;

            // Health and maximum health are read from the Health component of the first player
            // only.
            playerData.health = Singleton<LevelManager>.Instance.Players[0].GetComponent<Health>().CurrentHealth;
            playerData.maximumHealth = Singleton<LevelManager>.Instance.Players[0].GetComponent<Health>().MaximumHealth;

            
            
            
            // Story & Kills
            playerData.DashUsed = PersistentSingleton<GameManager>.Instance.DashUsed;
            playerData.DoubleJumpUsed = PersistentSingleton<GameManager>.Instance.DoubleJumpUsed;
            playerData.MegaStompUsed = PersistentSingleton<GameManager>.Instance.MegaStompUsed;
            playerData.TimeFreezeUsed = PersistentSingleton<GameManager>.Instance.TimeFreezeUsed;
            playerData.BombUsed = PersistentSingleton<GameManager>.Instance.BombUsed;
            playerData.LightUsed = PersistentSingleton<GameManager>.Instance.LightUsed;

            playerData.CompletedForestIslandStory = PersistentSingleton<GameManager>.Instance.CompletedForestIslandStory;
            playerData.CompletedDesertIslandStory = PersistentSingleton<GameManager>.Instance.CompletedDesertIslandStory;
            playerData.CompletedIceIslandStory = PersistentSingleton<GameManager>.Instance.CompletedIceIslandStory;
            
            playerData.AnimalsPetCounter = PersistentSingleton<GameManager>.Instance.AnimalsPetCounter;
            playerData.ShadowsKilledCounter = PersistentSingleton<GameManager>.Instance.ShadowsKilledCounter;

            // Objectives
            SerializedObjectivesDataBase serializedObjectivesDatabase = new SerializedObjectivesDataBase();
            // The whole objective list is stored as the database, and the current objectives are
            // serialized separately in CurrentObjectivesID order.
            serializedObjectivesDatabase.ObjectivesList = Singleton<ObjectiveManager>.Instance.ObjectiveList;
            playerData.serializedObjectivesDatabase = serializedObjectivesDatabase;
            List<SerializedObjective> currentObjectivesList = new List<SerializedObjective>();

            for (int i = 0; i < Singleton<ObjectiveManager>.Instance.CurrentObjectivesID.Count; i++)
            {
                currentObjectivesList.Add(Objective.SerializeObjective(Singleton<ObjectiveManager>.Instance.GetObjective(Singleton<ObjectiveManager>.Instance.CurrentObjectivesID[i])));
            }
            playerData.currentObjectivesSerialized = currentObjectivesList;

            
            if (saveCheckpointData)
            {
                // Checkpoint identity is copied from GameManager only on request, and the
                // checkpoint level is then marked as the current level.
                playerData.checkPointGUID = PersistentSingleton<GameManager>.Instance.CheckpointGUID;
                playerData.checkPointName = PersistentSingleton<GameManager>.Instance.CheckpointName;
                playerData.checkpointLevelId = PersistentSingleton<GameManager>.Instance.CurrentLevelId;
                playerData.CheckpointLocationName = PersistentSingleton<GameManager>.Instance.CheckpointLocationName;
                
                PersistentSingleton<GameManager>.Instance.SetCheckpointLevelToCurrentLevel();
            }

            saveData.playerData = playerData;
        }

        /// <summary>
        /// Null data leaves all state unchanged. Otherwise values go to the level manager,
        /// GameManager, the first player's health, the HUD and the objectives, and the player is
        /// then respawned at the saved checkpoint if it is found.
        /// </summary>
        static void LoadPlayerData(PlayerData data)
        {
            if (null != data)
            {
                
                // Level Manager
                Singleton<BGLevelManager>.Instance.IsDream = data.isDream;
                Singleton<BGLevelManager>.Instance.IsFuture = data.isInFuture;
                Singleton<BGLevelManager>.Instance.DayNightManager.DayTime = data.dayTime;

                // GameManager
                PersistentSingleton<GameManager>.Instance.DoubleJumpEnabled = data.isDoubleJumpEnabled;
                PersistentSingleton<GameManager>.Instance.DashEnabled = data.isDashEnabled;
                PersistentSingleton<GameManager>.Instance.MegastompEnabled = data.isMegastompEnabled;
                PersistentSingleton<GameManager>.Instance.WallJumpEnabled = data.isWallJumpEnabled;
                PersistentSingleton<GameManager>.Instance.BombEnabled = data.isBombEnabled;
                PersistentSingleton<GameManager>.Instance.TimeFreezeEnabled = data.isTimeFreezeEnabled;
                PersistentSingleton<GameManager>.Instance.EnergyLightEnabled = data.isEnergyLightEnabled;
                PersistentSingleton<GameManager>.Instance.AncientInterfaceCrystalCollectorLevel = data.ancientInterfaceCrystalCollectoryLevel;
                
                // The saved current health is written to InitialHealth, not CurrentHealth.
                Singleton<LevelManager>.Instance.Players[0].GetComponent<Health>().InitialHealth = data.health;
                Singleton<LevelManager>.Instance.Players[0].GetComponent<Health>().MaximumHealth = data.maximumHealth;
            
                PersistentSingleton<GameManager>.Instance.DashUsed = data.DashUsed;
                PersistentSingleton<GameManager>.Instance.DoubleJumpUsed = data.DoubleJumpUsed;
                PersistentSingleton<GameManager>.Instance.MegaStompUsed = data.MegaStompUsed;
                PersistentSingleton<GameManager>.Instance.TimeFreezeUsed = data.TimeFreezeUsed;
                PersistentSingleton<GameManager>.Instance.BombUsed = data.BombUsed;
                PersistentSingleton<GameManager>.Instance.LightUsed = data.LightUsed;

                PersistentSingleton<GameManager>.Instance.CompletedForestIslandStory = data.CompletedForestIslandStory;
                PersistentSingleton<GameManager>.Instance.CompletedDesertIslandStory = data.CompletedDesertIslandStory;
                PersistentSingleton<GameManager>.Instance.CompletedIceIslandStory = data.CompletedIceIslandStory;

                PersistentSingleton<GameManager>.Instance.AnimalsPetCounter = data.AnimalsPetCounter;
                PersistentSingleton<GameManager>.Instance.ShadowsKilledCounter = data.ShadowsKilledCounter;

                
                
                // Each HUD ability icon is first set inactive, then activated if the loaded flag
                // is on, so it matches the loaded flags whatever it showed before.
                PersistentSingleton<HUDController>.Instance.BombInactive();

                if (PersistentSingleton<GameManager>.Instance.BombEnabled)
                {
                    PersistentSingleton<HUDController>.Instance.BombActive();
                }
                
                PersistentSingleton<HUDController>.Instance.DashInactive();

                if (PersistentSingleton<GameManager>.Instance.DashEnabled)
                {
                    PersistentSingleton<HUDController>.Instance.DashActive();
                }
                PersistentSingleton<HUDController>.Instance.TimeFreezeInactive();


                if (PersistentSingleton<GameManager>.Instance.TimeFreezeEnabled)
                {          
                    PersistentSingleton<HUDController>.Instance.TimeFreezeActive();
                }
                

                if (data.serializedObjectivesDatabase != null)
                {
                    // The deserialized database is installed before the current objectives are set
                    // from it by ID.
                    var database = ObjectivesDatabase.Deserialize(data.serializedObjectivesDatabase);
                    Singleton<ObjectiveManager>.Instance.InitializeLoadedObjectives(database);
                }
                
                if (null != data.currentObjectivesSerialized)
                {
                    for (int i = 0; i < data.currentObjectivesSerialized.Count; i++)
                    {
                        Singleton<ObjectiveManager>.Instance.SetCurrentObjective(data.currentObjectivesSerialized[i].ObjectiveID, false);
                    }
                }

                PersistentSingleton<GameManager>.Instance.FirstTimeTravelActivated = data.isFirstTimeTravelActivated;
                // Called only after the flag above has been restored.
                PersistentSingleton<GameManager>.Instance.GameEvents.SetFirstTimeTravelProcess();
                
                
                // If we don't have a checkpoint in our data, we set the default from the level manager.
                if (data.checkPointGUID == "")
                {
                    // An empty saved GUID points GameManager at the level's current checkpoint.
                    PersistentSingleton<GameManager>.Instance.SetCheckpoint(Singleton<LevelManager>.Instance.CurrentCheckPoint);
                }

                // A pending gate name overrides the saved checkpoint: the gate object found by
                // that name supplies the GUID, so the player spawns at the gate. If no object has
                // that name, the saved GUID stays.
                if (gateNameInDifferentScene != "")
                {
                    GameObject gateInDifferentScene = GameObject.Find(gateNameInDifferentScene);
                    if (gateInDifferentScene != null)
                    {
                        data.checkPointGUID = gateInDifferentScene.GetComponent<UniqueId>().uniqueId;
                    }
                }

                
                BGCheckPoint checkpoint = (BGCheckPoint) FindGameObjectByTypeAndGUID(typeof(BGCheckPoint), data.checkPointGUID);
                // When no checkpoint matches the GUID, no respawn happens here and the player
                // stays where it was.
                if (checkpoint)
                {
                    Singleton<LevelManager>.Instance.SetCurrentCheckpoint(checkpoint);
                    Singleton<LevelManager>.Instance.Players[0].RespawnAt(checkpoint.gameObject.transform, checkpoint.FacingDirection);
                    checkpoint.AdjustSpawnPlayerPosition(Singleton<LevelManager>.Instance.Players[0]);
                    checkpoint.ActivateCheckpoint(true);
                }
            }
        }

        
        /// <summary>
        /// Reuses the stored database if there is one, lets UnlockablesManager write into it, then
        /// stores it back.
        /// </summary>
        static void SaveUnlockablesData(SaveData saveData)
        {
            SerializedUnlockablesDatabase database = new SerializedUnlockablesDatabase();
            

            if (saveData.unlockablesData != null)
            {
                database = saveData.unlockablesData;
            }

            UnlockablesManager.SaveUnlockablesData(database);

            saveData.unlockablesData = database;
            
        }

        static void LoadUnlockablesData(SerializedUnlockablesDatabase data)
        {
            // A null database skips loading.
            if (null != data)
            {
                UnlockablesManager.LoadUnlockablesData(data);
            }
        }

        /// <summary>
        /// Gate name copied from GameManager by LoadLevelData and read by LoadPlayerData; an empty
        /// value means no gate override.
        /// </summary>
        public static string gateNameInDifferentScene = "";
    }
}
