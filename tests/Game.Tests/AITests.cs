/*
 * Checks enemy AI built from brains, states, actions and decisions. Each test builds objects
 * inside UnityHost.Build, advances time with RunFrames, Step or RunUntil, then checks the brain's
 * current and previous state, the enemy's facing, movement and position, the spawned copies or the
 * sound events posted. CreateEnemy passes its target, alarm and near decision through fields to
 * the first two tests, and every test ends by checking that the host caught no exceptions.
 */
using System.Linq;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 17: an enemy's brain runs the game's actions and moves between states on the game's decisions.
/// </summary>
public class AITests : PlayerLevelTestBase
{
	/// <summary>
	/// xUnit makes a new class instance for each test, so these fields hold only what the running
	/// test built.
	/// </summary>
	private AIBrain m_Brain;
	private GameObject m_Target, m_Alarm;
	/// <summary>
	/// Kept so a test can change the near decision after CreateEnemy has built it.
	/// </summary>
	private AIDecisionDistanceToTarget m_Near;

	/// An enemy as the scene holds it: "Idle" targets the player and keeps its alarm off until the player is
	/// nearer than 3; "Alert" lights the alarm and goes back once the player is 5 or more away, not before
	/// a buffer of 1 s after entering.
	private void CreateEnemy()
	{
		UnityHost.Build(() =>
		{
			m_Target = new GameObject("Player");
			// The enemy stays at the origin, so the player starts 10 away: not under 3, so the
			// near decision is false and the brain stays in Idle.
			m_Target.transform.position = new Vector3(10f, 0f, 0f);
			m_Alarm = new GameObject("Alarm");
			m_Alarm.SetActive(false);
			GameObject enemy = new GameObject("Enemy");
			enemy.AddComponent<BGCharacter>();
			AIActionSetTarget setTarget = enemy.AddComponent<AIActionSetTarget>();
			setTarget.Target = m_Target;
			AIActionInactivateObject alarmOff = enemy.AddComponent<AIActionInactivateObject>();
			alarmOff.ObjectToActivate = m_Alarm;
			AIActionActivateObject alarmOn = enemy.AddComponent<AIActionActivateObject>();
			alarmOn.ObjectToActivate = m_Alarm;
			AIDecisionDistanceToTarget near = m_Near = enemy.AddComponent<AIDecisionDistanceToTarget>();
			near.ComparisonMode = AIDecisionDistanceToTarget.ComparisonModes.StrictlyLowerThan;
			near.Distance = 3f;
			AIDecisionDistanceToTarget far = enemy.AddComponent<AIDecisionDistanceToTarget>();
			far.ComparisonMode = AIDecisionDistanceToTarget.ComparisonModes.GreatherThan;
			far.Distance = 5f;
			// With this delay the far decision stays false for 1 s after Alert is entered, even if
			// the player is already 5 or more away.
			far.BufferDelay = 1f;
			m_Brain = enemy.AddComponent<AIBrain>();
			AIState idle = new AIState("Idle");
			idle.Actions.Add(setTarget);
			idle.Actions.Add(alarmOff);
			idle.Transitions.Add(new AITransition { Decision = near, TrueState = "Alert" });
			AIState alert = new AIState("Alert");
			alert.Actions.Add(alarmOn);
			alert.Transitions.Add(new AITransition { Decision = far, TrueState = "Idle" });
			m_Brain.States.Add(idle);
			m_Brain.States.Add(alert);
		});
	}

	[Fact]
	public void Brain_ChangesStateOnDecision_AndEnterStateRestartsTheBuffer()
	{
		CreateEnemy();
		// 90 frames give the brain time to set its target and settle in Idle before anything is
		// asserted.
		UnityHost.RunFrames(90);
		Assert.Equal("Idle", m_Brain.CurrentState.StateName);
		Assert.Same(m_Target.transform, m_Brain.Target);

		m_Target.transform.position = new Vector3(2f, 0f, 0f);
		// Distance 2 is under 3, so near turns true and the brain must reach Alert within the
		// bound of 5.
		Assert.True(UnityHost.RunUntil(() => m_Brain.CurrentState.StateName == "Alert", 5));
		float entered = Time.time;
		// One more step lets Alert's action run, so the alarm is active when checked.
		UnityHost.Step();
		Assert.True(m_Alarm.activeSelf);

		// the player leaves at once: the decision's OnEnterState started its buffer, so the brain waits 1 s
		m_Target.transform.position = new Vector3(20f, 0f, 0f);
		// Distance 20 is over 5, but the buffer holds the brain in Alert, so the bound is large
		// enough to cover the 1 s wait.
		Assert.True(UnityHost.RunUntil(() => m_Brain.CurrentState.StateName == "Idle", 200));
		// Measured from the moment Alert was entered, the wait must be at least the far decision's
		// 1 s buffer.
		Assert.True(Time.time - entered >= 1f);
		UnityHost.Step();
		Assert.False(m_Alarm.activeSelf);
		Assert.Equal("Alert", m_Brain.PreviousStateName);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void ForwardOnlyDetection_IgnoresThePlayerBehind_UntilTheEnemyTurns()
	{
		CreateEnemy();
		// With this set, a player behind the enemy counts as out of range, however close.
		m_Near.CheckHorizontalDistanceOnlyForward = true;
		UnityHost.RunFrames(3);
		BGCharacter enemy = m_Brain.GetComponent<BGCharacter>();
		Assert.True(enemy.IsFacingRight);

		// The player is now 1 away but behind the right-facing enemy, so the state must stay Idle
		// for all 10 frames.
		m_Target.transform.position = new Vector3(-1f, 0f, 0f);
		UnityHost.RunFrames(10);
		Assert.Equal("Idle", m_Brain.CurrentState.StateName);

		enemy.Face(Character.FacingDirections.Left);
		// Once facing left the player is in front at distance 1, under 3, so Alert follows within
		// the bound.
		Assert.True(UnityHost.RunUntil(() => m_Brain.CurrentState.StateName == "Alert", 5));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void PatrollingEnemy_WalksUntilItSeesThePlayer_AndLeavingPatrolStopsIt()
	{
		CreateLevel();
		BGCharacter enemy = null;
		AIBrain brain = null;
		UnityHost.Build(() =>
		{
			GameObject go = new GameObject("Crab");
			go.transform.position = new Vector3(8f, 0f, 0f);
			go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
			go.AddComponent<BGCorgiController>().PlatformMask = 1 << LayerMask.NameToLayer("Platforms");
			go.AddComponent<BGCharacterHorizontalMovement>();
			enemy = go.AddComponent<BGCharacter>();
			enemy.InitialFacingDirection = Character.FacingDirections.Left;
			AIActionHorizontalMoveUntillWall patrol = go.AddComponent<AIActionHorizontalMoveUntillWall>();
			patrol.HorizontalSpeed = 2f;
			AIActionSetTarget setTarget = go.AddComponent<AIActionSetTarget>();
			setTarget.SetPlayerAsTarget = true;
			AIDecisionDistanceToTarget near = go.AddComponent<AIDecisionDistanceToTarget>();
			near.ComparisonMode = AIDecisionDistanceToTarget.ComparisonModes.StrictlyLowerThan;
			near.Distance = 3f;
			near.OnlyHorizontalDistance = true;
			brain = go.AddComponent<AIBrain>();
			AIState patrolState = new AIState("Patrol");
			patrolState.Actions.Add(setTarget);
			patrolState.Actions.Add(patrol);
			patrolState.Transitions.Add(new AITransition { Decision = near, TrueState = "Attack" });
			brain.States.Add(patrolState);
			brain.States.Add(new AIState("Attack"));
		});
		UnityHost.RunFrames(30);
		Assert.Equal("Patrol", brain.CurrentState.StateName);
		Assert.Equal(CharacterStates.MovementStates.Walking, enemy.MovementState.CurrentState);
		// The crab starts facing left at x 8 with speed 2, so after 30 frames of walking it has
		// moved left of its start.
		Assert.True(enemy.transform.position.x < 8f);

		Assert.True(UnityHost.RunUntil(() => brain.CurrentState.StateName == "Attack", 300));
		UnityHost.RunFrames(60);
		Assert.Equal(CharacterStates.MovementStates.Idle, enemy.MovementState.CurrentState);
		// Attack has no actions, so once the brain leaves Patrol nothing drives the crab; it stops
		// just after its horizontal gap to the player drops under 3, which leaves that gap between
		// 2 and 3.
		Assert.InRange(enemy.transform.position.x - m_Player.transform.position.x, 2f, 3f);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void FlipTowardsTarget_TurnsTheEnemyToFaceItsTarget()
	{
		BGCharacter enemy = null;
		UnityHost.Build(() =>
		{
			m_Target = new GameObject("Player");
			m_Target.transform.position = new Vector3(-5f, 0f, 0f);
			GameObject go = new GameObject("Enemy");
			enemy = go.AddComponent<BGCharacter>();
			AIActionSetTarget setTarget = go.AddComponent<AIActionSetTarget>();
			setTarget.Target = m_Target;
			AIActionFlipTowardsTarget flip = go.AddComponent<AIActionFlipTowardsTarget>();
			m_Brain = go.AddComponent<AIBrain>();
			AIState idle = new AIState("Idle");
			idle.Actions.Add(setTarget);
			idle.Actions.Add(flip);
			m_Brain.States.Add(idle);
		});
		UnityHost.RunFrames(5);
		// The target at x -5 is left of the enemy at the origin, so the flip action turns it left.
		Assert.False(enemy.IsFacingRight);

		m_Target.transform.position = new Vector3(5f, 0f, 0f);
		UnityHost.RunFrames(5);
		Assert.True(enemy.IsFacingRight);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void SpawningActivator_ReenteredWhileItsEnemyLives_SpawnsNoSecondCopy()
	{
		ActivateOnDistanceMovingEnemy activator = null;
		UnityHost.Build(() =>
		{
			GameObject zone = new GameObject("Activator");
			GameObject crab = new GameObject("Crab");
			crab.transform.SetParent(zone.transform);
			activator = zone.AddComponent<ActivateOnDistanceMovingEnemy>();
			activator.ObjectToSpawn = crab;
		});
		UnityHost.RunFrames(2);

		activator.ActivateObject();
		activator.DeactivateObject();
		UnityHost.RunFrames(2);
		activator.ActivateObject();
		UnityHost.RunFrames(2);

		int copies = 0;
		// FindObjectsOfTypeAll also returns inactive objects, so a copy hidden by DeactivateObject
		// is still counted.
		foreach (Transform t in Resources.FindObjectsOfTypeAll<Transform>())
		{
			// Unity names an instantiated copy after its source with "(Clone)" appended.
			if (t.name == "Crab(Clone)") copies++;
		}
		Assert.Equal(1, copies);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void RollingWorm_Attacking_KeepsItsRollLoopPlaying()
	{
		CreateLevel();
		BGLevelManager.Instance.IsLevelStarted = true;
		AIWorm3 worm = null;
		UnityHost.Build(() =>
		{
			GameObject go = new GameObject("Worm");
			go.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.8f);
			go.AddComponent<BGCorgiController>();
			go.AddComponent<BGCharacterHorizontalMovement>();
			go.AddComponent<BGCharacter>();
			go.AddComponent<Animator>();
			go.AddComponent<AIBrain>();
			worm = go.AddComponent<AIWorm3>();
			worm.AttackCollider = new GameObject("Attack");
			worm.SpikesCollider = new GameObject("Spikes");
			worm.AttackRollSfxName = "worm_roll";
			worm.AttackRollStopSfxName = "worm_roll_stop";
		});
		UnityHost.Step();

		worm.SetAttack();
		string last = AkSoundEngine.Posted.OrderBy(p => p.Key).Select(p => p.Value)
			.Last(e => e.GameObject == worm.gameObject && e.EventName.StartsWith("worm_roll")).EventName;
		Assert.Equal("worm_roll", last);
		Assert.Empty(UnityHost.Exceptions);
	}
}
