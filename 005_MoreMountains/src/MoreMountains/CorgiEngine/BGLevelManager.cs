/*
 * Keeps the state of one level that can switch between past and future, and drives level start,
 * player death and respawn from engine events. OnMMEvent is the entry point. LevelStart waits for
 * additive scenes, loads the save, gathers tagged objects and tilemaps, applies the checkpoint's
 * environment flags, calls SetTimeline and fades in. PlayerDeath fades out and schedules
 * PlayerDeathDelay, which ends in a solo-mode restart; Respawn then restores the checkpoint's time
 * zone and surroundings. SetTimeline reads the shared IsFuture flag and passes it to the graphics,
 * the player look and the music, so IsFuture must be set before SetTimeline runs. Code that needs
 * a ready level can queue a callback through RunOnLevelLoaded, which fires once IsFinishedLoading
 * turns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using Rewired;
using Com.LuisPedroFonseca.ProCamera2D;
using CreativeSpore.SuperTilemapEditor;
using Fungus;
using UnityEngine.Rendering;
using Assets.SimpleLocalization;

namespace MoreMountains.CorgiEngine
{   
    /// <summary>
    /// A singleton used to store current level info : timeline, tilemaps, player state, etc
    /// </summary>
    public class BGLevelManager : Singleton<BGLevelManager>, MMEventListener<CorgiEngineEvent>
    {
        public CheckPoint CheckpointDefault;

        /// <summary>
        /// MusicIslandName is passed to SoundManager.SetMusicIslandState every time SetTimeline
        /// runs.
        /// </summary>
        [Header("Music")]
        public string MusicIslandName;
        
        /// <summary>
        /// IsFuture is read by SetTimeline and its helpers. Respawn overwrites it from the
        /// checkpoint's IsActivatedInFuture, and ToggleFuturePast flips it without redrawing
        /// anything.
        /// </summary>
        [Header("Past / Future")]
        public bool IsFuture;
        /// <summary>
        /// IsNight is read only in SetLevelGraphicsBasedOnTime. When both it and IsFuture are
        /// false, DespawnNightObjects is raised.
        /// </summary>
        [ReadOnly]
        public bool IsNight;
        /// <summary>
        /// When IsDream is true, SetTimeline pauses the day/night cycle. LevelStart also copies the
        /// flag into the Flowchart variable "IsDream".
        /// </summary>
        public bool IsDream;

        [ReadOnly]
        public bool IsTimeFreezeActivated;
        [ReadOnly]
        public float TimeFreezeTimeLeft;

        /// <summary>
        /// ChangePostProcessing picks one of these two profiles from IsFuture and assigns it to the
        /// Volume on the main camera.
        /// </summary>
        [Header("PostProcess Profile")]
        public VolumeProfile PastPostProcessVolumeProfile;
        public VolumeProfile FuturePostProcessVolumeProfile;

        /// <summary>
        /// Each pair links a past and a future tileset. A common tilemap matches a pair if it uses
        /// either member, so swapping works in both directions.
        /// </summary>
        public TilesetPair[] Tilesets;
        /// <summary>
        /// GetReferencesToObjects replaces these arrays with the objects found by the keyword tags
        /// below. Any inspector values are lost once a level starts.
        /// </summary>
        public GameObject[] PastObjects;
        public GameObject[] FutureObjects;
        public GameObject[] XmasObjects;
        public GameObject[] CommonTilemaps;

        /// <summary>
        /// LevelStart appends every STETilemap that carries a TerrainTypeWalk component.
        /// </summary>
        public List<STETilemap> WalkTerrainTilemaps;
        
        /// <summary>
        /// LevelStart appends the tilemaps that have 2D colliders and sit on the "Platforms" layer.
        /// </summary>
        public List<STETilemap> WhiteboxTilemaps;
        
        /// <summary>
        /// GetReferencesToObjects rebuilds this as a new list on each call, so repeated calls do
        /// not add duplicates.
        /// </summary>
        public List<STETilemap> AllTilemaps;
        /// <summary>
        /// LevelStart fills this with the STETilemap components of objects tagged
        /// "HiddenAreaTilemap".
        /// </summary>
        [ReadOnly]
        public List<STETilemap> HiddenTileMaps = new List<STETilemap>();
        
        /// <summary>
        /// These strings are tag names that GetReferencesToObjects passes to
        /// Helpers.FindObjectsByTag.
        /// </summary>
        [ReadOnly] public string PastKeyword            = "Past";
        [ReadOnly] public string FutureKeyword          = "Future";
        [ReadOnly] public string XmasKeyword            = "Xmas";
        [ReadOnly] public string CommonTilemapKeyword   = "CommonTilemap";

        /// <summary>
        /// LevelStart appends every Tag component whose IsNightToggleObject is set.
        /// </summary>
        public List<Tag> NightObjects;

        /// <summary>
        /// Each entry is the root of one additive scene. SetAdditiveScenes turns on only the roots
        /// whose scene name ends in the checkpoint's part.
        /// </summary>
        public GameObject[] AdditiveSceneRootObjects;

        [Space(10)]
        [Header("Player")]
        public GameObject PlayerYoung;
        public GameObject PlayerOld;

        [Space(10)]
        [Header("Sync pos with camera")]
        public GameObject[] CameraPosSyncObjects;

        protected float _delayOnStart = 1f;
        /// <summary>
        /// This is the player's child named "DistanceActivator". LevelStart switches it off while
        /// it gathers and deactivates the ActivateOnDistance objects, then switches it back on.
        /// </summary>
        protected GameObject _playerDistanceActivator;
        /// <summary>
        /// GetAllActivateOnDistanceObjects appends to this list without clearing it, and
        /// DeactivateAllDistanceObjects walks it.
        /// </summary>
        private List<ActivateOnDistance> _distanceObjects = new List<ActivateOnDistance>();

        /// <summary>
        /// Set to true near the end of LevelStart, after the timeline is applied and before the
        /// fade-in.
        /// </summary>
        [ReadOnly]
        public bool IsLevelStarted;

        /// <summary>
        /// Captured in LevelStart after the fade-in starts. Respawn restores it, because
        /// PlayerDeath switches the camera to ManualUpdate.
        /// </summary>
        [ReadOnly]
        public UpdateType CameraUpdateType;

        [SerializeField]
        protected ProCamera2D _instanceCamera2d;
        [SerializeField]
        protected ProCamera2D _instanceUICamera;
        [SerializeField]
        protected LevelCameraManager _levelCameraManager;
        /// <summary>
        /// Looks up "LevelMainCamera" lazily. If the object is missing, the cache stays null and
        /// the next access searches again.
        /// </summary>
        public ProCamera2D Camera2d
        {
            get
            {
                if (_instanceCamera2d == null)
                {
                    var cameraTo = GameObject.Find("LevelMainCamera");
                    if (cameraTo == null)
                    {
                        _instanceCamera2d = null;
                    }
                    else
                    {
                        _instanceCamera2d = cameraTo.GetComponent<ProCamera2D>();
                    }
                }
                return _instanceCamera2d;
            }
        }
        /// <summary>
        /// Uses the same lookup as Camera2d, by the same object name, but caches the result in its
        /// own field.
        /// </summary>
        public ProCamera2D UICamera2d
        {
            get
            {
                if (_instanceUICamera == null )
                {
                    var cameraTo = GameObject.Find("LevelMainCamera");
                    if (cameraTo == null)
                    {
                        _instanceUICamera = null;
                    }
                    else
                    {
                        _instanceUICamera = cameraTo.GetComponent<ProCamera2D>();
                    }
                }
                return _instanceUICamera;
            }
        }

        /// <summary>
        /// Returns the serialized field as it is; no lookup is done.
        /// </summary>
        public LevelCameraManager LevelCameraManager
        {
            get { return _levelCameraManager; }
        }

        public Camera UICanvasCamera;

        /// <summary>
        /// Awake assigns this from the "TeleportFxCamera" child of the main camera, or sets it to
        /// null when there is no such child.
        /// </summary>
        public ProCamera2DTransitionsFX TeleportFXCamera { get; set; }
        /// <summary>
        /// Found by object name in SetReferenceToDayNightManager. It stays null if the scene has no
        /// "DayNightManager" object.
        /// </summary>
        public DayNight DayNightManager { get; set; }
        /// <summary>
        /// This is the target of the PlayerRescuePoint event. PlayerDeathDelay clears it, so it
        /// must be set again before that event fires.
        /// </summary>
        public GameObject RescuePoint;
        
        [ReadOnly]
        public SpriteRenderer TimeZoneTransitionSnapshot;

        protected BGCharacterInventory _inventory;
        protected AdditiveScenes _additiveScenes;

        public bool IsPast
        {
            get { return !IsFuture; }
        }

        /// <summary>
        /// The event is static and fires once per load: LevelStart invokes it and then sets it to
        /// null, so each subscriber runs only once.
        /// </summary>
        public static event Action OnLoadFinished;
        /// <summary>
        /// LevelStart resets this to false at its start and sets it to true just before
        /// OnLoadFinished fires.
        /// </summary>
        public bool IsFinishedLoading { get; private set; } = false;

        /// <summary>
        /// base.Awake runs first so the singleton instance is set up before the lookups. Then the
        /// day/night manager and the teleport effect camera are found.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            SetReferenceToDayNightManager();

            if (this.Camera2d != null && this.Camera2d.gameObject.transform.Find("TeleportFxCamera"))
            {
                TeleportFXCamera = this.Camera2d.gameObject.transform.Find("TeleportFxCamera").gameObject.GetComponent<ProCamera2DTransitionsFX>();
            }
            else
            {
                TeleportFXCamera = null;
            }
        }
        void Start()
        {
        }

        /// <summary>
        /// Handles MMEvents
        /// </summary>
        /// <param name="corgiEngineEvent"></param>
        public void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
        {
            // Each case handles one engine event. LevelStart and PlayerDeath hand their work to
            // coroutines so it can span several frames.
            switch (corgiEngineEvent.EventType)
            {
                case CorgiEngineEventTypes.LevelStart:
                    StartCoroutine(LevelStart(_delayOnStart));
                    break;

                case CorgiEngineEventTypes.LevelEnd:
                    Debug.Log("CorgiEngineEvent LevelEnd");
                    LevelManager.LevelType type = LevelManager.Instance.TypeOfScene;
                    break;

                case CorgiEngineEventTypes.PauseGame:
                    // Pause and resume freeze or unfreeze every non-player BGCharacter and tell
                    // GameManager to pause or unpause.
                    FreezeAllCharacters();
                    break;

                case CorgiEngineEventTypes.ResumeGame:
                    UnFreezeAllCharacters();
                    break;

                case CorgiEngineEventTypes.PlayerDeath:
                    Debug.Log("CorgiEngineEvent PlayerDeath");
                    
                    // The 0.45 s fade matches the 0.45 s delay passed to PlayerDeathDelay, so the
                    // reset there happens once the screen is dark.
                    HUDController.Instance.FadeOutCamera(0.45f, null, true, false);

                    // Time freeze is stopped before the other characters are frozen. This assumes
                    // the player has a BGCharacterTimeFreeze component.
                    LevelManager.Instance.Players[0].GetComponent<BGCharacterTimeFreeze>().StopTimeFreeze();
                    FreezeAllCharacters();

                    // ManualUpdate stops the camera from following during the death sequence.
                    // Respawn puts back the saved CameraUpdateType.
                    Camera2d.UpdateType = UpdateType.ManualUpdate;
                    SoundManager.Instance.StopAllAmbients();

                    // The coroutine is started by its name, which allows a single argument, here
                    // the 0.45 s delay.
                    StartCoroutine("PlayerDeathDelay", 0.45f);

                    break;

                case CorgiEngineEventTypes.PlayerRescuePoint:
                    Debug.Log("presun hraca na safe point");
                    // This moves the player to RescuePoint facing right, without the death and
                    // fade sequence.
                    LevelManager.Instance.Players[0].RespawnAt2(RescuePoint.transform, Character.FacingDirections.Right);
                    break;

                case CorgiEngineEventTypes.Respawn:
                    Debug.Log("CorgiEngineEvent Player Respawn");

                    // The fade-in (0.2 s) runs while the rest of the checkpoint state is restored
                    // below.
                    HUDController.Instance.FadeInCamera(0.20f, null, true);
                    // Additive scenes are switched first, so the checkpoint's scene part is active
                    // before the timeline and camera are set.
                    SetAdditiveScenes();
                    
                    Helpers.ResetCameraNumericBoundaries(true);

                    
                    Camera2d.UpdateType = CameraUpdateType;

                    // restore checkpoint state
                    // nastav graphicke objekty
                    IsFuture = LevelManager.Instance.CurrentCheckPoint.GetComponent<BGCheckPoint>().IsActivatedInFuture;
                    // SetTimeline must come after the IsFuture assignment above, because it reads
                    // that flag to pick graphics, the player look and music.
                    SetTimeline();
                    // The death's save: taken now that the player is back with the health and time
                    // state of the checkpoint, which is what Continue restores.
                    SaveLoad.SaveGame(true);
                    
                    // Snaps the camera to the checkpoint with no easing. After that, every
                    // collected ActivateOnDistance object is deactivated.
                    Camera2d.MoveCameraInstantlyToPosition(LevelManager.Instance.CurrentCheckPoint.transform.position);
                    DeactivateAllDistanceObjects();

                    // Copies the checkpoint's environment flags into the day/night manager, as
                    // LevelStart does. CaveDepth is forced to 1 only for cave checkpoints.
                    DayNightManager.SetIsInOutdoor(LevelManager.Instance.CurrentCheckPoint.IsInOutdoor);
                    DayNightManager.SetIsInHouse(LevelManager.Instance.CurrentCheckPoint.IsInHouse);
                    DayNightManager.SetIsInTemple(LevelManager.Instance.CurrentCheckPoint.IsInTemple);
                    DayNightManager.SetIsInCave(LevelManager.Instance.CurrentCheckPoint.IsInCave);
                    if (LevelManager.Instance.CurrentCheckPoint.IsInCave)
                    {
                        DayNightManager.CaveDepth = 1f;
                    }

                    MMEventManager.TriggerEvent(new BGGUIEvent(BGGUIEventTypes.PlayerRespawn));
                    // Restores the player after death: gravity on, Normal condition, Idle
                    // movement, standing pose and the respawn effect shown.
                    LevelManager.Instance.Players[0].GetComponent<BGCorgiController>().GravityActive(true);

                    LevelManager.Instance.Players[0].ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
                    LevelManager.Instance.Players[0].MovementState.ChangeState(CharacterStates.MovementStates.Idle);

                    LevelManager.Instance.Players[0].GetComponent<BGCharacterHorizontalMovement>().SetPlayerStand(true);
                    LevelManager.Instance.Players[0].GetComponent<BGHealth>().RespawnEffect.SetActive(true);

                    Helpers.CurrentSceneInfo();
                    break;
            }
        }

        /// <summary>
        /// Runs after the death fade. It resets the camera and the rope state, freezes the player
        /// and clears all environment flags. After 0.05 s more it disables the pooled spawn objects
        /// and all sound. Last, it starts LevelManager's SoloModeRestart coroutine, which is not
        /// the SoloModeRestart method of this class.
        /// </summary>
        private IEnumerator PlayerDeathDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            
            Camera2d.Reset();

            LevelManager.Instance.Players[0].GetComponent<BGCharacterRope>().ResetOnRopeState();
            LevelManager.Instance.Players[0].Freeze();
            Helpers.ResetCameraNumericBoundaries(true);

            DayNightManager.SetIsInOutdoor(false);
            DayNightManager.SetIsInCave(false);
            DayNightManager.SetIsInHouse(false);
            DayNightManager.SetIsInTemple(false);
            // Clears the rescue target, so a PlayerRescuePoint event needs a new one.
            RescuePoint = null;

            yield return new WaitForSeconds(0.05f);
            BGSpawnSystem.DisableAllObjects();
            CFX_SpawnSystem.DisableAllObjects();
            SoundManager.Instance.TurnOffAllSoundsMusic();

            // The coroutine runs on this component, so it shares this object's lifetime.
            StartCoroutine(LevelManager.Instance.SoloModeRestart());
        }
        /// <summary>
        /// Refreshes the cached references. The inventory is read only when at least one player
        /// exists. The tagged object arrays are rebuilt by tag. The day/night manager is looked up
        /// again if it is missing, because FindParallaxTilemaps is called on it right after.
        /// </summary>
        public void GetReferencesToObjects()
        {
            if (LevelManager.Instance != null && LevelManager.Instance.Players != null && LevelManager.Instance.Players.Count > 0)
            {
                _inventory = LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>();
            }
            
            PastObjects = Helpers.FindObjectsByTag(PastKeyword);
            FutureObjects = Helpers.FindObjectsByTag(FutureKeyword);
            XmasObjects = Helpers.FindObjectsByTag(XmasKeyword);

            CommonTilemaps = Helpers.FindObjectsByTag(CommonTilemapKeyword);

            AdditiveSceneRootObjects = Helpers.FindObjectsByTag("AdditiveSceneRoot");

            if (DayNightManager == null) {
                SetReferenceToDayNightManager();
            } 
            DayNightManager.FindParallaxTilemaps();

            // FindObjectsOfType returns only active objects, so tilemaps on inactive objects are
            // left out of AllTilemaps.
            AllTilemaps = new List<STETilemap>();
            foreach (var tilemap in FindObjectsOfType<STETilemap>()) {                
                AllTilemaps.Add(tilemap);
            }

        }

        /// <summary>
        /// The level start sequence: it waits for the additive scenes, sets up distance objects,
        /// HUD and save data, collects tilemaps, applies the checkpoint and timeline, then fades
        /// in. It also raises LevelReady and then LevelLoadedAndPlaying. The fixed waits keep the
        /// camera snap, the fade and the unfreeze in that order.
        /// </summary>
        private IEnumerator LevelStart(float delay)
        {
            IsFinishedLoading = false;

            // The wait happens only if an "AdditiveScenes" object exists. Without one, the start
            // goes on at once.
            if (GameObject.Find("AdditiveScenes")) {
                _additiveScenes = GameObject.Find("AdditiveScenes").GetComponent<AdditiveScenes>();
                yield return new WaitUntil(()=> _additiveScenes.IsLevelLoaded);
            }

            Debug.Log("CorgiEngineEvent LevelStart");

            // The activator is looked up only when the player has a "DistanceActivator" child.
            if (LevelManager.Instance.Players[0].gameObject.transform.Find("DistanceActivator"))
            {
                _playerDistanceActivator = LevelManager.Instance.Players[0].gameObject.transform.Find("DistanceActivator").gameObject;
            }

            if (this._playerDistanceActivator)
            {
                this._playerDistanceActivator.SetActive(false);
            }

            GetAllActivateOnDistanceObjects();
            DeactivateAllDistanceObjects();

            if (this._playerDistanceActivator)
            {
                this._playerDistanceActivator.SetActive(true);
            }


            // Waits to the end of the frame before the HUD, the Flowchart lookup and the save
            // load.
            yield return new WaitForEndOfFrame();

            HUDController.Instance.InitHUD();
            GameManager.Instance.Flowchart = FindObjectOfType(typeof(Flowchart)) as Flowchart;
            
            // LoadGame runs before LevelInitVariables, which loads player values from GameManager,
            // and before GetReferencesToObjects rebuilds the tagged arrays.
            SaveLoad.LoadGame();
            LevelInitVariables();

            GetReferencesToObjects();

            HUDController.Instance.RefreshHUD();
            HUDController.Instance.InitLivesBar();

            // refresh localization
            if (GameManager.Instance.FlowchartLocalisation != null)
            {
                // The cached localized text is cleared before the language is set again, so
                // Flowchart text uses the current LocalizationManager.Language.
                Debug.Log(LocalizationManager.Language);
                GameManager.Instance.FlowchartLocalisation.ClearLocalizeableCache();
                GameManager.Instance.FlowchartLocalisation.SetActiveLanguage(LocalizationManager.Language);
            }

            // NameToLayer gives a layer index, which the shift turns into a one-bit mask. For
            // example, layer 8 gives 1 << 8 = 256.
            LayerMask groundMask = LayerMask.NameToLayer("Platforms");
            int layerInt = (1 << groundMask);

            // set hidden tilemaps
            foreach (var hiddenTiles in GameObject.FindGameObjectsWithTag("HiddenAreaTilemap"))
            {
                if (hiddenTiles.GetComponent<STETilemap>()) 
                {
                    HiddenTileMaps.Add(hiddenTiles.GetComponent<STETilemap>());
                }
            }            

            foreach (Tag hiddenObject in FindObjectsOfType<Tag>())
            {
                if (hiddenObject.IsNightToggleObject) NightObjects.Add(hiddenObject);
            }

            foreach (var walkableTilemap in FindObjectsOfType<STETilemap>())
            {
                if (walkableTilemap.GetComponent<TerrainTypeWalk>())
                {
                    WalkTerrainTilemaps.Add(walkableTilemap);
                }
            }

            foreach (var whiteboxTilemap in FindObjectsOfType<STETilemap>()) {
                // A tilemap counts as whitebox only if it uses 2D colliders and its layer is
                // inside the "Platforms" mask.
                if ((whiteboxTilemap.ColliderType == eColliderType._2D) 
                    && MMLayers.LayerInLayerMask(whiteboxTilemap.gameObject.layer, layerInt))
                {
                    WhiteboxTilemaps.Add(whiteboxTilemap);
                }
            }
            
            // set night or day and key state
            DayNightManager.SetIsInCave(LevelManager.Instance.CurrentCheckPoint.IsInCave);
            DayNightManager.SetIsInHouse(LevelManager.Instance.CurrentCheckPoint.IsInHouse);
            DayNightManager.SetIsInOutdoor(LevelManager.Instance.CurrentCheckPoint.IsInOutdoor);
            DayNightManager.SetIsInTemple(LevelManager.Instance.CurrentCheckPoint.IsInTemple);
            if (LevelManager.Instance.CurrentCheckPoint.IsInCave)
            {
                DayNightManager.CaveDepth = 1f;
            }

            // Whitebox tilemaps are hidden before the additive scenes and the timeline are
            // applied.
            Helpers.SetWhiteBoxVisibility(false);
            SetAdditiveScenes();
            SetTimeline();

            IsLevelStarted = true;
            GameManager.Instance.IsIngame = true;

            yield return new WaitForEndOfFrame();
            // LevelReady is raised one frame after the level has been marked started.
            MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.LevelReady));
            
            // The camera snaps to the checkpoint while the screen is still faded out.
            this.Camera2d.MoveCameraInstantlyToPosition(LevelManager.Instance.CurrentCheckPoint.transform.position);
            
            // Waits 0.25 s, fades in over 0.35 s, then waits 0.36 s so the fade ends before the
            // next steps.
            yield return new WaitForSeconds(0.25f);

            HUDController.Instance.FadeInCamera(0.35f, null, true);
            // Saves the camera's update type so Respawn can restore it after PlayerDeath sets
            // ManualUpdate.
            CameraUpdateType = BGLevelManager.Instance.Camera2d.UpdateType;

            yield return new WaitForSeconds(0.36f);

            Helpers.CurrentSceneInfo();
            GameManager.Instance.Flowchart.SetBooleanVariable("IsDream", IsDream);

            // For a chamber checkpoint not loaded from the main menu, the player is not unfrozen
            // here. After 0.35 s, the chamber named by the checkpoint returns its shards, if that
            // object exists.
            if (LevelManager.Instance.CurrentCheckPoint.IsChamberCheckpoint
                && !GameManager.Instance.SceneLoadedFromMainMenu
            )
            {
                yield return new WaitForSeconds(0.35f);
                var chamberInLevel = GameObject.Find(LevelManager.Instance.CurrentCheckPoint.ChamberName);
                if(chamberInLevel != null)
                {
                    chamberInLevel.GetComponent<Chamber>().ReturnShards();
                }
            }
            else 
            {
                LevelManager.Instance.Players[0].UnFreeze();
            }
            // Cleared so later checkpoint loads take the chamber path again.
            GameManager.Instance.SceneLoadedFromMainMenu = false;
            MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.LevelLoadedAndPlaying));

            yield return new WaitForSeconds(.25f);
            // 0.25 s after LevelLoadedAndPlaying, loading is marked finished, the queued callbacks
            // run, and the desert and ice achievements are checked.
            IsFinishedLoading = true;
            OnLoadFinished?.Invoke();
            OnLoadFinished = null;
            GameManager.Instance.CheckDesertCompleteAchievement();
            GameManager.Instance.CheckIceCompleteAchievement();
        }

        /// <summary>
        /// Queues the callback while a level is loading, that is, while a LoadingSceneManager
        /// exists or this manager exists and has not finished. Otherwise it runs the callback at
        /// once, for example in the main menu where there is no BGLevelManager.
        /// </summary>
        public static void RunOnLevelLoaded(Action a_Callback)
        {
            if (LoadingSceneManager.Instance || (BGLevelManager.Instance && !BGLevelManager.Instance.IsFinishedLoading)) // we still loading the level, if there is no instance, we are in the main menu
            {
                BGLevelManager.OnLoadFinished += a_Callback;
            }
            else 
            {
                a_Callback.Invoke();
            }
        }

        /// <summary>
        /// Applies IsFuture to the level graphics and the player first, then sets the music to calm
        /// level music for this island with no boss music.
        /// </summary>
        protected void SetTimeline()
        {
            SetLevelGraphicsBasedOnTime();
            SetPlayerBasedOnTime();
            SoundManager.Instance.SetMusicTimeState(IsFuture);

            SoundManager.Instance.SetBossMusic(BossMusic.None);
            SoundManager.Instance.SetMusicGameScene(MusicGameScenes.Level, true);
            SoundManager.Instance.SetMusicState(MusicStateStates.Calm);
            SoundManager.Instance.SetMusicIslandState(MusicIslandName);

            if (IsDream && DayNightManager) 
            {
                DayNightManager.PauseDayNight();
            }
            // The "Dream" music state is set to "dream_off" whatever the value of IsDream.
            SoundManager.Instance.SetMusicState("Dream", "dream_off");
        }

        /// <summary>
        /// Moves each camera-sync object and the day/night background wrapper to the given local
        /// position. A null array is skipped, but its elements are not checked.
        /// </summary>
        public void SyncPositionWithCamera(Vector3 pos)
        {
            if (CameraPosSyncObjects != null)
            {

                for (int i = 0; i < CameraPosSyncObjects.Length; i++)
                {
                    CameraPosSyncObjects[i].transform.localPosition = pos;
                }
            }

            if (DayNightManager)
            {
                DayNightManager.LevelBackgroundWrapper.transform.localPosition = pos;
            }
        }
        /// <summary>
        /// Leaves DayNightManager unchanged when no "DayNightManager" object is found.
        /// </summary>
        protected void SetReferenceToDayNightManager()
        {
            var daynightManager = GameObject.Find("DayNightManager");
            if (daynightManager != null)
            {
                DayNightManager = daynightManager.GetComponent<DayNight>();
            }
        }
        /// <summary> 
        /// OnEnable, we start listening for events. 
        /// </summary> 
        protected void OnEnable()
        {
            this.MMEventStartListening<CorgiEngineEvent>();
        }
        /// <summary> 
        /// OnDisable, we stop listening for events. 
        /// </summary> 
        protected void OnDisable()
        {
            this.MMEventStopListening<CorgiEngineEvent>();
        }
        /// <summary> 
        /// Loads the player values and adds the player as a camera target 
        /// </summary> 
        protected void LevelInitVariables()
        {
            GameManager.Instance.LoadPlayerValues();
            // Adds the first player as a camera target with weight 1 on both axes.
            Camera2d.AddCameraTarget(LevelManager.Instance.Players[0].transform, 1f, 1f);
        }

        /// <summary>
        /// Caches the first player's inventory on first use. It returns null while there is no
        /// player.
        /// </summary>
        public BGCharacterInventory GetInventory() {
            if (_inventory == null && LevelManager.Instance != null && LevelManager.Instance.Players != null && LevelManager.Instance.Players.Count > 0)
            {
                _inventory = LevelManager.Instance.Players[0].GetComponent<BGCharacterInventory>();
            }
            return _inventory;
        }

        /// <summary>
        /// Freezes all characters except the player
        /// </summary>
        public void FreezeAllCharacters()
        {
            BGCharacter[] charactersToFreeze = FindObjectsOfType(typeof(BGCharacter)) as BGCharacter[];
            foreach (BGCharacter character in charactersToFreeze)
            {
                if (!character.CompareTag("Player")) {
                    character.Freeze();
                }
            }
            // After freezing, GameManager pauses the characters and sets the player to idle.
            GameManager.Instance.CharacterPause();
            GameManager.Instance.GameEvents.SetPlayerToIdle();
        }

        /// <summary>
        /// This undoes FreezeAllCharacters for every non-player BGCharacter and unpauses
        /// GameManager. It does not change the player's idle state.
        /// </summary>
        public void UnFreezeAllCharacters()
        {
            Character[] charactersToFreeze = FindObjectsOfType(typeof(BGCharacter)) as BGCharacter[];
            foreach (Character character in charactersToFreeze)
            {
                if (!character.CompareTag("Player"))
                {
                    character.UnFreeze();
                }
            }

            GameManager.Instance.CharacterUnPause();
        }

        /// <summary>
        /// Uses the same filter as FreezeAllCharacters but skips the GameManager pause and the idle
        /// call.
        /// </summary>
        public void FreezeAllCharactersNotYui() {
            BGCharacter[] charactersToFreeze = FindObjectsOfType(typeof(BGCharacter)) as BGCharacter[];
            foreach (BGCharacter character in charactersToFreeze)
            {
                if (!character.CompareTag("Player")) {
                    character.Freeze();
                }
            }
        }

        /// <summary>
        /// Uses the same filter as UnFreezeAllCharacters but skips the GameManager unpause.
        /// </summary>
        public void UnFreezeAllCharactersNotYui()
        {
            Character[] charactersToFreeze = FindObjectsOfType(typeof(BGCharacter)) as BGCharacter[];
            foreach (Character character in charactersToFreeze)
            {
                if (!character.CompareTag("Player"))
                {
                    character.UnFreeze();
                }
            }
        }

        /// <summary>
        /// Selects characters only by IsShadow. The "Player" tag is not checked here.
        /// </summary>
        public void FreezeAllShadows()
        {
            var charactersToFreeze = FindObjectsOfType(typeof(BGCharacter)) as BGCharacter[];
            foreach (BGCharacter character in charactersToFreeze)
            {
                if (character.IsShadow)
                {
                    character.Freeze();
                }
            }
        }

        public void UnFreezeAllShadows()
        {
            var charactersToFreeze = FindObjectsOfType(typeof(BGCharacter)) as BGCharacter[];
            foreach (BGCharacter character in charactersToFreeze)
            {
                if (character.IsShadow)
                {
                    character.UnFreeze();
                }
            }
        }

        /// <summary>
        /// Turns the player into the young or old form by copying parts from the matching template.
        /// The collider, jump height and roll collider change with the form, so gameplay sizes
        /// follow the time zone as well as the look.
        /// </summary>
        public void SetPlayerBasedOnTime()
        {
            GameObject tmpGO = PlayerYoung;
            if (IsFuture)
            {
                tmpGO = PlayerOld;
            }

            // scale
            LevelManager.Instance.Players[0].transform.localScale = tmpGO.transform.localScale;

            // sprite
            SpriteRenderer spriteRendererFrom = tmpGO.GetComponent<SpriteRenderer>();
            LevelManager.Instance.Players[0].GetComponent<SpriteRenderer>().sprite = spriteRendererFrom.sprite;

            // animator
            var animatorContainer= tmpGO.GetComponent<Animator>();
            LevelManager.Instance.Players[0].GetComponent<Animator>().runtimeAnimatorController = animatorContainer.runtimeAnimatorController;
            // The face animator sits on child index 0 of both the template and the player, so that
            // child order must match.
            var animatorFace = tmpGO.gameObject.transform.GetChild(0).GetComponent<Animator>();
            LevelManager.Instance.Players[0].transform.GetChild(0).GetComponent<Animator>().runtimeAnimatorController = animatorFace.runtimeAnimatorController;

            // collider
            BoxCollider2D collider2DFrom = tmpGO.GetComponent<BoxCollider2D>();
            LevelManager.Instance.Players[0].GetComponent<BoxCollider2D>().offset = collider2DFrom.offset;
            LevelManager.Instance.Players[0].GetComponent<BoxCollider2D>().size = collider2DFrom.size;
            // The controller is also given the new collider size and offset as its originals, so
            // any later restore of the collider uses the current form.
            LevelManager.Instance.Players[0].GetComponent<BGCorgiController>().SetOriginalColliderSize(collider2DFrom.size);
            LevelManager.Instance.Players[0].GetComponent<BGCorgiController>().SetOriginalColliderOffset(collider2DFrom.offset);

            BGCharacterJump characterJumpFrom = tmpGO.GetComponent<BGCharacterJump>();
            LevelManager.Instance.Players[0].GetComponent<BGCharacterJump>().JumpHeight = characterJumpFrom.JumpHeight;
            BGCharacterRoll characterRollFrom = tmpGO.GetComponent<BGCharacterRoll>();
            LevelManager.Instance.Players[0].GetComponent<BGCharacterRoll>().BoxColliderSize = characterRollFrom.BoxColliderSize;

            // The hair is set up again for the current time zone.
            LevelManager.Instance.Players[0].GetComponent<HairController>().Initialise(IsFuture);
        }

        /// <summary>
        /// Shows or hides every Christmas object. When Christmas is not enabled, the three snow
        /// weather types are also turned off.
        /// </summary>
        public void SetFestivitiesDecorations()
        {
            if (FestivitiesDatesManager.Instance.IsChristmasEnabled())
            {
                foreach (GameObject go in XmasObjects)
                {
                    go.SetActive(true);
                }
            }
            else
            {
                foreach (GameObject go in XmasObjects)
                {
                    go.SetActive(false);
                }

                DayNightManager.TurnWeatherOff(WeatherType.SnowEasy);
                DayNightManager.TurnWeatherOff(WeatherType.SnowMedium);
                DayNightManager.TurnWeatherOff(WeatherType.SnowHard);
            }
        }
        /// <summary>
        /// Shows either the past or the future objects, swaps the tilesets of the common tilemaps,
        /// and then updates every time-dependent object, the background colors, post-processing and
        /// the Flowchart flags.
        /// </summary>
        public void SetLevelGraphicsBasedOnTime()
        {
            // replace game objects
            foreach (GameObject pastObject in PastObjects)
            {
                if (IsFuture)
                {
                    pastObject.SetActive(false);
                }
                else
                {
                    pastObject.SetActive(true);
                }
            }
            foreach (GameObject futureObject in FutureObjects)
            {
                if (IsFuture)
                {
                    futureObject.SetActive(true);
                }
                else
                {
                    futureObject.SetActive(false);
                }
            }

            SetFestivitiesDecorations();

            // switch tilemaps
            foreach (GameObject commonTilemapObject in CommonTilemaps)
            {
                // curremtT keeps the tileset read before the loop, so every pair is compared with
                // the original. For example, with a pair (past A, future B), a tilemap on A
                // becomes B when IsFuture is true and stays A when it is false.
                if (commonTilemapObject.GetComponent<STETilemap>())
                {
                    Tileset curremtT = commonTilemapObject.GetComponent<STETilemap>().Tileset;
                    for (int i = 0; i < Tilesets.Length; i++)
                    {
                        if (Tilesets[i].TileSetFuture == curremtT || Tilesets[i].TileSetPast == curremtT)
                        {
                            commonTilemapObject.GetComponent<STETilemap>().Tileset = IsFuture ? Tilesets[i].TileSetFuture : Tilesets[i].TileSetPast;
                        }
                    }
                }
            }

            // TimeZoneChanged is raised after the tilesets are swapped and before the
            // TimeObjectBasic objects change.
            MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.TimeZoneChanged));

            // FindObjectsOfTypeAll also returns inactive objects and assets. Objects whose scene
            // name is null are skipped, so only scene instances change.
            TimeObjectBasic[] cForegroundObjs = Resources.FindObjectsOfTypeAll(typeof(TimeObjectBasic)) as TimeObjectBasic[];
            foreach (TimeObjectBasic toBasic in cForegroundObjs)
            {
                if (toBasic.gameObject.scene.name != null)
                {
                    toBasic.Change(IsFuture);
                }
            }

            // TimeParallelObject components are updated only when switching into the future.
            if (IsFuture)
            {
                TimeParallelObject[] cForegroundObjs2 = Resources.FindObjectsOfTypeAll(typeof(TimeParallelObject)) as TimeParallelObject[];
                foreach (TimeParallelObject cForegroundObj in cForegroundObjs2)
                {
                    if (cForegroundObj.gameObject.scene.name != null)
                    {
                        cForegroundObj.UpdateParallelObject();
                    }
                }
            }

            // change BG colors
            DayNightManager.UpdateColors();
            
            // Post-processing follows the background color update.
            ChangePostProcessing();

            if (!IsFuture && !IsNight)
            {                
                MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.DespawnNightObjects));
            }
            // flowchart variable update
            if (GameManager.Instance.Flowchart != null)
            {
                GameManager.Instance.Flowchart.SetBooleanVariable("IsFuture", IsFuture);
                GameManager.Instance.Flowchart.SetBooleanVariable("IsPast", !IsFuture);
            }
        }
        /// <summary>
        /// Nothing changes if there is no main camera or it has no Volume component.
        /// </summary>
        public void ChangePostProcessing()
        {
            if(this.Camera2d!=null)
            {
                Volume volume = this.Camera2d.GetComponent<Volume>();
                if(volume != null)
                {
                    volume.profile = IsFuture ? FuturePostProcessVolumeProfile : PastPostProcessVolumeProfile;
                }
            }
        }

        /// <summary>
        /// Also collects inactive scene objects, except those that set IgnoreActivator. Results are
        /// appended to _distanceObjects.
        /// </summary>
        public void GetAllActivateOnDistanceObjects()
        {
            ActivateOnDistance[] cForegroundObjs = Resources.FindObjectsOfTypeAll(typeof(ActivateOnDistance)) as ActivateOnDistance[];
            foreach (ActivateOnDistance cForegroundObj in cForegroundObjs)
            {
                if (cForegroundObj.gameObject.scene.name != null && !cForegroundObj.IgnoreActivator)
                {
                    _distanceObjects.Add(cForegroundObj);
                }
            }
        }
        /// <summary>
        /// Entries that are null, such as destroyed objects, are skipped. Each remaining object
        /// gets DeactivateObject(false).
        /// </summary>
        public void DeactivateAllDistanceObjects()
        {
            for (int i = 0; i < _distanceObjects.Count; i++)
            {
                if (i < _distanceObjects.Count && _distanceObjects[i] != null)
                {
                    _distanceObjects[i].DeactivateObject(false);
                }

            }
        }
        /// <summary>
        /// Ends a cinematic: it unfreezes the other characters, gives input back to the player and
        /// shows the HUD.
        /// </summary>
        public void OnCinematicEnd()
        {
            UnFreezeAllCharacters();

            BGInputManager.Instance.EnablePlayerInput();
            HUDController.Instance.ShowHUD();
        }

        /// <summary>
        /// A root is turned on only if the text after the last underscore of its scene name equals
        /// the checkpoint's AdditiveScenePart. For example, scene "Forest_2" with part "2" turns
        /// on, and "Forest_3" turns off. A name with no underscore, or with one only at index 0, is
        /// always turned off.
        /// </summary>
        private void SetAdditiveScenes() {
            var level = LevelManager.Instance.CurrentCheckPoint.gameObject.GetComponent<BGCheckPoint>().AdditiveScenePart.ToString();
            for (int i = 0; i < AdditiveSceneRootObjects.Length; i++) {
                var sceneName = AdditiveSceneRootObjects[i].scene.name;
                var position = sceneName.LastIndexOf("_");
                bool toBeDisabled = false;
                if(position > 0) {       
                    toBeDisabled = (sceneName.Substring(position+1) == level);                 
                }
                AdditiveSceneRootObjects[i].SetActive(toBeDisabled);
            }
            (DebugInfo.Instance)?.UpdateActiveScene(level);
        }
        /// <summary>
        /// This flips IsFuture and updates the Flowchart flags and music time state only. Graphics
        /// and the player look change only when SetTimeline or SetLevelGraphicsBasedOnTime is
        /// called.
        /// </summary>
        public void ToggleFuturePast()
        {
            IsFuture = !IsFuture;
            if(GameManager.Instance.Flowchart != null)
            {
                GameManager.Instance.Flowchart.SetBooleanVariable("IsFuture", IsFuture);
                GameManager.Instance.Flowchart.SetBooleanVariable("IsPast", !IsFuture);
            }
            SoundManager.Instance.SetMusicTimeState(IsFuture);
        }

        /// <summary>
        /// Only resets the camera's numeric boundaries.
        /// </summary>
        public void SoloModeRestart()
        {
            Helpers.ResetCameraNumericBoundaries(true);
        }

        #region TimeZoneTransition

        // currently using only instant change. The smooth tiem transition is not used in the final game
        public void ResetTimeZoneTransition()
        {
        }

        public void InitTimeZoneTransition()
        {
        }

        /// <summary>
        /// Copies the main camera's render texture into a new RGBA32 texture and wraps it in a
        /// sprite pivoted at the bottom-left. The main camera must have a targetTexture.
        /// </summary>
        private void SnapshotCamera()
        {
            RenderTexture.active = Camera.main.targetTexture;
            Texture2D image = new Texture2D(Camera.main.targetTexture.width, Camera.main.targetTexture.height, TextureFormat.RGBA32, false);
            image.ReadPixels(new Rect(0, 0, Camera.main.targetTexture.width, Camera.main.targetTexture.height), 0, 0, false);
            image.Apply();
            Sprite.Create(image, new Rect(0, 0, Camera.main.targetTexture.width, Camera.main.targetTexture.height), new Vector2(0, 0));
        }
        #endregion

    }
}
