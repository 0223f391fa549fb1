using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 12 (hazards and traps): a laser across the player's path, cut short by a wall.
/// </summary>
public class HazardTests : PlayerLevelTestBase
{
	private HazardLaser m_Laser;
	private GameObject m_Beam;

	/// The level around the player with a laser from x -2 pointing right (10 long), a wall at x 3, and the
	/// time-freeze effect the player's ability drives.
	private void CreateLaserLevel()
	{
		CreateLevel();
		m_Player.gameObject.layer = LayerMask.NameToLayer("Player");
		m_Player.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		UnityHost.Build(() =>
		{
			GameObject wall = new GameObject("Wall");
			wall.layer = LayerMask.NameToLayer("Platforms");
			wall.transform.position = new Vector3(3.5f, 0f, 0f);
			wall.AddComponent<BoxCollider2D>().size = new Vector2(1f, 4f);

			GameObject laser = new GameObject("Laser");
			laser.transform.position = new Vector3(-2f, 0f, 0f);
			m_Beam = Child(laser, "Damage");
			m_Beam.AddComponent<BoxCollider2D>().isTrigger = true;
			BGDamageOnTouch damage = m_Beam.AddComponent<BGDamageOnTouch>();
			damage.TargetLayerMask = 1 << LayerMask.NameToLayer("Player");
			damage.DamageCaused = 1;
			GameObject sabre = Child(laser, "Sabre");
			HazardLaserSabre beam = sabre.AddComponent<HazardLaserSabre>();
			beam.Source = Child(sabre, "Source");
			beam.Destination = Child(sabre, "Destination");
			m_Laser = laser.AddComponent<HazardLaser>();
			m_Laser.DamageObject = m_Beam;
			m_Laser.LaserSabreObject = sabre;
			m_Laser.StartObject = Child(laser, "Start");
			m_Laser.EndObject = Child(laser, "End");
			m_Laser.Length = 10f;
			m_Laser.LayerMask = 1 << wall.layer;
			m_Laser.IdleTime = m_Laser.PreparingTime = 0.5f;

			SetField(HUDController.Instance, "_timeFreezeCoolDown", new GameObject("TimeFreezeBar").AddComponent<Image>());
			GameObject fx = new GameObject("TimeFreezeFX");
			SetField(fx.AddComponent<TimeFreezeFXController>(), "_animator", fx.AddComponent<Animator>());
		});
	}

	private static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child;
	}

	[Fact]
	public void LaserCycles_OnPhaseStopsAtTheWall_AndHurtsAndPushesThePlayer_OnceWhileInvulnerable()
	{
		CreateLaserLevel();
		m_Health.InitialHealth = m_Health.CurrentHealth = 2;
		UnityHost.Step();
		float start = Time.time;
		Assert.Equal(HazardBasic.HazardStates.Idle, m_Laser.HazardState.CurrentState);
		Assert.False(m_Beam.activeSelf);

		// idle 0.5 s, preparing 0.5 s, then on: the beam runs to the wall's face (5 from the laser), not 10
		Assert.True(UnityHost.RunUntil(() => m_Laser.HazardState.CurrentState == HazardBasic.HazardStates.Active, 90));
		Assert.InRange(Time.time - start, 0.95f, 1.1f);
		Assert.True(m_Beam.activeSelf);
		UnityHost.RunFrames(3);
		Assert.Equal(5f, m_Beam.GetComponent<BoxCollider2D>().size.x, 2);

		// the player in the beam loses one life, not both, and is knocked up and back
		Assert.Equal(1, m_Health.CurrentHealth);
		Assert.True(m_Health.Invulnerable);
		Assert.True(m_Controller.Speed.y > 0f);

		// off again after ActiveTime (1 s)
		Assert.True(UnityHost.RunUntil(() => !m_Beam.activeSelf, 70));
		Assert.Equal(HazardBasic.HazardStates.AfterActivation, m_Laser.HazardState.CurrentState);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void LaserWithoutASabre_StillTurnsItsBeamOnAndOff()
	{
		CreateLaserLevel();
		m_Laser.LaserSabreObject = null;
		UnityHost.Step();

		Assert.True(UnityHost.RunUntil(() => m_Laser.HazardState.CurrentState == HazardBasic.HazardStates.Active, 90));
		Assert.True(m_Beam.activeSelf);
		Assert.True(UnityHost.RunUntil(() => m_Laser.HazardState.CurrentState == HazardBasic.HazardStates.AfterActivation, 90));
		Assert.False(m_Beam.activeSelf);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TimeFreeze_HoldsTheLaserInItsPhase()
	{
		CreateLaserLevel();
		GameManager.Instance.GameEvents.UnlockTimeFreezeAbility();
		m_Input.TimeFreezeButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
		UnityHost.Step();
		Assert.True(BGLevelManager.Instance.IsTimeFreezeActivated);

		UnityHost.RunFrames(120);
		Assert.Equal(HazardBasic.HazardStates.Idle, m_Laser.HazardState.CurrentState);
		Assert.False(m_Beam.activeSelf);

		// the freeze lasts 3 s; then the cycle goes on from where it stopped
		Assert.True(UnityHost.RunUntil(() => !BGLevelManager.Instance.IsTimeFreezeActivated, 120));
		Assert.True(UnityHost.RunUntil(() => m_Beam.activeSelf, 90));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void SynchronizerWithAGlobalTime_StopsFiringAfterIt()
	{
		CreateLevel();
		int calls = 0;
		UnityHost.Build(() =>
		{
			Synchronizer sync = new GameObject("Synchronizer").AddComponent<Synchronizer>();
			sync.RepeatTime = 0.2f;
			sync.InactivateAfterGlobalTime = 0.5f;
			sync.EventOnDisable = new UnityEvent();
			SyncObjects beat = new SyncObjects { EventCall = new UnityEvent() };
			beat.EventCall.AddListener(() => calls++);
			sync.SyncGroup = new List<SyncObjects> { beat };
		});
		UnityHost.RunFrames(60);
		Assert.Equal(3, calls);
		UnityHost.RunFrames(60);
		Assert.Equal(3, calls);
		Assert.Empty(UnityHost.Exceptions);
	}
}
