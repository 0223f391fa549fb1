using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using Fungus;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A level made as its scene would hold it, for the tests that play in one.
/// </summary>
public abstract class PlayerLevelTestBase : GameTestBase
{
	protected InputManager m_Input;
	protected BGCharacter m_Player;
	protected BGCorgiController m_Controller;
	protected BGHealth m_Health;
	protected GameObject m_DashIcon;
	protected Animator[] m_LifeIcons;

	/// What a level holds around the player: the persistent systems with the HUD parts used here, the level
	/// managers, the input manager that Rewired feeds, a floor, and the player with its controller, health and abilities.
	protected void CreateLevel()
	{
		UnityHost.Build(() =>
		{
			GameObject systems = new GameObject("Systems");
			systems.AddComponent<GameEvents>();
			systems.AddComponent<GameManager>();
			systems.AddComponent<BGInputManager>();
			systems.AddComponent<SoundManager>();
			systems.AddComponent<SystemsInitializer>();
			new GameObject("Flowchart").AddComponent<Flowchart>();
			HUDController hud = systems.AddComponent<HUDController>();
			GameObject lives = new GameObject("Lives");
			m_LifeIcons = new Animator[3];
			for (int i = 0; i < m_LifeIcons.Length; i++)
			{
				GameObject icon = new GameObject("Life" + i);
				icon.transform.SetParent(lives.transform);
				icon.AddComponent<Image>();
				m_LifeIcons[i] = icon.AddComponent<Animator>();
			}
			SetField(hud, "_livesInfoContainer", lives);
			m_DashIcon = new GameObject("DashCoolDown");
			SetField(hud, "_dashCoolDown", m_DashIcon);
			foreach (string part in new[] { "_crystalsAndShardsContainer", "_crystalsInfoContainer", "_shardsInfoContainer", "_bombCoolDown", "_timeFreezeHUD" })
			{
				SetField(hud, part, new GameObject(part));
			}
			hud.FadeOverlayImage = new GameObject("Fade").AddComponent<Image>();
			hud.FadeOverlayImage.gameObject.AddComponent<CanvasGroup>();
			GameObject camera = new GameObject("LevelMainCamera");
			camera.AddComponent<ProCamera2D>();
			camera.AddComponent<ProCamera2DNumericBoundaries>();
			// the day/night cycle is not under test: its component stays off (the level still finds it)
			new GameObject("DayNightManager").AddComponent<DayNight>().enabled = false;
			m_Input = Create<InputManager>();

			GameObject floor = new GameObject("Floor");
			floor.layer = LayerMask.NameToLayer("Platforms");
			floor.transform.position = new Vector3(0f, -1f, 0f);
			floor.AddComponent<BoxCollider2D>().size = new Vector2(100f, 1f);

			GameObject player = new GameObject("Player");
			player.tag = "Player";
			player.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1f);
			m_Controller = player.AddComponent<BGCorgiController>();
			m_Controller.PlatformMask = 1 << floor.layer;
			m_Health = player.AddComponent<BGHealth>();
			m_Health.InitialHealth = m_Health.MaximumHealth = 3;
			m_Health.InvincibilityDurationDamage = 1f;
			m_Health.RespawnEffect = new GameObject("RespawnEffect");
			player.AddComponent<AncientInterfaceCrystalCollector>();
			player.AddComponent<BGCharacterHorizontalMovement>();
			player.AddComponent<BGCharacterDash>();
			player.AddComponent<BGCharacterTimeFreeze>().FoliageMaterial = new Material((Shader)null);
			player.AddComponent<BGCharacterRope>();
			m_Player = player.AddComponent<BGCharacter>();
			m_Player.CharacterType = Character.CharacterTypes.Player;
			m_Player.PlayerID = m_Input.PlayerID;

			BGLevelManager bgLevel = Create<BGLevelManager>();
			SetField(Create<ObjectiveManager>(), "objectivesDatabase", ScriptableObject.CreateInstance<ObjectivesDatabase>());
			// the level's start sequence (HUD, save, tilemaps) is not under test: the manager holds the player but
			// stays off, so it raises no LevelStart
			LevelManager level = Create<LevelManager>();
			level.SceneCharacters.Add(m_Player);
			level.enabled = false;
			// the respawn after death (level graphics, music, player look per timeline) is not under test
			level.RespawnDelay = 1000f;
			BGCheckPoint checkPoint = new GameObject("CheckPoint").AddComponent<BGCheckPoint>();
			checkPoint.transform.position = new Vector3(-3f, -1f, 0f);
			checkPoint.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			checkPoint.gameObject.AddComponent<UniqueId>().uniqueId = "checkpoint-1";
			level.SetCurrentCheckpoint(checkPoint);
			bgLevel.CheckpointDefault = checkPoint;
		});
		UnityHost.RunFrames(30);
	}
}

/// <summary>
/// Jobs 9/10 (the player's abilities driven by the input manager) and 8 (health, damage, death).
/// </summary>
public class CharacterTests : PlayerLevelTestBase
{
	[Fact]
	public void DashButton_DashesOnceUnlocked_ThenCoolsDownOnTheGround()
	{
		CreateLevel();
		Assert.True(m_Controller.State.IsGrounded);
		Vector3 start = m_Player.transform.position;

		// a new game has the dash locked: the button does nothing
		GameManager.Instance.GameEvents.LockDashAbility();
		m_Input.DashButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
		UnityHost.Step();
		Assert.Equal(CharacterStates.MovementStates.Idle, m_Player.MovementState.CurrentState);

		GameManager.Instance.GameEvents.UnlockDashAbility();
		Assert.True(GameManager.Instance.Flowchart.GetBooleanVariable("hasDash"));
		m_Input.DashButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
		UnityHost.Step();
		Assert.Equal(CharacterStates.MovementStates.Dashing, m_Player.MovementState.CurrentState);
		Assert.True(GameManager.Instance.DashUsed);

		Assert.True(UnityHost.RunUntil(() => m_Player.MovementState.CurrentState != CharacterStates.MovementStates.Dashing, 30));
		Assert.Equal(CharacterStates.MovementStates.Idle, m_Player.MovementState.CurrentState);
		Assert.InRange(m_Player.transform.position.x - start.x, 0.6f, 0.8f);
		Assert.Equal(start.y, m_Player.transform.position.y, 3);
		Assert.False(m_DashIcon.activeSelf);

		// a press during the cooldown is ignored; the HUD icon comes back once DashCooldown (0.5 s) has passed
		m_Input.DashButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
		UnityHost.Step();
		Assert.Equal(CharacterStates.MovementStates.Idle, m_Player.MovementState.CurrentState);
		float end = Time.time;
		Assert.True(UnityHost.RunUntil(() => m_DashIcon.activeSelf, 60));
		Assert.InRange(Time.time - end, 0.4f, 0.55f);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void ShootPressedAgainWhileTheBombIsOut_SpawnsNoSecondBomb()
	{
		CreateLevel();
		// the bomb prefab as the pool copies it: a body that follows the player while held, and its fuse
		GameObject prefab = UnityHost.CreatePrefab("EnergyBomb", typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(BGCorgiController), typeof(FollowObject), typeof(EnergyBombProjectile));
		GameObject damageArea = new GameObject("DamageArea");
		damageArea.transform.SetParent(prefab.transform);
		ProjectileBomb fuse = prefab.AddComponent<ProjectileBomb>();
		fuse.DamageArea = damageArea;
		fuse.DamageRadius = UnityHost.CreatePrefab("DamageRadius");
		BGCharacterBomb ability = null;
		UnityHost.Build(() =>
		{
			// an explosion places its screen effect through the main camera
			Create<Camera>("MainCamera").tag = "MainCamera";
			ability = m_Player.gameObject.AddComponent<BGCharacterBomb>();
		});
		ability.BombObject = prefab;
		m_Player.CacheAbilities();
		m_Player.SetInputManager();
		void PressShoot()
		{
			m_Input.ShootButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
			UnityHost.Step();
			m_Input.ShootButton.State.ChangeState(MMInput.ButtonStates.Off);
			UnityHost.Step();
		}

		PressShoot();
		EnergyBombProjectile first = ability._triggeredBomb;
		Assert.NotNull(first);
		// a second press before the first bomb's fuse has run out keeps that bomb in hand and spawns no other
		PressShoot();
		Assert.Same(first, ability._triggeredBomb);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<ProjectileBomb>());

		// once it has exploded, the next press takes a new bomb
		Assert.True(UnityHost.RunUntil(() => !ability.HasBomb, 120));
		PressShoot();
		Assert.True(ability.HasBomb);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void DashCheckZone_AnswersByTheDashAlone()
	{
		CreateLevel();
		// the player's body that trigger zones see
		m_Player.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		int has = 0, hasNot = 0;
		// only the energy light is unlocked: the zone where the player stands answers no for the dash
		GameManager.Instance.DashEnabled = false;
		GameManager.Instance.EnergyLightEnabled = true;
		UnityHost.Build(() =>
		{
			GameObject zone = new GameObject("CheckDash");
			zone.transform.position = m_Player.transform.position;
			zone.AddComponent<BoxCollider2D>().isTrigger = true;
			CheckAbilityTrigger check = zone.AddComponent<CheckAbilityTrigger>();
			check.AbilityToCheck = AltarNewAbility.AbilitiesToUnlock.Dash;
			check.EventHasAbility = new UnityEvent();
			check.EventHasAbility.AddListener(() => has++);
			check.EventDontHaveAbility = new UnityEvent();
			check.EventDontHaveAbility.AddListener(() => hasNot++);
		});
		UnityHost.RunFrames(2);
		Assert.Equal((0, 1), (has, hasNot));

		// only the dash is unlocked: stepping out and back in answers yes
		GameManager.Instance.DashEnabled = true;
		GameManager.Instance.EnergyLightEnabled = false;
		Vector3 inside = m_Player.transform.position;
		m_Player.transform.position = inside + new Vector3(5f, 0f, 0f);
		UnityHost.RunFrames(2);
		m_Player.transform.position = inside;
		UnityHost.RunFrames(2);
		Assert.Equal((1, 1), (has, hasNot));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void MoveAxis_WalksThePlayer_AndTurnsIt()
	{
		CreateLevel();
		Vector3 start = m_Player.transform.position;

		m_Input.SetHorizontalMovement(1f);
		UnityHost.RunFrames(30);
		Assert.Equal(CharacterStates.MovementStates.Walking, m_Player.MovementState.CurrentState);
		Assert.True(m_Player.transform.position.x > start.x + 1f);
		Assert.Equal(m_Player.GetComponent<BGCharacterHorizontalMovement>().WalkSpeed, m_Controller.Speed.x, 1);

		m_Input.SetHorizontalMovement(-1f);
		UnityHost.RunFrames(30);
		Assert.False(m_Player.IsFacingRight);
		Assert.True(m_Controller.Speed.x < 0f);

		m_Input.SetHorizontalMovement(0f);
		UnityHost.RunFrames(30);
		Assert.Equal(CharacterStates.MovementStates.Idle, m_Player.MovementState.CurrentState);
		Assert.Empty(UnityHost.Exceptions);
	}

	private class Recorder : MMEventListener<CorgiEngineEvent>, MMEventListener<BGGUIEvent>, MMEventListener<KilledCreatureEvent>
	{
		public readonly List<CorgiEngineEventTypes> Engine = new List<CorgiEngineEventTypes>();
		public readonly List<BGGUIEventTypes> GUI = new List<BGGUIEventTypes>();
		public readonly List<string> Killed = new List<string>();
		public Recorder()
		{
			this.MMEventStartListening<CorgiEngineEvent>();
			this.MMEventStartListening<BGGUIEvent>();
			this.MMEventStartListening<KilledCreatureEvent>();
		}
		public void OnMMEvent(CorgiEngineEvent e) { Engine.Add(e.EventType); }
		public void OnMMEvent(BGGUIEvent e) { GUI.Add(e.EventType); }
		public void OnMMEvent(KilledCreatureEvent e) { Killed.Add(e.CreatureID); }
	}

	[Fact]
	public void Hits_CostLivesWithInvulnerability_AHeavyOneKillsThePlayerThroughIt()
	{
		CreateLevel();
		Recorder events = new Recorder();
		int hits = 0, deaths = 0;
		m_Health.OnHit += () => hits++;
		m_Health.OnDeath += () => deaths++;
		GameObject spikes = new GameObject("Spikes");

		m_Health.Damage(1, spikes);
		Assert.Equal(2, m_Health.CurrentHealth);
		Assert.True(m_Health.Invulnerable);
		Assert.True(m_LifeIcons[2].GetBool("LostLife"));
		// while invulnerable, a hit below 50 is ignored
		m_Health.Damage(1, spikes);
		Assert.Equal(2, m_Health.CurrentHealth);

		Assert.True(UnityHost.RunUntil(() => !m_Health.Invulnerable, 120));
		m_Health.Damage(1, spikes);
		Assert.True(m_Health.Invulnerable);
		// a hit of 50 or more lands even while invulnerable
		m_Health.Damage(50, spikes);
		Assert.Equal(0, m_Health.CurrentHealth);
		Assert.Equal(3, hits);
		Assert.Equal(1, deaths);
		Assert.Equal(CharacterStates.CharacterConditions.Dead, m_Player.ConditionState.CurrentState);
		Assert.Equal(new[] { BGGUIEventTypes.LifeLost, BGGUIEventTypes.LifeLost, BGGUIEventTypes.LifeLost }, events.GUI);
		Assert.Contains(CorgiEngineEventTypes.PlayerDeath, events.Engine);
		// after its 0.45 s fade-out, the level freezes the player for the respawn
		UnityHost.RunFrames(60);
		Assert.Equal(CharacterStates.CharacterConditions.Frozen, m_Player.ConditionState.CurrentState);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void EnemyKilled_RaisesKilledCreature_AndIsSwitchedOff()
	{
		BGHealth enemy = null;
		UnityHost.Build(() =>
		{
			GameObject frog = new GameObject("Frog");
			enemy = frog.AddComponent<BGHealth>();
			enemy.InitialHealth = enemy.MaximumHealth = 2;
			frog.AddComponent<BGCharacter>().CharacterTypeID = "Frog1";
		});
		UnityHost.Step();
		Recorder events = new Recorder();
		int killedCallbacks = 0;
		enemy.EventOnKilled = new[] { new UnityEvent() };
		enemy.EventOnKilled[0].AddListener(() => killedCallbacks++);

		enemy.Damage(1, null);
		Assert.True(enemy.gameObject.activeSelf);
		Assert.Empty(events.Killed);
		enemy.Damage(1, null);

		Assert.Equal(new[] { "Frog1" }, events.Killed);
		Assert.Equal(1, killedCallbacks);
		Assert.False(enemy.gameObject.activeSelf);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void ParalysedFlyerCaughtInATimeFreeze_StaysFrozenThroughIt_ThenFliesAgain()
	{
		CreateLevel();
		BGCharacter bat = null;
		CharacterFly fly = null;
		Animator animator = null;
		UnityHost.Build(() =>
		{
			// the time freeze runs down the HUD bar
			SetField(HUDController.Instance, "_timeFreezeCoolDown", new GameObject("TimeFreezeBar").AddComponent<Image>());
			GameObject enemy = new GameObject("Bat");
			BGHealth health = enemy.AddComponent<BGHealth>();
			health.InitialHealth = health.MaximumHealth = 2;
			health.IsParalyzable = true;
			animator = enemy.AddComponent<Animator>();
			fly = enemy.AddComponent<CharacterFly>();
			fly.FlySpeed = 4f;
			bat = enemy.AddComponent<BGCharacter>();
		});
		UnityHost.Step();

		bat.Paralyze(0.2f);
		Assert.Equal(0f, fly.FlySpeed);
		BGLevelManager.Instance.IsTimeFreezeActivated = true;
		UnityHost.RunFrames(30);
		// the paralysis ran out during the freeze: the bat stays frozen with time
		Assert.False(bat.IsParalyzed);
		Assert.False(animator.enabled);

		BGLevelManager.Instance.IsTimeFreezeActivated = false;
		UnityHost.RunFrames(5);
		Assert.True(animator.enabled);
		Assert.Equal(4f, fly.FlySpeed);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void EnemySwitchedOffMidSquash_AnimatesAgainWhenBack()
	{
		BGHealth enemy = null;
		Animator animator = null;
		UnityHost.Build(() =>
		{
			GameObject frog = new GameObject("Frog");
			frog.AddComponent<SpriteRenderer>();
			RuntimeAnimatorController controller = new RuntimeAnimatorController();
			controller.StandInAnimationClips.Add(new AnimationClip { name = "Idle", length = 0.5f, frameRate = 12f });
			animator = frog.AddComponent<Animator>();
			animator.runtimeAnimatorController = controller;
			enemy = frog.AddComponent<BGHealth>();
			enemy.InitialHealth = enemy.MaximumHealth = 2;
			enemy.SquashEnabled = true;
			enemy.SquashingMaterial = new Material((Shader)null);
		});
		UnityHost.Step();
		animator.Play("Idle");

		enemy.Squash();
		UnityHost.Step();
		Assert.False(animator.enabled);
		// switched off and on again while the squash runs (as out of range and back)
		enemy.gameObject.SetActive(false);
		enemy.gameObject.SetActive(true);
		UnityHost.RunFrames(120);
		Assert.True(animator.enabled);
		Assert.Empty(UnityHost.Exceptions);
	}
}
