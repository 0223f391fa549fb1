/*
 * Rebuilds the scenes of the level path in code for loading tests. The base class creates the boot
 * systems when constructed and on each Restart. It registers Populate as the host's scene hook, so
 * a scene's objects appear when a scene of that name loads. It also records the type of each
 * CorgiEngineEvent it hears. PlayLevel runs a start action, then steps frames until BGLevelManager
 * reports loading finished, and fails with the log and exceptions otherwise. The derived tests
 * drive GameManager, MMLoadScene, a distance activator and a persistent manager through scene
 * loads.
 */
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Doozy.Engine.Nody;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The scenes of the level path as their files would hold them: the boot systems, the loading screen, the forest
/// wrapper and its two areas (the first holds the level managers, the player and the start checkpoint; the second a
/// later checkpoint and a saveable door). Each scene's objects are made when the scene loads.
/// </summary>
public abstract class LevelTestBase : GameTestBase, MMEventListener<CorgiEngineEvent>
{
	/// <summary>
	/// The area names must match both the forest list given to GameManager and the cases in
	/// Populate. Bestiary is the id of the single unlockable in the boot database.
	/// </summary>
	protected const string Area1 = "Forest_1", Area2 = "Forest_2", Bestiary = "Bestiary_Boar";
	protected GameManager m_Game;
	/// <summary>
	/// Types of the CorgiEngineEvents heard since the last Restart, in the order they arrived.
	/// </summary>
	protected readonly List<CorgiEngineEventTypes> m_Events = new List<CorgiEngineEventTypes>();
	/// false when the level no longer holds the bridge checkpoint (changed since a save)
	protected bool m_Area2HasBridge = true;

	protected LevelTestBase()
	{
		// Set before Restart and cleared in Dispose, so scene population runs only while this test
		// instance lives.
		UnityHost.PopulateScene = Populate;
		Restart();
	}

	/// A new run of the program: a fresh world and boot systems; only the stored prefs remain.
	protected void Restart()
	{
		// The previous world is dropped first. The boot objects are then rebuilt, this instance is
		// added again as a listener, and the event log is emptied, so m_Events covers only the new
		// run.
		UnityHost.Reset();
		UnityHost.Build(CreateBootObjects);
		MMEventManager.AddListener<CorgiEngineEvent>(this);
		m_Events.Clear();
	}

	public override void Dispose()
	{
		UnityHost.PopulateScene = null;
		base.Dispose();
	}

	public void OnMMEvent(CorgiEngineEvent e) { m_Events.Add(e.EventType); }

	/// <summary>
	/// Both read singletons. Level can be null before a level has loaded, which PlayLevel checks,
	/// and Player needs LevelManager with at least one entry in Players.
	/// </summary>
	protected static BGLevelManager Level { get { return BGLevelManager.Instance; } }
	protected static BGCharacter Player { get { return LevelManager.Instance.Players[0]; } }

	/// Starts going to a level (as the game does), then runs frames until the level has loaded and plays,
	/// without an exception on the way (the message shows the log and the first exceptions).
	protected void PlayLevel(System.Action start = null)
	{
		if (start != null) start();
		// RunUntil returns false if the level is not playing within its limit of 600; any
		// exception on the way also fails the assert.
		bool played = UnityHost.RunUntil(() => Level != null && Level.IsFinishedLoading, 600);
		// The failure message lists the non-exception log entries, then at most three distinct
		// exception texts. Distinct runs first, so an exception repeated every frame shows once.
		Assert.True(played && UnityHost.Exceptions.Count == 0, string.Join("\n", UnityHost.Logs.FindAll(l => l.Type != LogType.Exception))
			+ "\n" + string.Join("\n", UnityHost.Exceptions.ConvertAll(e => e.ToString()).Distinct().Take(3)));
	}

	/// <summary>
	/// The objects a fresh program run starts with: the Systems object with the game, input, sound
	/// and other managers; a HUD with lives, fade, counters and message popups; the unlockables
	/// database; and a UI with an empty map menu.
	/// </summary>
	private void CreateBootObjects()
	{
		GameObject systems = new GameObject("Systems");
		systems.AddComponent<GameEvents>();
		m_Game = systems.AddComponent<GameManager>();
		// Only the forest has areas, Area1 then Area2; the other islands get empty lists rather
		// than null.
		SetField(m_Game, "ForestLevels", new List<string> { Area1, Area2 });
		SetField(m_Game, "IceLevels", new List<string>());
		SetField(m_Game, "DesertLevels", new List<string>());
		SetField(m_Game, "ClockTowerLevels", new List<string>());
		systems.AddComponent<BGInputManager>();
		systems.AddComponent<SystemsInitializer>();
		systems.AddComponent<AkInitializer>();
		SoundManager sound = systems.AddComponent<SoundManager>();
		sound.MenuSwitchName = "GameScene/menu";
		sound.LevelSwitchName = "GameScene/level";
		sound.BossSwitchName = "GameScene/boss";
		systems.AddComponent<FestivitiesDatesManager>();

		HUDController hud = Create<HUDController>("HUD");
		GameObject lives = Child(hud.gameObject, "Lives");
		// Five life children, each with an Image and an Animator.
		for (int i = 0; i < 5; i++) { GameObject life = Child(lives, "Life" + i); life.AddComponent<Image>(); life.AddComponent<Animator>(); }
		SetField(hud, "_livesInfoContainer", lives);
		GameObject fade = Child(hud.gameObject, "Fade");
		hud.FadeOverlayImage = fade.AddComponent<Image>();
		fade.AddComponent<CanvasGroup>();
		// Each of these fields gets its own empty child, named after the field.
		foreach (string field in new[] { "_crystalsAndShardsContainer", "_crystalsInfoContainer", "_shardsInfoContainer", "_bombCoolDown", "_dashCoolDown", "_timeFreezeHUD" })
		{
			SetField(hud, field, Child(hud.gameObject, field));
		}
		SetField(hud, "_timeFreezeCoolDown", Child(hud.gameObject, "TimeFreezeBar").AddComponent<Image>());
		SetField(hud, "_crystalsCountText", Child(hud.gameObject, "Crystals").AddComponent<TextMeshProUGUI>());
		SetField(hud, "_shardsCountText", Child(hud.gameObject, "Shards").AddComponent<TextMeshProUGUI>());

		HUDMessagesController messages = Child(hud.gameObject, "HUDMessages").AddComponent<HUDMessagesController>();
		hud.HUDMessagesController = messages;
		hud.HUDMessages = messages.gameObject.AddComponent<UIView>();
		Animator notificationButton = Child(messages.gameObject, "AbilityButton").AddComponent<Animator>();
		notificationButton.gameObject.AddComponent<IngameButtonReference>().IngameButton = notificationButton;
		SetField(messages, "_abilitiesNotificationButton", notificationButton);
		foreach (string popup in new[] { "_systemMessagePopup", "_placeMessagePopup", "_timeZoneMessagePopup", "_objectiveMessagePopup", "_abilitiesNotificationPopup", "_bossNameMessagePopup" })
		{
			SetField(messages, popup, Child(messages.gameObject, popup).AddComponent<UIPopup>());
		}
		SetField(messages, "_systemMessageWritter", Child(messages.gameObject, "SystemMessageText").AddComponent<Writer>());
		// The Writer made on the line above is the only one under the messages object, so the text
		// component is added next to it.
		messages.GetComponentInChildren<Writer>().gameObject.AddComponent<TextMeshProUGUI>();

		UnlockablesDataBase unlockables = ScriptableObject.CreateInstance<UnlockablesDataBase>();
		unlockables.unlockables = new List<Unlockable> { new Unlockable { ID = Bestiary, UnlockableType = UnlockableTypes.OneTime } };
		// Stored under its resources path, so a load of Unlockables/UnlockablesDataBase returns
		// this database with its single one-time entry.
		UnityHost.Resources["Unlockables/UnlockablesDataBase"] = unlockables;

		UIController ui = Create<UIController>("UI");
		MapMenuController map = Child(ui.gameObject, "Map").AddComponent<MapMenuController>();
		// The map menu starts with no categories and no entries, plus a news icon child.
		SetField(map, "_mapIslandsCategoriesList", new List<MapMenuController.MapIslandCategory>());
		SetField(map, "_mapEntriesList", new List<MapEntry>());
		SetField(map, "_mapTabNewsIcon", Child(map.gameObject, "NewsIcon"));
		SetField(ui, "_graphControler", ui.gameObject.AddComponent<GraphController>());
		SetField(ui, "_promptCanvas", Child(ui.gameObject, "Prompt").AddComponent<Canvas>());
		SetField(ui, "_pointerPromptCanvas", Child(ui.gameObject, "PointerPrompt").AddComponent<Canvas>());
	}

	/// <summary>
	/// Keyed on the scene's name; a scene with any other name, such as MainMenu or StartScreen,
	/// gets no objects.
	/// </summary>
	private void Populate(Scene scene)
	{
		switch (scene.name)
		{
			case "LoadingScreen":
				LoadingSceneManager loading = Create<LoadingSceneManager>("LoadingSceneManager");
				loading.LoadingText = Child(loading.gameObject, "Text").AddComponent<Text>();
				loading.LoadingProgressBar = Child(loading.gameObject, "Bar").AddComponent<CanvasGroup>();
				loading.LoadingProgressBar.gameObject.AddComponent<Image>();
				loading.LoadingAnimation = Child(loading.gameObject, "Animation").AddComponent<CanvasGroup>();
				loading.LoadingCompleteAnimation = Child(loading.gameObject, "Complete").AddComponent<CanvasGroup>();
				break;
			case "Forest_wrapper":
				// The wrapper's loader for the forest, with a progress bar whose Image fill the
				// first loading test checks.
				AdditiveScenes additive = Create<AdditiveScenes>("AdditiveScenes");
				additive.Level = Levels.LevelForest;
				additive.LoadingProgressBar = Child(additive.gameObject, "Bar");
				additive.LoadingProgressBar.AddComponent<Image>();
				SetField(additive, "_cameraLoadingAdditiveScenes", Create<Camera>("Camera_LoadingAdditiveScenes"));
				break;
			case Area1:
				CreateArea1();
				break;
			case Area2:
				CreateArea2();
				break;
		}
	}

	/// <summary>
	/// Area1 holds the player and the level systems: LevelManager with the player registered, and
	/// BGLevelManager with the start checkpoint and both age templates. It also holds the cameras,
	/// the day-night sky, a flowchart and an objective manager with empty lists.
	/// </summary>
	private void CreateArea1()
	{
		BGCharacter player = CreatePlayerLike("Player");
		player.CharacterType = Character.CharacterTypes.Player;
		player.tag = "Player";
		BGHealth health = player.GetComponent<BGHealth>();
		health.InitialHealth = health.MaximumHealth = health.CurrentHealth = 3;
		health.RespawnEffect = Child(player.gameObject, "RespawnEffect");
		player.gameObject.AddComponent<BGCharacterInventory>();
		foreach (System.Type ability in new[] { typeof(BGCharacterDash), typeof(BGCharacterMegastomp), typeof(BGCharacterWalljump), typeof(BGCharacterBomb), typeof(BGCharacterTimeFreeze), typeof(BGCharacterEnergyLight), typeof(BGCharacterRope), typeof(BGCharacterHorizontalMovement) })
		{
			player.gameObject.AddComponent(ability);
		}
		player.GetComponent<BGCharacterTimeFreeze>().FoliageMaterial = new Material((Shader)null);
		player.GetComponent<BGCharacterEnergyLight>().LightChargingObject = Child(player.gameObject, "LightCharging");
		player.gameObject.AddComponent<AncientInterfaceCrystalCollector>().MagnetShield = Child(player.gameObject, "MagnetShield");
		player.GetComponent<AncientInterfaceCrystalCollector>().MagnetShield.AddComponent<CircleCollider2D>();
		HairController hair = player.gameObject.AddComponent<HairController>();
		hair.YuiPastHair = Child(player.gameObject, "PastHair");
		hair.YuiFutureHair = Child(player.gameObject, "FutureHair");
		Child(hair.YuiPastHair, "Mesh").AddComponent<Anima2D.SpriteMeshInstance>();
		Child(hair.YuiFutureHair, "Mesh").AddComponent<Anima2D.SpriteMeshInstance>();

		LevelManager levelManager = Create<LevelManager>("LevelManager");
		levelManager.SceneCharacters.Add(player);

		BGLevelManager level = Create<BGLevelManager>("BGLevelManager");
		// The default checkpoint sits at the origin and carries the village place key.
		level.CheckpointDefault = CreateCheckpoint("CP_Start", Vector3.zero, "PLACES.Village");
		level.PlayerYoung = CreateTemplate("PlayerYoung");
		level.PlayerOld = CreateTemplate("PlayerOld");
		GameObject camera = new GameObject("LevelMainCamera");
		LevelCameraManager cameras = Create<LevelCameraManager>("LevelCameraManager");
		SetField(cameras, "_levelCamera", camera.AddComponent<Camera>());
		SetField(cameras, "_finalCamera", Create<Camera>("FinalCamera"));
		SetField(level, "_levelCameraManager", cameras);
		camera.AddComponent<ProCamera2D>();
		camera.AddComponent<ProCamera2DNumericBoundaries>();
		CreateDayNight();
		Create<Flowchart>("Flowchart");
		ObjectivesDatabase objectives = ScriptableObject.CreateInstance<ObjectivesDatabase>();
		objectives.ObjectivesList = new List<Objective>();
		ObjectiveManager objectiveManager = Create<ObjectiveManager>("ObjectiveManager");
		SetField(objectiveManager, "objectivesDatabase", objectives);
		SetField(objectiveManager, "_objectivesMarkersList", new List<ObjectiveMarker>());
		SetField(objectiveManager, "_completedObjectivesList", new List<CompletedObjectiveEntry>());
	}

	/// A later checkpoint, activated by the player's interaction (its events save the game and say so), and a
	/// door whose state the save keeps.
	private void CreateArea2()
	{
		// With m_Area2HasBridge false the area holds only the door, as a level changed after a
		// save would.
		if (m_Area2HasBridge)
		{
			BGCheckPoint bridge = CreateCheckpoint("CP_Bridge", new Vector3(40f, 0f, 0f), "PLACES.Bridge");
			InteractableItem interaction = bridge.gameObject.AddComponent<InteractableItem>();
			interaction.EventOnActivation = new UnityEvent();
			// Persistent listeners run in the order added: activate the checkpoint, save the game,
			// then show the saving info.
			interaction.EventOnActivation.StandInAddPersistentListener(bridge, () => bridge.ActivateCheckpoint());
			interaction.EventOnActivation.StandInAddPersistentListener(m_Game.GameEvents, () => m_Game.GameEvents.SaveGame(true));
			interaction.EventOnActivation.StandInAddPersistentListener(bridge, bridge.DisplaySavingInfo);
		}
		GameObject door = new GameObject("Door");
		StateComponent state = door.AddComponent<StateComponent>();
		UniqueId id = door.AddComponent<UniqueId>();
		id.uniqueId = "door-guid";
		id.GameStateEvent = new UnityEvent();
		id.GameStateEvent.StandInAddPersistentListener(state, state.InitState);
	}

	/// The sky: one day-long colour entry per palette, the sun and moon, the tinted materials.
	private static void CreateDayNight()
	{
		DayNight dayNight = Create<DayNight>("DayNightManager");
		// The chained assignment gives all four palettes the same one-element array, a single
		// colour entry ending at time 1.
		dayNight.PastColors = dayNight.FutureColors = dayNight.CaveColors = dayNight.TempleColors = new[] { new DayNightColor { EndTime = 1f } };
		dayNight.ParallaxTreeMaterial = new Material((Shader)null);
		dayNight.PastCloudsMaterial = new Material((Shader)null);
		dayNight.CharacterMaterial = new Material((Shader)null);
		dayNight.AmbientLight = Child(dayNight.gameObject, "AmbientLight").AddComponent<UnityEngine.Experimental.Rendering.Universal.Light2D>();
		dayNight.SunMoon = Child(dayNight.gameObject, "SunMoon");
		dayNight.Sun = Child(dayNight.SunMoon, "Sun");
		dayNight.Moon = Child(dayNight.SunMoon, "Moon");
		dayNight.FutureParticles = new GameObject[0];
		dayNight.LevelBackgroundWrapper = Child(dayNight.gameObject, "Background");
	}

	/// The player's look for one age, as the level's template prefab holds it.
	private static GameObject CreateTemplate(string name)
	{
		// A prefab with a renderer, animator, collider, jump and roll parts, plus a Face child
		// with its own Animator.
		GameObject template = UnityHost.CreatePrefab(name, typeof(SpriteRenderer), typeof(Animator), typeof(BoxCollider2D), typeof(BGCharacterJump), typeof(BGCharacterRoll));
		Child(template, "Face").AddComponent<Animator>();
		return template;
	}

	private static BGCharacter CreatePlayerLike(string name)
	{
		BGCharacter character = Create<BGCharacter>(name);
		GameObject go = character.gameObject;
		Child(go, "Face").AddComponent<Animator>();
		Child(go, "RollCooldownEffect").AddComponent<ParticleSystem>();
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Animator>();
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<BGCorgiController>();
		go.AddComponent<BGHealth>();
		go.AddComponent<BGCharacterJump>();
		go.AddComponent<BGCharacterRoll>().RollShield = Child(go, "RollShield");
		go.GetComponent<BGCharacterRoll>().RollShield.AddComponent<BoxCollider2D>();
		return character;
	}

	protected static BGCheckPoint CreateCheckpoint(string name, Vector3 position, string place)
	{
		BGCheckPoint checkpoint = Create<BGCheckPoint>(name);
		checkpoint.transform.position = position;
		checkpoint.LocationName = place;
		checkpoint.Activated = Child(checkpoint.gameObject, "Activated");
		// A checkpoint's unique id is its name plus -guid, for example CP_Bridge-guid, so the
		// start and bridge checkpoints get different ids.
		checkpoint.gameObject.AddComponent<UniqueId>().uniqueId = name + "-guid";
		return checkpoint;
	}

	protected static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}
}

/// <summary>
/// Job 6: going to an island loads the loading screen, the island's wrapper and its areas, then starts the level.
/// </summary>
public class LevelLoadingTests : LevelTestBase
{
	[Fact]
	public void GotoLevelAdditiveLoadsTheIslandAndStartsTheLevel()
	{
		// Set to 3 before the load; the assert below expects 0 afterwards, so going to the wrapper
		// resets the current level id.
		m_Game.CurrentLevelId = 3;
		PlayLevel(() => m_Game.GotoLevelAdditive("Forest_wrapper"));

		// After the load the wrapper is the active scene, the loading screen has been unloaded,
		// and both forest areas are loaded alongside it.
		Assert.Equal("Forest_wrapper", SceneManager.GetActiveScene().name);
		Assert.False(SceneManager.GetSceneByName("LoadingScreen").isLoaded);
		Assert.True(SceneManager.GetSceneByName(Area1).isLoaded && SceneManager.GetSceneByName(Area2).isLoaded);
		Assert.Equal(0, m_Game.CurrentLevelId);
		Assert.Equal(1f, GameObject.Find("AdditiveScenes").transform.Find("Bar").GetComponent<Image>().fillAmount);
		Assert.True(m_Game.IsIngame);
		// Other event types are filtered out; the three level events must arrive once each, in
		// this order.
		Assert.Equal(new[] { CorgiEngineEventTypes.LevelStart, CorgiEngineEventTypes.LevelReady, CorgiEngineEventTypes.LevelLoadedAndPlaying },
			m_Events.FindAll(e => e == CorgiEngineEventTypes.LevelStart || e == CorgiEngineEventTypes.LevelReady || e == CorgiEngineEventTypes.LevelLoadedAndPlaying));
	}

	[Fact]
	public void UnknownIslandGoesToTheStartScreen()
	{
		// Whatever name id 7 gives, going there ends at the start screen with LevelEnd raised.
		m_Game.GotoLevelAdditive(m_Game.GetLevelNameById(7));
		Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == "StartScreen", 120));
		Assert.Contains(CorgiEngineEventTypes.LevelEnd, m_Events);

		// An MMLoadScene in its default mode loads MainMenu within a single step, replacing the
		// start screen.
		Create<MMLoadScene>().SceneName = "MainMenu";
		Object.FindObjectOfType<MMLoadScene>().LoadScene();
		UnityHost.Step();
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		Assert.False(SceneManager.GetSceneByName("StartScreen").isLoaded);
	}

	[Fact]
	public void SceneLoaderInLoadingScreenMode_EndsOnTheRequestedScene()
	{
		MMLoadScene loader = Create<MMLoadScene>();
		loader.SceneName = "MainMenu";
		// In loading-screen mode the load passes through LoadingScreen; the wait ends only once
		// MainMenu is loaded and the loading screen is gone.
		loader.LoadingSceneMode = MMLoadScene.LoadingSceneModes.MMLoadingSceneManager;
		loader.LoadScene();
		Assert.True(UnityHost.RunUntil(() => SceneManager.GetSceneByName("MainMenu").isLoaded && !SceneManager.GetSceneByName("LoadingScreen").isLoaded, 120));
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	/// Distance activation: an object hidden by turning it off comes back with its scripts running.
	[Fact]
	public void DistanceActivatorInactivatingOnHide_ReenablesItsObjectsScriptsOnReentry()
	{
		GameObject near = null;
		DG.rotate windmill = null;
		UnityHost.Build(() =>
		{
			// The trigger collider here and the kinematic Rigidbody2D on the other object let
			// Unity's 2D physics report their overlap.
			ActivateOnDistance activator = Create<ActivateOnDistance>("Activator");
			activator.InactivateOnHide = true;
			activator.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			windmill = Child(activator.gameObject, "Windmill").AddComponent<DG.rotate>();
			// The activator reacts to this tag; the object starts 50 units away.
			near = new GameObject("DistanceActivator") { tag = "PlayerDistanceActivator" };
			near.AddComponent<BoxCollider2D>();
			near.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			near.transform.position = new Vector3(50f, 0f, 0f);
		});
		// In, out, in again: the object starts at the activator, moves 50 units away, which with
		// InactivateOnHide set hides the content by deactivating it, then returns. Three frames
		// run at each position.
		foreach (float x in new[] { 0f, 50f, 0f })
		{
			near.transform.position = new Vector3(x, 0f, 0f);
			UnityHost.RunFrames(3);
		}
		Assert.True(windmill.gameObject.activeSelf && windmill.enabled);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void PersistentManagerReadBeforeItsAwake_OutlivesASceneLoad()
	{
		// In a scene load an earlier object's Awake may read the manager before the manager's own Awake.
		DebugManager debug = null;
		// Within the build the new manager is already the Instance.
		UnityHost.Build(() =>
		{
			debug = Create<DebugManager>();
			Assert.Same(debug, DebugManager.Instance);
		});

		SceneManager.LoadScene("MainMenu");
		UnityHost.Step();

		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		// Unity's overloaded != treats a destroyed object as null, so this checks the manager
		// survived the load; the next line checks it is still the Instance.
		Assert.True(debug != null);
		Assert.Same(debug, DebugManager.Instance);
	}
}
