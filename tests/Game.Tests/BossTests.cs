using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Doozy.Engine.UI;
using JALVIBEX.ConsoleManagers;
using JALVIBEX.ConsoleManagers.Achievements;
using JALVIBEX.ConsoleManagers.User;
using MoreMountains.CorgiEngine;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;
using Pixelplacement;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A level (see PlayerLevelTestBase) with what a boss fight calls besides: achievements, the cutscenes by id, the HUD's
/// letterbox, a main camera, and a body and inventory on the player (so triggers see it and crystals can be given).
/// </summary>
public abstract class BossTestBase : PlayerLevelTestBase
{
	protected readonly List<string> m_Achieved = new List<string>();
	protected readonly List<CutScenesID> m_Played = new List<CutScenesID>();

	public override void Dispose()
	{
		AchievementsManager.OnAchievementCompleted = null;
		base.Dispose();
	}

	/// build adds the arena's objects after the level's.
	protected void CreateArena(Action build)
	{
		UnityHost.IsEditor = true;
		CreateLevel();
		UnityHost.Build(() =>
		{
			CreateRoot();
			Create<ConsoleUserManager>();
			Create<AchievementsManager>();
			Create<CutScenesManager>();
			new GameObject("MainInventory").AddComponent<Inventory>();
			m_Player.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
			m_Player.gameObject.AddComponent<BGCharacterInventory>();
			// the level's checkpoint, put out when a boss room's checkpoint takes over
			Wire((BGCheckPoint)LevelManager.Instance.CurrentCheckPoint).Light = null;
			HUDController hud = HUDController.Instance;
			hud.CinematicImageTop = new GameObject("LetterboxTop").AddComponent<Image>();
			hud.CinematicImageBottom = new GameObject("LetterboxBottom").AddComponent<Image>();
			hud.PlayerHUD = Create<UIView>("PlayerHUD");
			hud.HUDMessages = Create<UIView>("HUDMessages");
			Create<Camera>("MainCamera").tag = "MainCamera";
			build();
		});
		// every cutscene's timeline, registered as its handle does; a played one is noted
		foreach (CutScenesID id in Enum.GetValues(typeof(CutScenesID)))
		{
			PlayableDirector director = Create<PlayableDirector>(id.ToString());
			director.played += d => m_Played.Add(id);
			CutScenesManager.Instance.RegisterCutSceneHandle(id, director);
		}
		AchievementsManager.OnAchievementCompleted = a => m_Achieved.Add(a.m_Title);
		UnityHost.Step();
	}

	/// Sets the named serialized fields, then gives each other empty one of a Unity type its own new object (an object,
	/// a transform, a component) and each empty array no entries, as the scene fills what the test does not look at.
	protected static T Wire<T>(T target, params (string, object)[] fields) where T : Component
	{
		foreach ((string name, object value) in fields)
		{
			SetField(target, name, value);
		}
		for (Type type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.GetValue(target) != null)
				{
					continue;
				}
				Type t = field.FieldType == typeof(Collider2D) ? typeof(BoxCollider2D) : field.FieldType;
				if (t.IsArray)
				{
					field.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				}
				else if (t == typeof(GameObject) || t == typeof(Transform))
				{
					GameObject go = new GameObject(field.Name);
					field.SetValue(target, t == typeof(GameObject) ? (object)go : go.transform);
				}
				else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"))
				{
					field.SetValue(target, new GameObject(field.Name).AddComponent(t));
				}
			}
		}
		return target;
	}

	protected static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	protected static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	/// a brain holding the named states, without actions: the boss's own code moves it between them
	protected static AIBrain Brain(GameObject go, params string[] states)
	{
		AIBrain brain = go.AddComponent<AIBrain>();
		brain.States.AddRange(states.Select(state => new AIState(state)));
		return brain;
	}

	/// a flying boss as its arena holds it (inactive until spawned), its brain and controller in _brain and _controller
	protected static T FlyingBoss<T>(string name, GameObject parent, params string[] states) where T : Component
	{
		GameObject go = parent != null ? Child(name, parent) : new GameObject(name);
		go.SetActive(false);
		go.AddComponent<BGCharacter>();
		go.AddComponent<CharacterFly>().AlwaysFlying = true;
		go.AddComponent<BGHealth>();
		T boss = go.AddComponent<T>();
		SetField(boss, "_brain", Brain(go, states));
		SetField(boss, "_controller", go.AddComponent<BGCorgiController>());
		return boss;
	}

	/// a trigger volume around the player's spot, with the component that handles it
	protected T Trigger<T>(string name) where T : Component
	{
		return Box(name, m_Player.transform.position, true).AddComponent<T>();
	}

	/// an object with a box collider (a trigger or not), on a kinematic body if asked (one of two touching colliders needs one)
	protected static GameObject Box(string name, Vector3 position, bool isTrigger, bool body = false, GameObject parent = null)
	{
		GameObject go = parent != null ? Child(name, parent) : new GameObject(name);
		go.transform.position = position;
		go.AddComponent<BoxCollider2D>().isTrigger = isTrigger;
		if (body)
		{
			go.AddComponent<Rigidbody2D>().isKinematic = true;
		}
		return go;
	}

	/// a boss's health: hits count at once, and death leaves the object in place for the boss's own ending
	protected static BGHealth Health(GameObject go, int health)
	{
		BGHealth bgHealth = go.AddComponent<BGHealth>();
		bgHealth.InitialHealth = bgHealth.MaximumHealth = health;
		bgHealth.InvincibilityDurationDamage = 0f;
		bgHealth.DestroyOnDeath = false;
		bgHealth.EventOnKilled = new UnityEvent[0];
		return bgHealth;
	}

	/// a checkpoint as a boss room holds it, found by name when the fight starts
	protected static void Checkpoint(string name)
	{
		BGCheckPoint checkPoint = Wire(new GameObject(name).AddComponent<BGCheckPoint>());
		checkPoint.Light = null;
		checkPoint.gameObject.AddComponent<UniqueId>().uniqueId = name;
	}
}

/// <summary>
/// Jobs 18–23: each boss fight starts from its trigger or controller, and the boss's defining rule holds.
/// </summary>
public class BossTests : BossTestBase
{
	[Fact]
	public void ForestWorm_TriggerStartsTheFight_HazardHitsCostOneHealth_DefeatUnlocksTheAchievement()
	{
		BossWormFightTrigger trigger = null;
		AIBossWorm worm = null;
		CreateArena(() =>
		{
			Checkpoint("CP_SwampMarshlands4BossWormRepeat");
			GameObject wrapper = new GameObject("BossFutureWrapper");
			wrapper.SetActive(false);
			GameObject body = Child("Worm", wrapper);
			body.AddComponent<BGCharacter>();
			Health(body, 2);
			body.AddComponent<CharacterFly>();
			Brain(body, "Patrol", "Hit", "CutSceneWait");
			// a blob touching the room's hazard: its collision component records what it touches
			GameObject blob = Box("Blob", new Vector3(20f, 0f, 0f), true, false, wrapper);
			Child("Infected", blob);
			blob.AddComponent<BGCollision>().TargetLayerMask = 1;
			Box("Spikes", blob.transform.position, false, true).tag = "Hazard";
			trigger = Trigger<BossWormFightTrigger>("BossRoom");
			worm = Wire(body.AddComponent<AIBossWorm>(), ("PathSplines", new[] { new GameObject("Path").AddComponent<Spline>() }),
				("Blobs", new[] { blob }), ("BossWormFightTrigger", trigger));
			Wire(trigger, ("_collider", trigger.GetComponent<Collider2D>()), ("_bossFutureWrapper", wrapper));
		});

		float entered = Time.time;
		Assert.True(UnityHost.RunUntil(() => worm.isActiveAndEnabled, 300));
		Assert.InRange(Time.time - entered, 2.5f, 2.6f);
		UnityHost.Step();

		// one health per hit, not per contact
		BGHealth health = worm.GetComponent<BGHealth>();
		worm.SetHit(0);
		worm.SetHit(0);
		Assert.Equal(1, health.CurrentHealth);
		Assert.Equal("Hit", worm.GetComponent<AIBrain>().CurrentState.StateName);
		Assert.Empty(m_Achieved);

		// the worm flies again: the next hazard hit is its last
		worm.SetFly();
		worm.SetHit(0);
		Assert.Equal(0, health.CurrentHealth);
		Assert.Equal("CutSceneWait", worm.GetComponent<AIBrain>().CurrentState.StateName);
		Assert.Equal(new[] { "DOWN_THE_WORMHOLE" }, m_Achieved);
		Assert.Equal(new[] { CutScenesID.BossWormLastHit }, m_Played);
		Assert.False(trigger.gameObject.activeSelf);
		Assert.Empty(UnityHost.Exceptions);
	}

	/// a path with one follower carrying target
	private static Spline Path(string name, Transform target, int anchors = 0)
	{
		Spline spline = new GameObject(name).AddComponent<Spline>();
		spline.followers = new[] { new SplineFollower { target = target } };
		for (int i = 0; i < anchors; i++)
		{
			Child("Anchor" + i, spline.gameObject);
		}
		return spline;
	}

	/// a hiding platform with the parts it reads
	private static GameObject Platform(string name)
	{
		PlatformChildrenHiding platform = Wire(new GameObject(name).AddComponent<PlatformChildrenHiding>(), ("ColliderOffset", new float[8]), ("OneWayColliderSize", new float[8]));
		platform.gameObject.AddComponent<BoxCollider2D>();
		platform.PlatformGfx.AddComponent<Animator>();
		platform.PlatformGfx.AddComponent<SpriteRenderer>();
		platform.OneWayCollider.AddComponent<BoxCollider2D>();
		platform.Light = null;
		return platform.gameObject;
	}

	/// <summary>The Waterfall Guardian's arena as the scene holds it: the sleeping boss with 2 health, its two hand
	/// players and their one preset, the eye beam, the hiding platforms and the cutscene that wakes it.</summary>
	BossWaterfall WaterfallGuardianArena(out BossWaterfallsCutSceneHelper cutscene)
	{
		BossWaterfallsCutSceneHelper helper = null;
		BossWaterfall boss = null;
		CreateArena(() =>
		{
			Checkpoint("CP_WaterfallsBossFight");
			GameObject go = new GameObject("SleepingBoss");
			go.SetActive(false);
			BGHealth health = Health(go, 2);
			AIActionBossWaterfallHandPlaySequence left = go.AddComponent<AIActionBossWaterfallHandPlaySequence>();
			AIActionBossWaterfallHandPlaySequence right = go.AddComponent<AIActionBossWaterfallHandPlaySequence>();
			right.IsHandLeft = false;
			AIBrain brain = Brain(go, "Sequence", "OnDamage", "WaitAfterDamage2", "Wait");
			brain.States[0].Actions.AddRange(new AIAction[] { left, right });
			brain.BrainActive = false;
			boss = go.AddComponent<BossWaterfall>();
			boss.LeftHand = new GameObject("LeftHand");
			boss.EyeBeam = new GameObject("EyeBeam");
			Wire(boss.EyeBeam.AddComponent<LaserEyeBeam>()).LightningObject.AddComponent<DigitalRuby.ThunderAndLightning.LightningLightsabreScript>();
			// one preset (one move of a hand), played in two sequences: the second one faster
			BossWaterfall.PresetMovementsList moves = new BossWaterfall.PresetMovementsList();
			moves.array.Add(new BossWaterfall.PresetMovement { SplinePath = Path("Move", boss.LeftHand.transform), EventOnEndReached = new UnityEvent() });
			BossWaterfall.HandSequenceList hand = new BossWaterfall.HandSequenceList();
			hand.array.Add(new BossWaterfall.HandSequence { PresetName = "Clap" });
			Wire(boss, ("LeftHandSequencePlayer", left), ("RightHandSequencePlayer", right), ("EyeBeamSpline", Path("EyeBeamSpline", boss.EyeBeam.transform)),
				("SplineBackSequenceLeft", Path("BackLeft", new GameObject().transform, 2).gameObject),
				("SplineBackSequenceRight", Path("BackRight", new GameObject().transform, 2).gameObject),
				("HidingPlatformLeft", Platform("Left")), ("HidingPlatformLeftBottom", Platform("LeftBottom")),
				("HidingPlatformRight", Platform("Right")), ("HidingPlatformRightBottom", Platform("RightBottom")),
				("HandsMovementPresets", new List<BossWaterfall.HandMovementPreset> { new BossWaterfall.HandMovementPreset { PresetName = "Clap", Movements = moves, EventOnPresetEndReached = new UnityEvent() } }),
				("HandsSequenceLevel1", new[] { 1f, 2f }.Select(speed => new BossWaterfall.HandsSequence { LeftHandSequence = hand, RightHandSequence = hand, SpeedMultiplier = speed }).ToList()));
			// what the scene wires to the boss's health: a hit runs OnDamage, its death the defeat cutscene
			health.EventOnDamage = new UnityEvent();
			health.EventOnDamage.StandInAddPersistentListener(boss, boss.OnDamage);
			health.EventOnKilled = new[] { new UnityEvent() };
			health.EventOnKilled[0].StandInAddPersistentListener(boss, boss.BossDefeatedCutScene);
			helper = Wire(new GameObject("CorruptorCutscene").AddComponent<BossWaterfallsCutSceneHelper>(), ("SleepingBoss", go), ("SleepingBossAI", boss));
			SetField(boss, "BossCutScene", helper);
		});
		cutscene = helper;
		return boss;
	}

	[Fact]
	public void WaterfallGuardian_StartsAfterTheCutscene_EachDamageAdvancesTheHands_DefeatUnlocksTheAchievement()
	{
		BossWaterfall boss = WaterfallGuardianArena(out BossWaterfallsCutSceneHelper cutscene);
		AIActionBossWaterfallHandPlaySequence[] hands = boss.GetComponents<AIActionBossWaterfallHandPlaySequence>();

		// the intro's last signal swaps in the gameplay boss; its fight starts 3 s later
		cutscene.ActivateGameplayBoss();
		AIBrain brain = boss.GetComponent<AIBrain>();
		UnityHost.RunFrames(5);
		Assert.False(brain.BrainActive);
		Assert.True(UnityHost.RunUntil(() => brain.BrainActive, 300));

		// a hit: the hands stop and the beam fires; once the hands are back, both play the next sequence
		BGHealth health = boss.GetComponent<BGHealth>();
		health.Damage(1, m_Player.gameObject);
		Assert.Equal("OnDamage", brain.CurrentState.StateName);
		Assert.True(boss.EyeBeam.GetComponent<LaserEyeBeam>().IsActive);
		boss.AfterDamage();
		Assert.Equal(new[] { 1, 1 }, new[] { hands[0]._sequenceIndex, hands[1]._sequenceIndex });
		Assert.Empty(m_Achieved);

		health.Damage(1, m_Player.gameObject);
		Assert.Equal(new[] { "NOT_EVEN_STONE_WILL_PROTECT_YOU" }, m_Achieved);
		Assert.Equal(new[] { CutScenesID.CorruptorOutro }, m_Played);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void WaterfallGuardian_PlayerDiesWhileTheSpikesAreUp_TheRetryStartsWithThemDown()
	{
		BossWaterfall boss = WaterfallGuardianArena(out BossWaterfallsCutSceneHelper cutscene);
		cutscene.ActivateGameplayBoss();
		Assert.True(UnityHost.RunUntil(() => boss.GetComponent<AIBrain>().BrainActive, 300));

		// a hit raises both spikes; the player dies before the hands come back
		boss.GetComponent<BGHealth>().Damage(1, m_Player.gameObject);
		UnityHost.RunFrames(30);
		Assert.Equal(0.32f, boss.SpikesLeft.transform.localPosition.y, 3);
		LevelManager.Instance.KillPlayer(m_Player);
		UnityHost.RunFrames(30);

		Assert.Equal(0f, boss.SpikesLeft.transform.localPosition.y, 3);
		Assert.Equal(0f, boss.SpikesRight.transform.localPosition.y, 3);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void DesertDragon_ArenaTriggerSpawnsIt_ABombOnTheWeakSpotStuns_KilledShadowsAdvanceTheStage()
	{
		DesertDragonArenaController arena = null;
		AIDesertDragonArena dragon = null;
		Collider2D weakSpot = null;
		CreateArena(() =>
		{
			dragon = FlyingBoss<AIDesertDragonArena>("DesertDragon", null, "Idle", "Stunned", "RecoverFromStun");
			GameObject go = dragon.gameObject;
			go.AddComponent<Animator>();
			ShadowStormController storm = Wire(new GameObject("Storm").AddComponent<ShadowStormController>(), ("_AIbrain", new GameObject("StormBrain").AddComponent<AIBrain>()));
			GameObject shadow = UnityHost.CreatePrefab("InsideShadow", typeof(DesertDragonInsideShadow));
			Child("Trap", shadow).AddComponent<BoxCollider2D>();
			// the weak spot is one of the colliders the fight turns on
			GameObject spot = Box("WeakSpot", new Vector3(10f, 5f, 0f), true, false, go);
			weakSpot = spot.GetComponent<Collider2D>();
			Wire(spot.AddComponent<DesertDragonWeakSpot>(), ("_AIDesertDragonArena", dragon));
			Wire(dragon, ("_health", go.GetComponent<BGHealth>()), ("_NumberOfStages", 2), ("shadowsPerStage", new[] { 1, 1 }), ("_colliders", new[] { weakSpot }),
				("_AIActionSelectAttack", Wire(go.AddComponent<AIActionDesertDragonSelectAttack>(), ("_AIDesertDragonArena", dragon))),
				("_AIActionRecoverFromStun", Wire(go.AddComponent<AIActionRecoverFromStun>(), ("_AIDesertDragonArena", dragon))),
				("_shadowStormController", storm), ("_insideShadowPrefab", shadow));
			arena = Wire(new GameObject("DesertDragonArena").AddComponent<DesertDragonArenaController>(), ("_DesertDragonArenaWrapper", dragon),
				("_DesertDragonStartArenaTrigger", Trigger<DesertDragonStartArenaTrigger>("StartArena")));
		});
		Assert.True(UnityHost.RunUntil(() => dragon.gameObject.activeSelf, 5));
		Assert.False(dragon.IsEnabled || weakSpot.enabled);

		// the intro cutscene ends: the fight starts and the weak spot opens
		arena.EndCutScene();
		UnityHost.RunFrames(10);
		Assert.True(dragon.IsEnabled && weakSpot.enabled);

		// a thrown bomb reaches the weak spot
		ProjectileBomb bomb = null;
		UnityHost.Build(() => bomb = Wire(Box("Bomb", weakSpot.transform.position, false, true).AddComponent<ProjectileBomb>()));
		bomb.EnableCollision();
		UnityHost.RunFrames(2);
		Assert.Equal(ProjectileBomb.BombStates.Exploded, bomb.BombState.CurrentState);
		Assert.Equal("Stunned", dragon.GetComponent<AIBrain>().CurrentState.StateName);

		// the shadow it spat out is banished: next stage; the last stage's shadow ends the fight
		DesertDragonInsideShadow spat = UnityEngine.Object.FindObjectOfType<DesertDragonInsideShadow>();
		spat.NotifyShadowKilled();
		Assert.Equal(1, dragon.CurrentStage);
		Assert.Equal("RecoverFromStun", dragon.GetComponent<AIBrain>().CurrentState.StateName);
		Assert.Empty(m_Achieved);
		spat.NotifyShadowKilled();
		Assert.Equal(new[] { "GUARDIAN_RESTORED" }, m_Achieved);
		Assert.Equal(new[] { CutScenesID.DesertDragonArenaEnd }, m_Played);
		Assert.Empty(UnityHost.Exceptions);
	}

	/// the Tormentor's arena: the boss (two stages, a stage per hit once unshielded), its controller with the entry trigger
	/// around the player, and a lantern whose light reaches the spot where the boss spawns; the fight starts at once
	private AITormentorBoss CreateTormentorArena(out TormentorDamageController damageController, out TormentorArenaLantern arenaLantern)
	{
		AITormentorBoss boss = null;
		TormentorDamageController damage = null;
		TormentorArenaLantern lantern = null;
		CreateArena(() =>
		{
			GameObject wrapper = new GameObject("TormentorWrapper");
			boss = FlyingBoss<AITormentorBoss>("Tormentor", wrapper, "SelectAttack", "RecoverForNextWave", "Dead");
			GameObject go = boss.gameObject;
			damage = Wire(go.AddComponent<TormentorDamageController>(), ("_tormentorWrapper", boss), ("_hitsToDamage", 1));
			// the shield hovers on the boss, with a body so light areas see it
			GameObject shieldObject = Box("EnergyShield", go.transform.position, false, true, go);
			GameObject crystal = Child("Crystal", go);
			TormentorEnergyShield shield = Wire(shieldObject.AddComponent<TormentorEnergyShield>(), ("_damageController", damage),
				("_tormentorCrystal", Wire(crystal.AddComponent<TormentorCrystal>(), ("_lightColorAnimation", crystal.AddComponent<LightColorAnimation>()))));
			Wire(boss, ("_damageController", damage), ("_selectAttack", Wire(go.AddComponent<AIActionTormentorSelectAttack>(), ("_tormentorWrapper", boss))),
				("_tormentorWrapper", wrapper), ("_energyShield", shield), ("_health", go.GetComponent<BGHealth>()), ("_NumberOfStages", 2));

			TormentorArenaController arena = Wire(new GameObject("TormentorArena").AddComponent<TormentorArenaController>(), ("_AITormentorWrapper", boss));
			Get<Transform>(arena, "SpawnPoint").position = new Vector3(30f, 5f, 0f);
			SetField(arena, "_tormentorArenaTrigger", Wire(Trigger<TormentorArenaTrigger>("ArenaTrigger"), ("_tormentorArenaController", arena)));
			SetField(arena, "_darknessTrigger", Wire(new GameObject("DarknessTrigger").AddComponent<TormentorArenaDarknessTrigger>(), ("_arenaController", arena)));
			// a lantern whose light reaches the spot where the boss spawns
			GameObject light = Box("LightArea", new Vector3(30f, 5f, 0f), true);
			light.AddComponent<TormentorArenaLightArea>();
			light.SetActive(false);
			EnergyLightLantern energy = Wire(new GameObject("EnergyLantern").AddComponent<EnergyLightLantern>());
			Child("Light", energy.LightBall).AddComponent<Light2D>().gameObject.AddComponent<LightColorAnimation>();
			lantern = Wire(new GameObject("Lantern").AddComponent<TormentorArenaLantern>(), ("_lightArea", light), ("_energyLantern", energy));
			SetField(arena, "_lanterns", new[] { lantern });
		});
		Assert.True(UnityHost.RunUntil(() => boss.IsEnabled, 20));
		damageController = damage;
		arenaLantern = lantern;
		return boss;
	}

	[Fact]
	public void Tormentor_ShieldDropsOnlyInLanternLight_HitsThenAdvanceTheStage_UntilDefeat()
	{
		AITormentorBoss boss = CreateTormentorArena(out TormentorDamageController damage, out TormentorArenaLantern lantern);

		// shielded: a hit does nothing
		damage.GetHit();
		Assert.Equal(0, boss.CurrentStage);

		// in the lantern's light the shield fades away; a hit now takes the boss to its next stage
		lantern.LanternOn();
		UnityHost.RunFrames(60);
		damage.GetHit();
		Assert.Equal(1, boss.CurrentStage);

		// the boss flies out of the light: the shield is back before the hit cooldown ends, so the next hit does nothing
		boss.transform.position = new Vector3(40f, 5f, 0f);
		UnityHost.RunFrames(150);
		damage.GetHit();
		Assert.Equal(1, boss.CurrentStage);
		Assert.Empty(m_Achieved);

		// back in the light, the last stage's hit wins the fight
		boss.transform.position = new Vector3(30f, 5f, 0f);
		UnityHost.RunFrames(60);
		damage.GetHit();
		Assert.Equal("Dead", boss.Brain.CurrentState.StateName);
		Assert.Equal(new[] { "LIKE_A_FLY_BEATING_A_SPIDER" }, m_Achieved);
		Assert.Equal(new[] { CutScenesID.TormentorOutro }, m_Played);
		Assert.Empty(UnityHost.Exceptions);
	}

	/// <summary>The player dies in the fight: the arena restarts, and walking into its trigger again starts the fight again.</summary>
	[Fact]
	public void Tormentor_AfterThePlayersDeath_TheTriggerStartsTheFightAgain()
	{
		AITormentorBoss boss = CreateTormentorArena(out _, out _);
		Vector3 trigger = m_Player.transform.position;

		// the player dies in the fight and comes back at the checkpoint, away from the trigger (the level's own
		// handling of the respawn is not under test)
		LevelManager.Instance.KillPlayer(m_Player);
		Assert.True(UnityHost.RunUntil(() => !boss.gameObject.activeSelf, 300));
		Assert.False(boss.IsEnabled);
		LevelManager.Instance.CurrentCheckPoint.SpawnPlayer(m_Player);

		m_Player.transform.position = trigger;
		Assert.True(UnityHost.RunUntil(() => boss.IsEnabled, 20));
		Assert.Empty(UnityHost.Exceptions);
	}

	/// <summary>A restart after the shield went down brings it back: it fades in, guards again and the boss shrugs off hits.</summary>
	[Fact]
	public void Tormentor_ShieldRestart_AfterTheShieldWentDown_FadesItBackIn()
	{
		AITormentorBoss boss = CreateTormentorArena(out TormentorDamageController damage, out _);
		TormentorEnergyShield shield = Get<TormentorEnergyShield>(boss, "_energyShield");
		shield.Disable();

		shield.Restart();
		UnityHost.RunFrames(60);
		Assert.True(Get<GameObject>(shield, "_defensiveShieldCollider").activeSelf);
		Assert.True(Get<GameObject>(shield, "_bombDeflector").activeSelf);
		damage.GetHit();
		Assert.Equal(0, boss.CurrentStage);
		Assert.Empty(UnityHost.Exceptions);
	}

	/// <summary>Before an attack the Tormentor turns toward the player, on whichever side the player stands.</summary>
	[Fact]
	public void Tormentor_FacePlayer_TurnsTowardThePlayerOnEitherSide()
	{
		AITormentorBoss boss = CreateTormentorArena(out _, out _);
		BGCharacter character = boss.GetComponent<BGCharacter>();
		boss.Brain.Target = m_Player.transform;
		float x = m_Player.transform.position.x;

		// the player to the left of a boss facing right: it turns left, and a second call keeps it so
		boss.transform.position = new Vector3(x + 10f, 5f, 0f);
		Assert.True(character.IsFacingRight);
		boss.FacePlayer();
		Assert.False(character.IsFacingRight);
		boss.FacePlayer();
		Assert.False(character.IsFacingRight);

		// the player now to its right
		boss.transform.position = new Vector3(x - 10f, 5f, 0f);
		boss.FacePlayer();
		Assert.True(character.IsFacingRight);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void IceRaven_TriggerPlaysTheIntro_EachStompAdvancesTheStageAndItsCameraBounds_TheLastEndsTheFight()
	{
		IceRavenBossArenaController arena = null;
		AIIceRavenBoss raven = null;
		IceRavenCameraBoundariesController bounds = null;
		IceRavenBossStageGround ground = null;
		CreateArena(() =>
		{
			raven = FlyingBoss<AIIceRavenBoss>("IceRaven", null, "Idle", "Stomped");
			GameObject go = raven.gameObject;
			bounds = Wire(new GameObject("CameraBounds").AddComponent<IceRavenCameraBoundariesController>());
			ground = Wire(new GameObject("Ground1").AddComponent<IceRavenBossStageGround>());
			Wire(raven, ("_health", go.GetComponent<BGHealth>()), ("_followObject", go.AddComponent<FollowObject>()), ("_cameraBoundariesController", bounds),
				("_fallCollisions", Wire(go.AddComponent<IceRavenBossArenaFallCollisions>())),
				("_aiActionSelectAttackTop", Wire(go.AddComponent<AIActionIceRavenBossSelectAttackTop>(), ("_iceRavenWrapper", raven))),
				("_stagesGroundController", Wire(new GameObject("StageGrounds").AddComponent<IceRavenStagesBeakingGroundController>(), ("_stagesGrounds", new[] { ground }))),
				("_NumberOfStages", 2));
			arena = Wire(new GameObject("RavenArena").AddComponent<IceRavenBossArenaController>(), ("_AIIceRavenBossWrapper", raven),
				("_RavenArenaTrigger", Trigger<IceRavenBossArenaTrigger>("ArenaTrigger")));
		});
		Assert.True(UnityHost.RunUntil(() => m_Played.Count > 0, 5));
		Assert.Equal(new[] { CutScenesID.RavenKingArenaIntro }, m_Played);

		// the intro ends by spawning the boss
		arena.SpawnInStage();
		UnityHost.RunFrames(10);
		Assert.True(raven.IsEnabled);

		// stomped: the next stage, the floor it falls to armed to break, the camera held to the new stage's bounds
		Get<BoxCollider2D>(ground, "_triggerCollider").enabled = false;
		raven.Stomped();
		Assert.Equal(1, raven.CurrentStage);
		Assert.Equal("Stomped", raven.Brain.CurrentState.StateName);
		Assert.True(Get<BoxCollider2D>(ground, "_triggerCollider").enabled);
		Assert.Equal(new[] { false, true, false, false }, new[] { 1, 2, 3, 4 }.Select(i => Get<GameObject>(bounds, "_stage" + i + "CameraBoundaries").activeSelf));
		Assert.Empty(m_Achieved);

		// the last stage's stomp ends the fight
		raven.Stomped();
		Assert.Equal(new[] { "BROKEN_WINGS" }, m_Achieved);
		Assert.Equal(new[] { CutScenesID.RavenKingArenaIntro, CutScenesID.RavenKingArenaOutro }, m_Played);
		Assert.Empty(UnityHost.Exceptions);
	}

	/// <summary>What the Grandmaster's arena holds beside him: his camera shake, ultimate attack and platforms
	/// controllers (and the given parts), the arena controller and the trigger that starts the fight.</summary>
	GrandmasterArenaController GrandmasterArena(AIGrandmasterBoss boss, params (string, object)[] parts)
	{
		GameObject go = boss.gameObject;
		Wire(boss, parts.Concat(new (string, object)[] { ("_shakeCamera", go.AddComponent<ShakeCamera>()),
			("_ultimateAttackController", Wire(go.AddComponent<GrandmasterUltimateAttackController>())),
			("_platformsController", Wire(go.AddComponent<GrandMasterArenaPlatformsController>())) }).ToArray());
		GrandmasterArenaController arena = Wire(new GameObject("GrandmasterArena").AddComponent<GrandmasterArenaController>(), ("_AIGrandmasterWrapper", boss));
		GrandmasterArenaTrigger trigger = Trigger<GrandmasterArenaTrigger>("ArenaTrigger");
		Wire(trigger, ("_collider", trigger.GetComponent<Collider2D>()), ("_grandmasterArenaController", arena));
		SetField(arena, "_grandmasterArenaTrigger", trigger);
		return arena;
	}

	/// <summary>The Grandmaster's conduit nodes, each with its channeling effect, and the controller that holds them.</summary>
	NodesController ConduitNodes(AIGrandmasterBoss boss, ConduitNode[] nodes)
	{
		for (int i = 0; i < nodes.Length; i++)
		{
			GameObject node = new GameObject("ConduitNode" + i);
			NodeChannelingFXController flow = Child("Channeling", node).AddComponent<NodeChannelingFXController>();
			nodes[i] = Wire(node.AddComponent<ConduitNode>(), ("_movementAmplitude", node.AddComponent<MovementAmplitude>()), ("_grandMasterWrapper", boss),
				("_channelingEffect", Wire(flow, ("_path", flow.gameObject.AddComponent<DG.Tweening.DOTweenPath>()))));
		}
		return Wire(new GameObject("Nodes").AddComponent<NodesController>(), ("_nodes", nodes), ("_grandMasterWrapper", boss));
	}

	[Fact]
	public void Grandmaster_TriggerSpawnsHim_HeTurnsVulnerableOnlyOnceEveryCorruptedNodeIsCleansed()
	{
		AIGrandmasterBoss boss = null;
		ConduitNode[] nodes = new ConduitNode[2];
		CreateArena(() =>
		{
			boss = FlyingBoss<AIGrandmasterBoss>("Grandmaster", null, "SelectAttack", "Vulnerable");
			GrandmasterArena(boss, ("_nodesController", ConduitNodes(boss, nodes)));
		});
		float entered = Time.time;
		Assert.True(UnityHost.RunUntil(() => boss.IsEnabled, 300));
		Assert.InRange(Time.time - entered, 3f, 3.3f);

		// an attack corrupts the nodes: cleansing one of them is not enough
		boss.CorruptNodes();
		nodes[0].DamageCorruptedNode();
		UnityHost.RunFrames(5);
		Assert.False(boss.IsVulnerable);
		Assert.Equal("SelectAttack", boss.Brain.CurrentState.StateName);

		nodes[1].DamageCorruptedNode();
		UnityHost.Step();
		Assert.True(boss.IsVulnerable);
		Assert.Equal("Vulnerable", boss.Brain.CurrentState.StateName);
		Assert.Empty(UnityHost.Exceptions);
	}

	/// <summary>The nodes are cleansed while the Grandmaster drops in a mega stomp: the drop stops, and he stays vulnerable.</summary>
	[Fact]
	public void Grandmaster_CleansedDuringAMegaStomp_TheDropStopsAndHeStaysVulnerable()
	{
		AIGrandmasterBoss boss = null;
		ConduitNode[] nodes = new ConduitNode[2];
		CreateArena(() =>
		{
			boss = FlyingBoss<AIGrandmasterBoss>("Grandmaster", null, "SelectAttack", "MegaStompAttack", "Vulnerable");
			GameObject go = boss.gameObject;
			GrandmasterArena(boss, ("_nodesController", ConduitNodes(boss, nodes)), ("dissolveEffect", Wire(go.AddComponent<DissolveEffect>())));
			Get<SpriteRenderer>(Get<DissolveEffect>(boss, "dissolveEffect"), "_spriteRenderer").sharedMaterial = new Material((Shader)null);
			// the stomp starts 10 above the floor and drops to it in 1 s
			AIActionMegaStompAttack stomp = Wire(go.AddComponent<AIActionMegaStompAttack>(), ("_grandmasterWrapper", boss), ("_animator", go.AddComponent<Animator>()));
			Get<Transform>(stomp, "_megaStompStartPosition").position = new Vector3(0f, 10f, 0f);
			boss.Brain.States[1].Actions.Add(stomp);
		});
		Assert.True(UnityHost.RunUntil(() => boss.IsEnabled, 300));
		boss.Brain.Target = m_Player.transform;

		// the attack selector picks the mega stomp; mid-drop the nodes are corrupted and cleansed
		boss.Brain.TransitionToState("MegaStompAttack");
		Assert.True(UnityHost.RunUntil(() => boss.transform.position.y == 10f, 300));
		Assert.True(UnityHost.RunUntil(() => boss.transform.position.y < 9f, 300));
		boss.CorruptNodes();
		nodes[0].DamageCorruptedNode();
		nodes[1].DamageCorruptedNode();
		UnityHost.Step();
		Assert.Equal("Vulnerable", boss.Brain.CurrentState.StateName);
		float y = boss.transform.position.y;

		UnityHost.RunFrames(200);
		Assert.Equal(y, boss.transform.position.y);
		Assert.Equal("Vulnerable", boss.Brain.CurrentState.StateName);
		Assert.Empty(UnityHost.Exceptions);
	}

	/// <summary>The Grandmaster plays his stage's attack list in order, goes to summon, then plays the list again from its first attack.</summary>
	[Fact]
	public void Grandmaster_AfterTheSummoningTransition_TheAttackListStartsAgainFromItsFirstAttack()
	{
		AIGrandmasterBoss boss = null;
		CreateArena(() =>
		{
			boss = FlyingBoss<AIGrandmasterBoss>("Grandmaster", null, "SelectAttack", "DashAttack", "MegaStompAttack", "TransitionToSummoning");
			GameObject go = boss.gameObject;
			// a stage with two attacks: dash, then mega stomp
			GrandmasterStageAttacksSequence stage = new GrandmasterStageAttacksSequence { AttacksSequence = new[] { GrandmasterAttacks.Dash, GrandmasterAttacks.MegaStomp } };
			AIActionGrandmasterSelectAttack select = Wire(go.AddComponent<AIActionGrandmasterSelectAttack>(), ("_AIGrandmasterWrapper", boss),
				("_dashAttack", Wire(go.AddComponent<AIActionDashAttack>(), ("_grandmasterWrapper", boss))),
				("_megaStompAttack", Wire(go.AddComponent<AIActionMegaStompAttack>(), ("_grandmasterWrapper", boss))),
				("AttacksSequenceInStage", new List<GrandmasterStageAttacksSequence> { stage }));
			boss.Brain.States[0].Actions.Add(select);
			GrandmasterArena(boss);
		});
		Assert.True(UnityHost.RunUntil(() => boss.IsEnabled && boss.Brain.CurrentState.StateName == "DashAttack", 300));

		// each attack ends by handing the brain back to SelectAttack
		foreach (string next in new[] { "MegaStompAttack", "TransitionToSummoning", "DashAttack", "MegaStompAttack" })
		{
			boss.Brain.TransitionToState("SelectAttack");
			UnityHost.Step();
			Assert.Equal(next, boss.Brain.CurrentState.StateName);
		}
	}

	/// <summary>The player dies while the Grandmaster's arena switches its layout (characters frozen, input in cutscene
	/// mode): the arena's restart gives the player its controls back.</summary>
	[Fact]
	public void Grandmaster_RestartDuringALayoutSwitch_GivesThePlayerBackItsControls()
	{
		CreateLevel();
		GrandmasterLocationGlitchController glitch = null;
		UnityHost.Build(() => glitch = Wire(new GameObject("LocationGlitch").AddComponent<GrandmasterLocationGlitchController>(),
			("_timeTravelFX", Wire(new GameObject("TimeTravelFX").AddComponent<CorruptedTimeTravelFXController>()))));
		UnityHost.Step();

		glitch.GlitchToLocation(GrandmasterLocationGlitchController.LocationGlitchIsland.Forest);
		Assert.True(UnityHost.RunUntil(() => BGInputManager.Instance.IsCutsceneMode, 60));
		glitch.Restart();
		UnityHost.RunFrames(120);
		Assert.False(BGInputManager.Instance.IsCutsceneMode);
		Assert.Equal(CharacterStates.CharacterConditions.Normal, m_Player.ConditionState.CurrentState);
		Assert.Empty(UnityHost.Exceptions);
	}

	/// <summary>The Grandmaster's static laser: turned off while it still widens, it stays hidden and harmless; turned on
	/// again while it narrows, it comes back visible when it starts to hurt.</summary>
	[Fact]
	public void StaticLaser_TurnedOffWhileWidening_StaysHarmless_TurnedOnWhileNarrowing_HurtsOnlyWhenSeen()
	{
		StaticLaserController laser = null;
		UnityHost.Build(() =>
		{
			laser = Wire(new GameObject("StaticLaser").AddComponent<StaticLaserController>());
			Get<LineRenderer>(laser, "_line").sharedMaterial = new Material((Shader)null);
		});
		GameObject beam = Get<GameObject>(laser, "_beam");
		GameObject damage = Get<GameObject>(laser, "_damageCollider");

		// the fade-in takes 0.25 s: off after 0.1 s
		laser.TurnOn();
		UnityHost.RunFrames(6);
		laser.TurnOff();
		UnityHost.RunFrames(60);
		Assert.False(beam.activeSelf);
		Assert.False(damage.activeSelf);

		// fully on, then fading out (0.25 s) when a 0.5 s telegraph starts
		laser.TurnOn();
		Assert.True(UnityHost.RunUntil(() => damage.activeSelf, 60));
		laser.TurnOff(false);
		UnityHost.RunFrames(2);
		laser.TurnOn(0.5f);
		Assert.True(UnityHost.RunUntil(() => damage.activeSelf, 90));
		Assert.True(beam.activeSelf);
		Assert.Empty(UnityHost.Exceptions);
	}

	/// <summary>The Grandmaster is beaten, then the player dies: the arena stays as it was left, its trigger is not armed
	/// to start the fight again.</summary>
	[Fact]
	public void Grandmaster_AfterHeIsBeaten_ThePlayersDeathDoesNotArmTheFightAgain()
	{
		AIGrandmasterBoss boss = null;
		GrandmasterArenaController arena = null;
		GrandmasterArenaTrigger trigger = null;
		CreateArena(() =>
		{
			boss = FlyingBoss<AIGrandmasterBoss>("Grandmaster", null, "SelectAttack");
			arena = GrandmasterArena(boss, ("_nodesController", Wire(new GameObject("Nodes").AddComponent<NodesController>(), ("_grandMasterWrapper", boss))),
				("_locationGlitchController", Wire(new GameObject("LocationGlitch").AddComponent<GrandmasterLocationGlitchController>(),
					("_timeTravelFX", Wire(new GameObject("TimeTravelFX").AddComponent<CorruptedTimeTravelFXController>())))),
				("_shieldFX", Wire(boss.gameObject.AddComponent<GrandMasterShieldFX>())));
			trigger = Get<GrandmasterArenaTrigger>(arena, "_grandmasterArenaTrigger");
		});
		Assert.True(UnityHost.RunUntil(() => boss.IsEnabled, 300));

		arena.EndBossFight();
		LevelManager.Instance.KillPlayer(m_Player);
		UnityHost.RunFrames(150);
		Assert.False(trigger.GetComponent<Collider2D>().enabled);
		Assert.Empty(UnityHost.Exceptions);
	}
}
